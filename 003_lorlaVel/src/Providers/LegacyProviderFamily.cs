using System;

namespace lorlaVel.Providers
{
    /// <summary>
    /// Holds two fixed Guid identifiers as static readonly fields, created once when the class is
    /// first used.
    /// </summary>
    public static class LegacyProviderFamily
    {
        public static readonly Guid ProductProcessorFulfillmentFamilyUid = new Guid("48FC7F2D-BFDB-475D-B4C6-AE917F46452F");
        public static readonly Guid TransactionProcessorFamilyUid = new Guid("C9836285-4D39-46CF-BD04-8357BC7DFCCD");
    }
}
