/*
 * One cart line as exchanged with the engine: the product code and name, Quantity and Weight as
 * decimals, reason and sales-rep codes, and the price fields Price, SalePrice, Discount,
 * OrderDiscount, NetPrice and ExtendedNetPrice. SalePrice and Discount each pair with an
 * Externally flag and a reason code. DiscountDetails lists CartLineDiscount entries, each with its
 * own flag. ParentExternalId is a plain string, and nothing here ties it to another line's
 * ExternalId.
 */
using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CartLine
    {
        public string ExternalId { get; set; }
        public string ParentExternalId { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        public decimal Weight { get; set; }
        public string Comment { get; set; }
        public string SalesRepCode { get; set; }
        public string ReturnReasonCode { get; set; }
        public decimal Price { get; set; }
        public PriceSource PriceSource { get; set; }
        public decimal SalePrice { get; set; }
        public bool ExternallyAppliedSalePrice { get; set; }
        public string SalePriceReasonCode { get; set; }
        /// <summary>Discount per unit, product rules and coupons.</summary>
        public decimal Discount { get; set; }
        public bool ExternallyAppliedDiscount { get; set; }
        public string DiscountReasonCode { get; set; }
        public List<CartLineDiscount> DiscountDetails { get; set; }
        /// <summary>This line's share of the order discount, per unit.</summary>
        public decimal OrderDiscount { get; set; }
        public decimal NetPrice { get; set; }
        public decimal ExtendedNetPrice { get; set; }
        public bool DoNotTax { get; set; }
    }
}
