/*
 * Lists how much of a loyalty member's name a snippet shows: none, first only, or first and last.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetLoyaltyNameDisplay
    {
        [OriginalName("WebSnippetLoyaltyNameDisplay_None")] None = 0,
        [OriginalName("WebSnippetLoyaltyNameDisplay_FirstOnly")] FirstOnly = 1,
        [OriginalName("WebSnippetLoyaltyNameDisplay_FirstAndLast")] FirstAndLast = 2
    }
}
