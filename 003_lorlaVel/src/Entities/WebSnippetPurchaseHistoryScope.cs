/*
 * Lists the purchase history scope as all, one brand or one store; All is zero and the default.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetPurchaseHistoryScope
    {
        [OriginalName("WebSnippetPurchaseHistoryScope_All")] All = 0,
        [OriginalName("WebSnippetPurchaseHistoryScope_Brand")] Brand = 1,
        [OriginalName("WebSnippetPurchaseHistoryScope_Store")] Store = 2
    }
}
