/*
 * Drives whole sales through the simulated register and checks what reaches the fake cloud store
 * when a sale completes or is cancelled. It covers the committed cart, loyalty and gift card
 * tenders redeemed with transit numbers, a sold gift card being loaded, returns being credited,
 * and logs being sent. Handlers for the dialogs that a tender or item opens are queued with
 * register.Dialogs.Then before the step that opens them. The last tests follow the per-sale cart
 * id in TransactionDictionary and the customer in StatusPanelState through cancel and begin.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorlaVel.Tests.Support;
using RMHExtension.Helpers;
using RMHExtension.StatusPanel;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    /// <summary>What happens to the lorlaVel cart and tenders as the sale begins, completes or is cancelled.</summary>
    [Collection(SettingsFile.Collection)]
    public class CompletionTests
    {
        [Fact]
        public void A_paid_sale_commits_its_cart_and_prints_the_loyalty_message()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU3", 1);
                register.Sale.SelectCustomer("A1");
                register.Sale.OpenTender();
                register.Sale.SelectTender("CASH").Amount = 40;
                // The cart is captured before Complete so its Committed flag can still be read
                // afterwards.
                var cart = register.Cart;

                Assert.True(register.Sale.Complete());

                Assert.True(cart.Committed);
                // Index 2 of ReceiptMessages holds the loyalty line; paying 40 in cash earns 40
                // points.
                Assert.Contains("Points earned: 40", register.Sale.ReceiptMessages[2]);
            }
        }

        [Fact]
        public void Completing_redeems_the_loyalty_and_gift_card_tenders()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU3", 1);
                register.Sale.SelectCustomer("A1");
                register.Sale.OpenTender();
                // Clicking apply without typing an amount accepts the amount the form offers,
                // which the assertions show is 25.
                register.Dialogs.Then(form => Dialogs.Click(form, "applyBtn"));
                var loyalty = register.Sale.SelectTender("LOY");
                register.Dialogs.Then(form => { Dialogs.Type(form, "txtCardNumber", "6001"); Dialogs.Click(form, "applyBtn"); });
                var giftCard = register.Sale.SelectTender("GC");
                var cart = register.Cart;

                Assert.True(register.Sale.Complete());

                // The sale paid with 40 in cash above is covered here by 25 in loyalty plus 15 on
                // gift card 6001. That card's balance of 50 drops to 35.
                Assert.Equal(25m, loyalty.Amount);
                Assert.Equal(15m, giftCard.Amount);
                Assert.Equal(0.80m, register.Cloud.Store.CustomerByCode("A1").LoyaltyBalance);
                Assert.Equal(35m, register.Cloud.Store.GiftCards["6001"]);
                Assert.False(string.IsNullOrEmpty(loyalty.TransitNumber));
                Assert.False(string.IsNullOrEmpty(giftCard.TransitNumber));
                // On completion, the cart's SourceExternalId is set to the register's transaction
                // number.
                Assert.Equal(register.Sale.Transaction_Number.ToString(), cart.SourceExternalId);
            }
        }

        [Fact]
        public void Completing_redeems_each_loyalty_tender_line()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU3", 1);
                register.Sale.SelectCustomer("A1");
                register.Sale.OpenTender();
                register.Sale.SelectTender("CASH").Amount = 15;
                // 10 is typed for the first loyalty line. A second line of 15 on the same tender
                // is then added straight to the collection, so no dialog is involved.
                register.Dialogs.Then(form => { Dialogs.Type(form, "textApplyBalance", "10"); Dialogs.Click(form, "applyBtn"); });
                var first = register.Sale.SelectTender("LOY");
                var second = new RetailHero.POS.Core.Model.TenderEntry { Tender = first.Tender, Amount = 15 };
                register.Sale.TenderEntryCollection.Add(second);

                Assert.True(register.Sale.Complete());

                // Redeeming 10 plus 15 leaves A1 at the same 0.80 as a single redemption of 25, so
                // both lines were redeemed.
                Assert.Equal(0.80m, register.Cloud.Store.CustomerByCode("A1").LoyaltyBalance);
                Assert.False(string.IsNullOrEmpty(second.TransitNumber));
            }
        }

        [Fact]
        public void A_gift_card_sold_is_activated_with_its_price()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("GIFT25", 1);
                // This handler answers the card number prompt for the GIFT25 item, and completing
                // the sale loads card 7001 with the item's price of 25.
                register.Dialogs.Then(form => { Dialogs.Type(form, "txtCardNumber", "7001"); Dialogs.Click(form, "applyBtn"); });
                register.Sale.OpenTender();
                register.Sale.SelectTender("CASH").Amount = 25;

                Assert.True(register.Sale.Complete());

                Assert.Equal(25m, register.Cloud.Store.GiftCards["7001"]);
            }
        }

        [Fact]
        public void A_return_credits_the_loyalty_account_and_the_gift_card_it_is_refunded_to()
        {
            using (var register = new Register().Start())
            {
                register.Sale.SelectCustomer("A1");
                register.Sale.ReturnItem("SKU3", 1);
                register.Sale.OpenTender();
                register.Dialogs.Then(form => { Dialogs.Type(form, "textApplyBalance", "10"); Dialogs.Click(form, "applyBtn"); });
                register.Sale.SelectTender("LOY");
                register.Dialogs.Then(form => { Dialogs.Type(form, "txtCardNumber", "6002"); Dialogs.Click(form, "applyBtn"); });
                register.Sale.SelectTender("GC");
                // The refund gift card form can appear after SelectTender returns. The loop pumps
                // Windows messages for up to about two seconds (100 tries of 20 ms) until that
                // form has been seen.
                for (int i = 0; i < 100 && register.Dialogs.Seen.Count(s => s.StartsWith("frmbLoyalRefundGiftCardTender")) == 0; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                Assert.True(register.Sale.Complete());

                // A1's balance of 25 plus the 10 refunded to loyalty gives 35.
                Assert.Equal(35m, register.Cloud.Store.CustomerByCode("A1").LoyaltyBalance);
                Assert.Equal(35m, register.Cloud.Store.GiftCards["6002"]);
            }
        }

        [Fact]
        public void A_new_sale_gets_its_own_cart_and_a_cancelled_one_lets_it_go()
        {
            using (var register = new Register().Start())
            {
                // A cart id exists as soon as the register starts a sale.
                var first = TransactionDictionary.TransactionCartId;
                register.Sale.SelectCustomer("A1");
                Assert.NotNull(StatusPanelState.Customer);

                register.Sale.Cancel();

                // Cancel resets the id to an empty string, not null, and clears the status panel's
                // customer.
                Assert.Equal(string.Empty, TransactionDictionary.TransactionCartId);
                Assert.Null(StatusPanelState.Customer);

                register.Sale.Begin();

                // Begin issues a fresh GUID cart id that differs from the first one.
                Assert.True(System.Guid.TryParse(TransactionDictionary.TransactionCartId, out var second));
                Assert.NotEqual(first, second.ToString());
            }
        }

        [Fact]
        public void The_logs_of_a_sale_are_sent_when_it_is_cancelled()
        {
            using (var register = new Register().Start())
            {
                // With auto-provisioning off, card 9999 is unknown, so the balance lookup is not
                // approved and an error is logged.
                register.Cloud.Store.GiftCardAutoProvision = false;
                register.Dialogs.Then(form => { Dialogs.Type(form, "txtCardNumber", "9999"); Dialogs.Click(form, "applyBtn"); form.Close(); });
                register.Sale.PressCustomButton(Buttons.GiftCardBalance);

                register.Sale.Cancel();

                // The logs may reach the store after Cancel returns, so the test polls for up to
                // about five seconds (100 tries of 50 ms).
                for (int i = 0; i < 100 && register.Cloud.Store.Logs.Count == 0; i++)
                    Thread.Sleep(50);
                Assert.Contains(register.Cloud.Store.Logs, l => l.Contains("GetCardBalance not approved"));
            }
        }
    }
}
