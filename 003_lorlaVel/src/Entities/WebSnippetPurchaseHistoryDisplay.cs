/*
 * Lists whether purchase history shows all sales or only orders; AllSales is zero.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetPurchaseHistoryDisplay
    {
        [OriginalName("WebSnippetPurchaseHistoryDisplay_AllSales")] AllSales = 0,
        [OriginalName("WebSnippetPurchaseHistoryDisplay_Orders")] Orders = 1
    }
}
