/*
 * Each test starts the simulated Register and presses one custom button. It then checks the
 * resulting dialog text against balances held by the register's fake cloud store.
 */
using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    /// <summary>The balance and inventory buttons.</summary>
    [Collection(SettingsFile.Collection)]
    public class BalanceTests
    {
        [Fact]
        public void Gift_Card_Balance_shows_the_cards_balance()
        {
            using (var register = new Register().Start())
            {
                string shown = null;
                // Then queues a handler for the next dialog, so it is set before the button press
                // that opens the form. The handler enters card 6001, applies it, captures the
                // message and closes the form.
                register.Dialogs.Then(form =>
                {
                    Dialogs.Type(form, "txtCardNumber", "6001");
                    Dialogs.Click(form, "applyBtn");
                    shown = Dialogs.Find<System.Windows.Forms.Label>(form, "lblMessage").Text;
                    form.Close();
                });

                register.Sale.PressCustomButton(Buttons.GiftCardBalance);

                // The fake store's card 6001 reports a balance of 50, formatted with a dollar sign
                // and two decimals.
                Assert.Equal("Available Balance: $50.00", shown);
            }
        }

        [Fact]
        public void Loyalty_Balance_shows_the_customers_balance_or_says_there_is_none()
        {
            using (var register = new Register().Start())
            {
                // A1 has a loyalty balance of 25 and B2 has none, so the two presses open
                // different forms. Customer_Clear removes A1 before B2 is selected.
                register.Sale.SelectCustomer("A1");
                register.Sale.PressCustomButton(Buttons.LoyaltyBalance);
                register.Sale.Customer_Clear();
                register.Sale.SelectCustomer("B2");
                register.Sale.PressCustomButton(Buttons.LoyaltyBalance);

                Assert.Equal(new[] { "frmCheckLorlavelLoyaltyBalance: Available loyalty balance: $25.00", "frmWarning: Available balance is $0.00." }, register.Dialogs.Seen);
            }
        }

        [Fact]
        public void Check_Inventory_opens_the_inventory_snippet()
        {
            using (var register = new Register().Start())
            {
                register.Sale.PressCustomButton(Buttons.CheckInventory);

                // A single dialog is opened, and it is the inventory form.
                Assert.StartsWith("frmCheckInventory", Assert.Single(register.Dialogs.Seen));
            }
        }
    }
}
