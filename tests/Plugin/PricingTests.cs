/*
 * Runs the pricing round trip: items go on the ticket, the tender screen or a button sends the
 * cart to the engine, and the tests read back effective prices, reason codes, totals and the cart
 * lines the engine received. SKU1 has a list price of 12.50, which the engine's discount brings to
 * 11.25. SKU2 is 3.25 and SKU3 is 40.00, and the totals below are built from these figures. Dialog
 * handlers are queued before the action that opens their dialog.
 */
using System.Linq;
using LorlaVel.Tests.Support;
using RMHExtension.Helpers;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    /// <summary>The engine's prices and discounts on the ticket, and the snippets that change them.</summary>
    [Collection(SettingsFile.Collection)]
    public class PricingTests
    {
        [Fact]
        public void Opening_the_tender_screen_prices_the_sale_with_the_engines_discounts()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU1", 2);
                register.Sale.AddItem("SKU2", 1);
                register.Sale.SelectCustomer("A1");

                register.Sale.OpenTender();

                // The drop from the 12.50 list price to 11.25 is the engine's discount, marked
                // with reason code BIDS.
                Assert.Equal(11.25m, register.Line("SKU1").EffectivePrice);
                Assert.Equal("BIDS", register.Line("SKU1").DiscountReasonCode.Code);
                Assert.Equal(3.25m, register.Line("SKU2").EffectivePrice);
                // 2 × 11.25 + 3.25 = 25.75, so the total is built from the discounted prices.
                Assert.Equal(25.75m, register.Sale.Transaction_Total);
                Assert.Contains(register.Dialogs.Seen, s => s.StartsWith("frmbLoyalLoyaltySummary:"));
                Assert.Contains(register.Dialogs.Seen, s => s.StartsWith("frmAlerts:"));
            }
        }

        [Fact]
        public void An_order_discount_on_the_allocation_line_stays_on_one_order_discount_item()
        {
            using (var register = new Register().Start())
            {
                // Has the store return the order discount on an allocation line, which the ticket
                // carries as the ORDDISC item.
                register.Cloud.Store.AllocateOrderDiscount = true;
                register.Sale.AddItem("SKU1", 2);
                var gizmo = register.Sale.AddItem("SKU3", 1);

                register.Sale.OpenTender();
                // Pricing a second time must reuse the ORDDISC line rather than add another;
                // Assert.Single below checks this.
                register.Sale.OpenTender();

                Assert.Equal(-2.00m, Assert.Single(register.Sale.TransactionItemCollection, l => l.ItemLookupCode == "ORDDISC").EffectivePrice);
                Assert.Equal(11.25m, register.Line("SKU1").EffectivePrice);
                Assert.Equal(40.00m, register.Line("SKU3").EffectivePrice);
                // 2 × 11.25 + 40.00 − 2.00 = 60.50.
                Assert.Equal(60.50m, register.Sale.Transaction_Total);

                register.Sale.TransactionItem_Remove(gizmo);
                // With SKU3 removed, the test expects no order discount: the ORDDISC line is gone
                // and the total is 2 × 11.25 = 22.50.
                register.Sale.OpenTender();

                Assert.DoesNotContain(register.Sale.TransactionItemCollection, l => l.ItemLookupCode == "ORDDISC");
                Assert.Equal(22.50m, register.Sale.Transaction_Total);
            }
        }

        [Fact]
        public void A_ticket_change_after_pricing_marks_the_cart_not_current()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU2", 1);
                register.Sale.OpenTender();
                // The static TransactionDictionary, keyed by the cart id, records whether the last
                // pricing still matches the ticket.
                Assert.Equal("CalculatedCurrent", TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId]);

                // Any ticket change after pricing must switch that state to not current.
                register.Sale.AddItem("SKU3", 1);

                Assert.Equal("CalculatedNotCurrent", TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId]);
            }
        }

        [Fact]
        public void Preview_Discount_shows_the_summary_and_OK_applies_the_discounts()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU1", 2);
                // With no customer on the sale, the summary is the only dialog (Assert.Single
                // below), so a direct click is enough.
                register.Dialogs.Then(form => Dialogs.Click(form, "okBtn"));

                register.Sale.PressCustomButton(Buttons.PreviewDiscount);

                Assert.StartsWith("frmbLoyalLoyaltySummary", Assert.Single(register.Dialogs.Seen));
                Assert.Equal(11.25m, register.Line("SKU1").EffectivePrice);
            }
        }

        [Fact]
        public void Preview_Discount_OK_has_the_cart_approved_and_shows_its_alerts()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU1", 2);
                register.Sale.SelectCustomer("A1");
                // Clicked from the summary's own message loop, so the alerts it opens are answered too.
                register.Dialogs.Then(form => form.BeginInvoke(new System.Action(() => Dialogs.Click(form, "okBtn"))));

                register.Sale.PressCustomButton(Buttons.PreviewDiscount);

                Assert.StartsWith("frmbLoyalLoyaltySummary", register.Dialogs.Seen[0]);
                // The alerts form opens after the summary, from its OK.
                Assert.StartsWith("frmAlerts", register.Dialogs.Seen[1]);
            }
        }

        [Fact]
        public void A_manual_sale_price_goes_to_the_engine_as_the_sale_price()
        {
            using (var register = new Register().Start())
            {
                // The item's stored sale price of 10.00 must lose to the 9.00 entered on the line.
                register.Db.Scalar("UPDATE Item SET SalePrice = 10.00 WHERE ItemLookupCode = 'SKU1'");
                // Casts to the concrete TransactionItem so Price and PriceSource can be set.
                var line = (RetailHero.POS.Core.Model.TransactionItem)register.Sale.AddItem("SKU1", 1);
                line.Price = 9.00m;
                line.PriceSource = RetailHero.POS.Core.Shared.Enumerations.PriceSource.ManualSale;

                register.Sale.OpenTender();

                var sent = Assert.Single(register.Cart.Lines);
                // Price keeps the 12.50 list price, and only SalePrice carries the manual 9.00.
                Assert.Equal(12.50m, sent.Price);
                Assert.Equal(9.00m, sent.SalePrice);
            }
        }

        [Fact]
        public void A_cashier_markdown_taken_off_again_is_no_longer_reported()
        {
            using (var register = new Register().Start())
            {
                var line = (RetailHero.POS.Core.Model.TransactionItem)register.Sale.AddItem("SKU2", 1);
                // A 1.00 amount discount with source OriginalDiscount is the cashier markdown,
                // which the cart line reports as Discount.
                line.PriceSource = RetailHero.POS.Core.Shared.Enumerations.PriceSource.OriginalDiscount;
                line.DiscountMethod = RetailHero.POS.Core.Shared.Enumerations.DiscountItemMethod.DiscountAmount;
                line.DiscountAmount = 1.00m;
                register.Sale.OpenTender();
                Assert.Equal(1.00m, Assert.Single(register.Cart.Lines).Discount);

                // Setting the source back to Item and the amount to 0 undoes the markdown. The
                // repricing must then clear the external-discount flag.
                line.PriceSource = RetailHero.POS.Core.Shared.Enumerations.PriceSource.Item;
                line.DiscountAmount = 0;
                register.Sale.OpenTender();

                Assert.False(Assert.Single(register.Cart.Lines).ExternallyAppliedDiscount);
            }
        }

        [Fact]
        public void Preview_Discount_Cancel_puts_back_a_free_line_that_has_no_reason_code()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU1", 2);
                register.Sale.AddItem("SKU3", 1);
                // A third SKU1 line priced at 0 is a free line with no reason code, the case
                // Cancel must put back.
                register.Sale.SetPrice(register.Sale.AddItem("SKU1", 1), 0);
                string Ticket() => string.Join(" ", register.Sale.TransactionItemCollection.Select(l => $"{l.ItemLookupCode}x{l.Quantity}@{l.EffectivePrice:0.00}{l.DiscountReasonCode?.Code}"));
                var before = Ticket();
                // calcelBtn is the summary's cancel button, under the name it has on the form.
                register.Dialogs.Then(form => Dialogs.Click(form, "calcelBtn"));

                register.Sale.PressCustomButton(Buttons.PreviewDiscount);

                Assert.Equal(before, Ticket());
                // 2 × 12.50 + 40.00 + 0 = 65.00: list prices, with no engine discount left.
                Assert.Equal(65.00m, register.Sale.Transaction_Total);
            }
        }

        [Fact]
        public void Apply_Coupon_takes_the_coupon_off_the_order()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU3", 1);
                register.Sale.AddItem("SKU2", 1);
                // The handler enters coupon SAVE5 in the snippet and closes the form.
                register.Dialogs.Then(form => { register.Snippet("ApplyCoupon", ("coupon", "SAVE5")); form.Close(); });

                register.Sale.PressCustomButton(Buttons.ApplyCoupon);

                // SKU3 and SKU2 come to 43.25, and 5.00 off gives 38.25. The coupon is booked on
                // SKU3 with reason BODS.
                Assert.Equal(38.25m, register.Sale.Transaction_Total);
                Assert.Equal("BODS", register.Line("SKU3").DiscountReasonCode.Code);
            }
        }

        [Fact]
        public void Exclude_Discount_takes_the_engines_discount_off_the_excluded_line()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU1", 2);
                register.Dialogs.Then(form => Dialogs.Click(form, "okBtn"));
                register.Sale.PressCustomButton(Buttons.PreviewDiscount);
                Assert.Equal(11.25m, register.Line("SKU1").EffectivePrice);
                // The snippet's field name is exclude_ followed by the line's Key, so the key is
                // read from the priced line.
                register.Dialogs.Then(form => { register.Snippet("ExcludeDiscount", ("exclude_" + register.Line("SKU1").Key, "on")); form.Close(); });

                register.Sale.PressCustomButton(Buttons.ExcludeDiscount);

                // Once excluded, SKU1 is back at its 12.50 list price.
                Assert.Equal(12.50m, register.Line("SKU1").EffectivePrice);
            }
        }

        [Fact]
        public void Create_Order_prices_the_cart_opens_the_order_snippet_and_closes_it_again()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU1", 1);
                register.Sale.SelectCustomer("A1");
                // The handler opens the CreateOrder snippet with no fields and closes it.
                register.Dialogs.Then(form => { register.Snippet("CreateOrder"); form.Close(); });

                register.Sale.PressCustomButton(Buttons.CreateOrder);

                Assert.StartsWith("frmCreateOrder", register.Dialogs.Seen.Last());
                // The cart gets an order number, the engine's price is on the ticket, and the
                // snippet flag is cleared once the form closes.
                Assert.NotNull(register.Cart.OrderNumber);
                Assert.Equal(11.25m, register.Line("SKU1").EffectivePrice);
                Assert.False(SnippetServiceHelper.IsbLoyalSnippetOpen);
            }
        }
    }
}
