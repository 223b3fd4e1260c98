/*
 * Lists the kinds of service; OriginalName gives the protobuf name, which differs from the member
 * name for Undefined (ServiceTypeUndefined) and Vsf (VSF).
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum ServiceType
    {
        [OriginalName("ServiceTypeUndefined")] Undefined = 0,
        [OriginalName("Domain")] Domain = 1,
        [OriginalName("Director")] Director = 2,
        [OriginalName("LoyaltyEngine")] LoyaltyEngine = 3,
        [OriginalName("EngagementEngine")] EngagementEngine = 4,
        [OriginalName("Grid")] Grid = 5,
        [OriginalName("PosSnippets")] PosSnippets = 6,
        [OriginalName("MyMobileLoyalty")] MyMobileLoyalty = 7,
        [OriginalName("OrderEngine")] OrderEngine = 8,
        [OriginalName("ServiceControlManager")] ServiceControlManager = 9,
        [OriginalName("WebSnippets")] WebSnippets = 10,
        [OriginalName("InterserviceBroker")] InterserviceBroker = 11,
        /// <summary>
        /// Values skip 12–19 here, then 22–26, and later jump to 100, 200, 201 and 300, so casting
        /// an int that falls in a gap yields an unnamed value.
        /// </summary>
        [OriginalName("ServiceProviderGateway")] ServiceProviderGateway = 20,
        [OriginalName("Ace")] Ace = 21,
        [OriginalName("VSF")] Vsf = 27,
        [OriginalName("Custom")] Custom = 100,
        [OriginalName("ServiceProvider")] ServiceProvider = 200,
        [OriginalName("Plugin")] Plugin = 201,
        [OriginalName("Application")] Application = 300
    }
}
