/*
 * Tracks pricing for one transaction line: the base price, any external discount from it, a
 * cashier markdown, and the lorlaVel product- and order-level discounts. Both the constructor and
 * UpdatePricing derive these from an ITransactionItem through SetPriceWithDiscountFromEntry. That
 * method picks a base price by price source, or by the return path for negative quantities, then
 * records a cashier markdown unless the discount reason code is one of the four in OurReasonCodes.
 * ReportableExternalDiscount prefers a non-zero external discount, then the cashier markdown, then
 * the inherited discount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Enumerations;


namespace RMHExtension.Helpers
{
    public class LinePricing
    {
        private bool _returnTransaction;

        public int Key { get; }

        public PriceSource PriceSource { get; private set; }

        public decimal OriginalPrice { get; private set; }

        public decimal? ExternalDiscount { get; private set; }

        /// <summary>
        /// When a LorlaVel entry block is returned, LorlaVel will remove its external Price/Discount
        /// sources and set the PriceSource to "ExternalDiscount". At that point, so we have to
        /// remember them to attribute retails, etc.
        /// </summary>
        public decimal? InheritedExternalDiscount { get; set; }

        public string InheritedReasonCode { get; set; }

        /// <summary>
        /// When this line is refunded, then the original sale, we inherit the external discount
        /// </summary>
        public decimal ReportableExternalDiscount => ExternalDiscount.GetValueOrDefault() != 0
            ? ExternalDiscount.Value
            : CashierMarkdown ?? InheritedExternalDiscount ?? 0;

        public decimal? lorlaVelProductLevelDiscount { get; set; }

        public decimal? lorlaVelOrderLevelDiscount { get; set; }

        /// <summary>
        /// Never assigned within this class; UpdatePricing compares it with a NewPrice entry's
        /// EffectivePrice to decide whether to skip recomputing.
        /// </summary>
        public decimal CalculatedPrice { get; set; }

        public IReasonCode ReasonCode { get; set; }

        public string CashierReasonCode { get; private set; }


        public decimal? CashierMarkdown { get; private set; }

        /// <summary>
        /// Matched case-insensitively after trimming; a discount carrying one of these codes is
        /// never recorded as a cashier markdown.
        /// </summary>
        private static readonly HashSet<string> OurReasonCodes =
            new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
            {
                "BIDS",
                "BFBD",
                "BISP",
                "BODS"
            };

        public LinePricing(ITransactionItem entry)
        {
            Key = entry.Key;
            PriceSource = entry.PriceSource;
            SetPriceWithDiscountFromEntry(entry);
        }

        private void SetPriceWithDiscountFromEntry(ITransactionItem entry)
        {
            var priceAndDiscount = EntryPriceFromPriceSource(entry);
            // Subtracts any lorlaVel discounts already recorded, so ExternalDiscount holds only the
            // remainder. Both are null while the constructor runs, so the subtraction has effect
            // only on later UpdatePricing calls.
            var appliedLorlaVelDiscount = lorlaVelOrderLevelDiscount.GetValueOrDefault()
                                        + lorlaVelProductLevelDiscount.GetValueOrDefault();

            OriginalPrice = priceAndDiscount.Item1;
            // A null or non-positive discount becomes 0, never null. Example: discount 5.00 with
            // 3.00 lorlaVel applied gives 2.00.
            ExternalDiscount = priceAndDiscount.Item2 > 0
                ? priceAndDiscount.Item2.Value - appliedLorlaVelDiscount
                : 0;
            ReasonCode = entry.DiscountReasonCode;
            // Cleared on every pass so that a recompute through UpdatePricing does not keep a
            // markdown or code from the entry's earlier state.
            CashierReasonCode = null;
            CashierMarkdown = null;

            // Only these four price sources can yield a cashier markdown; price-level, sale and
            // item sources never do.
            if (entry.PriceSource == PriceSource.OriginalPrice
                || entry.PriceSource == PriceSource.OriginalDiscount
                || entry.PriceSource == PriceSource.ExternalDiscount
                || entry.PriceSource == PriceSource.Special)
            {
                // A missing or blank code does not count as one of ours, so the markdown below is
                // still recorded while CashierReasonCode stays null.
                if (!IsOurReasonCode(entry.DiscountReasonCode?.Code))
                {
                    if (entry.DiscountReasonCode != null
                        && !string.IsNullOrWhiteSpace(entry.DiscountReasonCode.Code))
                    {
                        CashierReasonCode = entry.DiscountReasonCode.Code;
                    }

                    // Example: Price 10.00, EffectivePrice 8.50 gives a markdown of 1.50. Zero or
                    // negative differences leave no markdown.
                    var markdown = entry.Price - entry.EffectivePrice;

                    if (markdown > 0)
                    {
                        CashierMarkdown = markdown;
                    }
                }
            }
        }

        private static bool IsOurReasonCode(string reasonCode)
        {
            if (string.IsNullOrWhiteSpace(reasonCode))
            {
                return false;
            }

            return OurReasonCodes.Contains(reasonCode.Trim());
        }

        private Tuple<decimal, decimal?> EntryPriceFromPriceSource(ITransactionItem entry)
        {
            // A negative quantity marks a returned line and takes the return path before the
            // price-source switch.
            if (entry.Quantity < 0)
            {
                return ReturnedPriceFromEntry(entry);
            }

            switch (entry.PriceSource)
            {
                case PriceSource.PriceA:
                    return PriceLevelPriceFromEntry(entry.Item.PriceA, entry.EffectivePrice);
                case PriceSource.PriceB:
                    return PriceLevelPriceFromEntry(entry.Item.PriceB, entry.EffectivePrice);
                case PriceSource.PriceC:
                    return PriceLevelPriceFromEntry(entry.Item.PriceC, entry.EffectivePrice);
                case PriceSource.Sale:
                    return PriceLevelPriceFromEntry(entry.Item.SalePrice, entry.EffectivePrice);
                case PriceSource.Item:
                    // An item whose price must be entered uses the entered entry price as its
                    // base, otherwise the item's own Price; neither case carries a discount.
                    if (entry.Item.PriceMustBeEntered)
                    {
                        return new Tuple<decimal, decimal?>(entry.Price, default(decimal?));
                    }

                    return new Tuple<decimal, decimal?>(entry.Item.Price, default(decimal?));
                default:
                    return PriceWithDiscountFromEntry(entry);

            }
        }

        private static Tuple<decimal, decimal?>
            PriceLevelPriceFromEntry(decimal priceLevelPrice, decimal price)
        {
            // Example: PriceA 12.00 with effective price 10.00 gives discount 2.00. An effective
            // price above the level price gives a negative discount, which
            // SetPriceWithDiscountFromEntry turns into 0.
            decimal? discount = priceLevelPrice - price;

            return new Tuple<decimal, decimal?>(priceLevelPrice,
                discount == 0 ? default(decimal?) : discount);
        }

        private static Tuple<decimal, decimal?> ReturnedPriceFromEntry(ITransactionItem entry)
        {
            switch (entry.PriceSource)
            {
                case PriceSource.Sale:
                case PriceSource.PriceA:
                case PriceSource.PriceB:
                case PriceSource.PriceC:
                    // Returns at a price level or sale price use the effective price as the base
                    // and report no discount.
                    return new Tuple<decimal, decimal?>(entry.EffectivePrice, default(decimal?));
                default:
                    return PriceWithDiscountFromEntry(entry);
            }
        }

        private static Tuple<decimal, decimal?> PriceWithDiscountFromEntry(ITransactionItem entry)
        {
            decimal? discount = default(decimal?);
            if (entry.Price > entry.EffectivePrice)
            {
                discount = entry.Price - entry.EffectivePrice;
            }

            // The base is the larger price. Example: Price 10.00 with EffectivePrice 7.00 gives
            // base 10.00 and discount 3.00; Price 7.00 with EffectivePrice 10.00 gives base 10.00
            // and no discount.
            return new Tuple<decimal, decimal?>(Math.Max(entry.EffectivePrice, entry.Price), discount);
        }

        public void UpdatePricing(ITransactionItem entry)
        {
            // 10            New Price
            // 16            External Discount

            if (entry.PriceSource == PriceSource.ExternalDiscount
                || (entry.PriceSource == PriceSource.NewPrice //NewPrice
                    && entry.EffectivePrice == CalculatedPrice))
            {
                // Skips recomputing when the line is at ExternalDiscount, or when a NewPrice entry
                // still has the price held in CalculatedPrice, so PriceSource and all stored
                // discounts stay unchanged.
                return;
            }

            // PriceSource is updated first, and the lorlaVel discounts kept from earlier calls are
            // then subtracted from the newly derived external discount.
            PriceSource = entry.PriceSource;
            SetPriceWithDiscountFromEntry(entry);
        }
    }
}
