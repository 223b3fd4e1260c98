/*
 * Holds the custom-action arguments that the plug-in's POS buttons carry, as one string constant
 * per button, so tests can refer to a button by name.
 */
namespace LorlaVel.Tests.Support
{
    /// <summary>The plug-in's POS buttons: the argument their custom action carries.</summary>
    public static class Buttons
    {
        /// <summary>
        /// These are const rather than static readonly, so tests can use them as attribute
        /// arguments as well as in code.
        /// </summary>
        public const string FindCustomer = "779d3fca-2163-490f-ba3e-1abf91458f53";
        public const string QuickSignUp = "c5a4d10e-84a0-48c0-b52f-4f28f76a85cb";
        public const string QuickEdit = "6123559e-9df7-46ef-abf4-a2c273ae145e";
        public const string ViewCustomer = "2c963ac1-7752-4bcc-b567-5c9cf8cb0cfd";
        public const string ApplyCoupon = "96c68425-e736-4a4c-b1c5-e703c7493068";
        public const string PreviewDiscount = "772ee61e-211d-46b0-b702-566637b5ee6b";
        public const string CreateOrder = "ceff974f-d437-4b0b-bfd2-c43db9ab48d0";
        public const string GiftCardBalance = "45afad19-2eed-4768-ab9f-70adda5d54bc";
        public const string LoyaltyBalance = "eaf80838-7ca1-4264-8b4c-b5ceba374765";
        public const string CheckInventory = "3901d1d9-9abd-429e-a7a4-39875cb3b54a";
        public const string ExcludeDiscount = "3339C221-05BB-4B58-9F3D-A75AAB7A0A8C";
        public const string MasterSettings = "e0f99d3b-4e89-43e9-a97a-8e0df5eaddbd";
    }
}
