/*
 * Lists the field a snippet uses to find a loyalty customer: email, mobile phone or code; Email is
 * zero.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum WebSnippetLoyaltyResolutionField
    {
        [OriginalName("WebSnippetLoyaltyResolutionField_Email")] Email = 0,
        [OriginalName("WebSnippetLoyaltyResolutionField_MobilePhone")] MobilePhone = 1,
        [OriginalName("WebSnippetLoyaltyResolutionField_Code")] Code = 2
    }
}
