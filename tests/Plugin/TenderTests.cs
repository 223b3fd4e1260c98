/*
 * Exercises the lorlaVel tenders on the tender screen against the store's cards. It covers loading
 * a gift card sold as an item, paying with a gift card or loyalty balance, and the checks Complete
 * makes. SelectTender returns the tender entry, so its card number and amount can be read or
 * changed.
 */
using System.Linq;
using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    /// <summary>The lorlaVel tenders at the tender screen: gift card and loyalty, and their checks.</summary>
    [Collection(SettingsFile.Collection)]
    public class TenderTests
    {
        [Fact]
        public void A_gift_card_item_asks_for_the_card_number_it_loads()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("GIFT25", 1);
                // The card number typed here is written to the gift card line's comment as
                // GC:7001.
                register.Dialogs.Then(form => { Dialogs.Type(form, "txtCardNumber", "7001"); Dialogs.Click(form, "applyBtn"); });

                register.Sale.OpenTender();

                Assert.StartsWith("frmLoadGiftCardBalance", register.Dialogs.Seen[0]);
                Assert.Equal("GC:7001", register.Line("GIFT25").Comment);
            }
        }

        [Fact]
        public void The_gift_card_tender_takes_a_card_that_holds_the_amount()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU2", 1);
                register.Sale.OpenTender();
                register.Dialogs.Then(form => { Dialogs.Type(form, "txtCardNumber", "6001"); Dialogs.Click(form, "applyBtn"); });

                var entry = register.Sale.SelectTender("GC");

                Assert.Equal("6001", entry.CreditCardNumber);
                // The whole 3.25 due goes on the card.
                Assert.Equal(3.25m, entry.Amount);
            }
        }

        [Fact]
        public void The_loyalty_tender_offers_the_customers_balance_up_to_the_amount_due()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU2", 1);
                register.Sale.SelectCustomer("A1");
                register.Sale.OpenTender();
                register.Dialogs.Then(form => Dialogs.Click(form, "applyBtn"));

                var entry = register.Sale.SelectTender("LOY");

                Assert.StartsWith("frmbLoyalLoyaltyTender", register.Dialogs.Seen.Last());
                // Apply offers the customer's balance, capped at the amount due, which is 3.25
                // here.
                Assert.Equal(3.25m, entry.Amount);
            }
        }

        [Fact]
        public void Completing_refuses_a_gift_card_tender_without_a_card_or_above_its_balance()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU3", 1);
                register.Sale.OpenTender();
                var entry = register.Sale.SelectTender("GC");
                // 10 set by hand with no card number is the first case Complete must refuse.
                entry.Amount = 10;

                Assert.False(register.Sale.Complete());
                // The refusal also zeroes the amount.
                Assert.Equal(0, entry.Amount);
                Assert.StartsWith("frmWarning: This gift card tender has no card number", register.Dialogs.Seen.Last());

                entry.CreditCardNumber = "6002";
                entry.Amount = 10;

                Assert.False(register.Sale.Complete());
                // Card 6002 holds 5.00, so 10 is refused and cut to the 5.00 available.
                Assert.Equal(5, entry.Amount);
                Assert.Contains("5.00 of gift card is available", register.Dialogs.Seen.Last());
            }
        }

        [Fact]
        public void Pressing_a_lorlaVel_named_tender_with_another_code_warns_the_cashier()
        {
            using (var register = new Register().Start())
            {
                // A tender described like the gift card tender but with code OLDGC.
                register.Db.Scalar("INSERT INTO Tender (Code, Description, DisplayOrder) VALUES ('OLDGC', 'lorlaVel Gift Card', 9)");
                register.Sale.AddItem("SKU2", 1);
                register.Sale.OpenTender();

                register.Sale.SelectTender("OLDGC");

                // Only a message box is expected, not the card form.
                Assert.StartsWith("MessageBoxForm", register.Dialogs.Seen.Last());
            }
        }
    }
}
