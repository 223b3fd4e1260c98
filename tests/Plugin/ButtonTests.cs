using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    [Collection(SettingsFile.Collection)]
    public class ButtonTests
    {
        private const string MasterSettings = "e0f99d3b-4e89-43e9-a97a-8e0df5eaddbd";
        private const string FindCustomer = "779d3fca-2163-490f-ba3e-1abf91458f53";

        [Fact]
        public void On_a_fresh_install_Master_Settings_opens_the_settings_form_and_other_buttons_ask_for_it()
        {
            using (var register = new Register(configured: false).Start())
            {
                register.Sale.PressCustomButton(MasterSettings);
                register.Sale.PressCustomButton(FindCustomer);

                Assert.Equal(2, register.Dialogs.Seen.Count);
                Assert.StartsWith("frmConfiguration:", register.Dialogs.Seen[0]);
                Assert.StartsWith("frmConfigurationSettingsWarning:", register.Dialogs.Seen[1]);
            }
        }
    }
}
