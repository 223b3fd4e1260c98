/*
 * Builds the status panel's cells the way its view does and checks their text and style for a live
 * sale. The layout is loaded from the shipped metadata. Each field's property is resolved against
 * the current static state, formatted, given its default, and paired with its style key.
 */
using System.Collections.Generic;
using System.Linq;
using LorlaVel.Tests.Support;
using RMHExtension.Helpers;
using RMHExtension.StatusPanel;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    /// <summary>The status panel's cells, worked out from the shipped layout as its view does.</summary>
    [Collection(SettingsFile.Collection)]
    public class StatusPanelTests
    {
        private static Dictionary<string, (string Text, string Style)> Cells(StatusMetaData layout)
        {
            // Cells are keyed by label, so two fields with the same label would make ToDictionary
            // throw. The text is built by Resolve, then FormatValue with the field's format, then
            // ApplyDefault.
            return layout.Fields.ToDictionary(f => f.Label, f => (StatusFieldResolver.ApplyDefault(StatusFieldResolver.FormatValue(StatusFieldResolver.Resolve(f.PropertyName), f.Format), f), StatusFieldResolver.ResolveStyleKey(f)));
        }

        [Fact]
        public void The_panel_shows_the_store_the_sale_and_the_lorlaVel_customer()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU1", 2);
                register.Sale.SelectCustomer("A1");

                var layout = StatusMetaData.Load();
                var cells = Cells(layout);

                // The title is not one of the fields, so it is resolved here with no format.
                Assert.Equal("Main Street", StatusFieldResolver.FormatValue(StatusFieldResolver.Resolve(layout.Title.PropertyName), null));
                Assert.Equal("Ann Lee", cells["Customer"].Text);
                Assert.Contains("Coffee Club", cells["Clubs"].Text);
                Assert.Equal("2", cells["Items"].Text);
                Assert.Equal("New", cells["Transaction"].Text);
                Assert.Equal(("Online", "dataCell"), cells["lorlaVel"]);
                // With nothing tendered, the tenders cell is empty but keeps the plain dataCell
                // style.
                Assert.Equal(("", "dataCell"), cells["lorlaVel Tenders"]);
            }
        }

        [Fact]
        public void Lorlavel_tenders_are_highlighted_and_a_service_down_shows_offline()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU3", 1);
                register.Sale.SelectCustomer("A1");
                register.Sale.OpenTender();
                // applyBtn accepts the loyalty tender dialog, so LOY is on the sale.
                register.Dialogs.Then(form => Dialogs.Click(form, "applyBtn"));
                register.Sale.SelectTender("LOY");
                // This static flag is set directly and is what the panel reads to show the service
                // as down.
                ServiceURLHelper.IsbLoyalServiceUrlDown = true;

                var cells = Cells(StatusMetaData.Load());

                Assert.Equal(("Loyalty", "highlight"), cells["lorlaVel Tenders"]);
                Assert.Equal(("Offline", "offline-server"), cells["lorlaVel"]);
            }
        }
    }
}
