/*
 * One product's identifiers and name, with a last purchase date and a decimal total quantity.
 */
using System;

namespace lorlaVel.Entities.Products
{
    public class ProductPurchaseSummary
    {
        public int ProductId { get; set; }

        public Guid ProductUid { get; set; }

        public string ProductCode { get; set; }

        public string ProductName { get; set; }

        public DateTime LastPurchaseDate { get; set; }

        public decimal TotalQuantity { get; set; }
    }
}
