// ReSharper disable once CheckNamespace
// ReSharper disable once InconsistentNaming
namespace lorlaVel
{
    /// <summary>
    /// Powers of two, so channels can be combined as bit flags.
    /// </summary>
    public enum SalesChannelType
    {
        WebStore = 1, 
        Kiosk = 2,
        Club = 4, 
        Phone = 8,
        POS = 16, 
        Event = 32, 
        Other = 64,
        OutsideSales = 128,
        Mobile = 256,
        SocialNetwork = 512,
        Wholesale = 1024
    }
}
