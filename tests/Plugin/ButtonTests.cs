using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    [Collection(SettingsFile.Collection)]
    public class ButtonTests
    {
        [Fact]
        public void On_a_fresh_install_Master_Settings_opens_the_settings_form_and_other_buttons_ask_for_it()
        {
            using (var register = new Register(configured: false).Start())
            {
                register.Sale.PressCustomButton(Buttons.MasterSettings);
                register.Sale.PressCustomButton(Buttons.FindCustomer);

                Assert.Equal(2, register.Dialogs.Seen.Count);
                Assert.StartsWith("frmConfiguration:", register.Dialogs.Seen[0]);
                Assert.StartsWith("frmConfigurationSettingsWarning:", register.Dialogs.Seen[1]);
            }
        }
    }
}
