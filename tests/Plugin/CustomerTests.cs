/*
 * Checks how a sale's customer moves between the POS ticket, the lorlaVel cart held by
 * register.Cloud.Store, the status panel and the POS database. Each test starts a Register, queues
 * dialog handlers with Dialogs.Then, presses a custom button, and then asserts on Dialogs.Seen,
 * which records each form shown, in order, as its name and text. Handlers are queued before the
 * press because the dialogs they answer open during the press.
 */
using System.Linq;
using LorlaVel.Tests.Support;
using RMHExtension.StatusPanel;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    /// <summary>The sale's customer, between the POS and the lorlaVel cart, and the customer snippets.</summary>
    [Collection(SettingsFile.Collection)]
    public class CustomerTests
    {
        [Fact]
        public void Selecting_and_clearing_the_POS_customer_follows_on_the_cart_and_the_panel()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU2", 1);
                register.Sale.SelectCustomer("A1");

                // The cart keeps only the store's customer uid, so looking that uid up in the
                // store is what ties it back to the POS account number A1.
                Assert.Equal("A1", register.Cloud.Store.Customer(register.Cart.CustomerUid.Value).Code);
                Assert.Equal("Ann Lee", StatusFieldResolver.Resolve("Customer.Name"));

                // Clearing must empty both the cart's uid and the panel's customer, not only the
                // ticket.
                register.Sale.Customer_Clear();

                Assert.Null(register.Cart.CustomerUid);
                Assert.Null(StatusPanelState.Customer);
            }
        }

        [Fact]
        public void Find_Customer_puts_the_found_member_on_the_sale()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU2", 1);
                // The handler fills the FindCustomer snippet with search L200 and closes the form.
                // The member it finds, account B2, is then expected on both the ticket and the
                // cart.
                register.Dialogs.Then(form => { register.Snippet("FindCustomer", ("search", "L200")); form.Close(); });

                register.Sale.PressCustomButton(Buttons.FindCustomer);

                Assert.StartsWith("frmFindCustomer", register.Dialogs.Seen[0]);
                Assert.Equal("B2", register.Sale.Customer.AccountNumber);
                Assert.Equal("B2", register.Cloud.Store.Customer(register.Cart.CustomerUid.Value).Code);
            }
        }

        [Fact]
        public void Quick_Sign_Up_creates_the_new_member_in_the_store()
        {
            using (var register = new Register().Start())
            {
                register.Dialogs.Then(form => { register.Snippet("quicksignup", ("FirstName", "Cy"), ("LastName", "Vo"), ("EmailAddress", "cy@example.com"), ("City", "Leeds")); form.Close(); });

                register.Sale.PressCustomButton(Buttons.QuickSignUp);

                // The store is searched by email alone (the first argument is null). The code it
                // gave the new member must be the ticket's account number, and the city must reach
                // the POS Customer row.
                var code = register.Cloud.Store.Find(null, "cy@example.com").Code;
                Assert.Equal(code, register.Sale.Customer.AccountNumber);
                Assert.Equal("Leeds", register.Db.Scalar("SELECT City FROM Customer WHERE AccountNumber = @Code", ("@Code", code)));

                // A member who gives no address.
                register.Dialogs.Then(form => { register.Snippet("quicksignup", ("FirstName", "Di"), ("LastName", "Wu"), ("EmailAddress", "di@example.com")); form.Close(); });
                // No City field is sent here, and the sign-up must still put the member on the
                // sale.
                register.Sale.PressCustomButton(Buttons.QuickSignUp);

                Assert.Equal(register.Cloud.Store.Find(null, "di@example.com").Code, register.Sale.Customer.AccountNumber);
            }
        }

        [Fact]
        public void Quick_Edit_changes_the_store_customer_and_needs_a_customer_on_the_cart()
        {
            using (var register = new Register().Start())
            {
                register.Sale.PressCustomButton(Buttons.QuickEdit);
                // With no customer on the cart, Quick Edit shows only this warning. Last() picks
                // the newest dialog.
                Assert.Equal("frmWarning: Please assign customer to transaction using lorlaVel snippet.", register.Dialogs.Seen.Last());

                register.Sale.SelectCustomer("A1");
                register.Dialogs.Then(form => { register.Snippet("quickedit", ("FirstName", "Ann"), ("LastName", "Lee-Park"), ("EmailAddress", "ann@example.com")); form.Close(); });
                register.Sale.PressCustomButton(Buttons.QuickEdit);

                Assert.StartsWith("frmQuickEdit", register.Dialogs.Seen.Last());
                // The edit reaches the POS database: A1's LastName becomes Lee-Park.
                Assert.Equal("Lee-Park", register.Db.Scalar("SELECT LastName FROM Customer WHERE AccountNumber = 'A1'"));
            }
        }

        [Fact]
        public void View_Customer_shows_the_carts_customer()
        {
            using (var register = new Register().Start())
            {
                register.Sale.SelectCustomer("A1");

                register.Sale.PressCustomButton(Buttons.ViewCustomer);

                // Assert.Single checks that exactly one dialog opened and returns it for the name
                // check.
                Assert.StartsWith("frmViewCustomer", Assert.Single(register.Dialogs.Seen));
            }
        }
    }
}
