/*
 * Checks when the plugin's custom buttons refuse to run: before any settings exist, on a
 * return-only sale, when a capability is missing from the device profile, and when lorlaVel is
 * disabled. Each refusal adds one entry to register.Dialogs.Seen, in the order the buttons were
 * pressed.
 */
using LorlaVel.Tests.Support;
using RMHExtension.Helpers;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    [Collection(SettingsFile.Collection)]
    public class ButtonTests
    {
        [Fact]
        public void On_a_fresh_install_Master_Settings_opens_the_settings_form_and_other_buttons_ask_for_it()
        {
            // With configured set to false, Master Settings opens the configuration form, while
            // any other button shows the settings warning instead.
            using (var register = new Register(configured: false).Start())
            {
                register.Sale.PressCustomButton(Buttons.MasterSettings);
                register.Sale.PressCustomButton(Buttons.FindCustomer);

                Assert.Equal(2, register.Dialogs.Seen.Count);
                Assert.StartsWith("frmConfiguration:", register.Dialogs.Seen[0]);
                Assert.StartsWith("frmConfigurationSettingsWarning:", register.Dialogs.Seen[1]);
            }
        }

        [Fact]
        public void Buttons_are_refused_on_a_pure_return_without_their_capability_or_with_lorlaVel_disabled()
        {
            using (var register = new Register().Start())
            {
                // A sale holding only a returned item is treated as a pure return.
                register.Sale.ReturnItem("SKU1", 1);
                register.Sale.PressCustomButton(Buttons.ApplyCoupon);
                register.Sale.Cancel();
                register.Sale.Begin();
                register.Cloud.Store.Capabilities.Remove("FindCustomer");
                // The static profile is cleared so that the capability removed above is read again
                // on the next press.
                DeviceProfileHelper._deviceProfile = null;
                register.Sale.PressCustomButton(Buttons.FindCustomer);
                register.WriteSettings(("EnablebLoyal", "false"));
                // The rewritten settings take effect only after Reload, so the third press sees
                // lorlaVel disabled.
                ConfigurationHelper.Reload();
                register.Sale.PressCustomButton(Buttons.FindCustomer);

                Assert.Equal(new[]
                {
                    "frmWarning: This lorlaVel function is not available on a return transaction.",
                    "frmWarning: Find Customer snippet is not available. Please configure from lorlaVel Director.",
                    "frmDisableEnablebLoyal: lorlaVel functionality is currently disabled. Please enable lorlaVel from lorlaVel Master Settings."
                }, register.Dialogs.Seen);
            }
        }
    }
}
