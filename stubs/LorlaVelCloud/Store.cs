// Stand-in for the vendor's cloud services (see Cloud.cs): the state they keep, in memory, seeded
// from a JSON file, and the loyalty engine's cart calculation over it.
using System;
using System.Collections.Generic;
using System.Linq;
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Entities;
using Newtonsoft.Json;

namespace LorlaVelCloud
{
    /// <summary>The seed file, and the state that grows from it.</summary>
    public class Store
    {
        public string LoginDomain { get; set; }
        public string ConnectorKey { get; set; }
        /// <summary>API key → the access key the key dispenser hands out for it.</summary>
        public Dictionary<string, string> ApiKeys { get; set; } = new Dictionary<string, string>();
        public List<string> Capabilities { get; set; } = new List<string>();
        public string OrderDiscountAllocationCode { get; set; }
        /// <summary>Whether the order discount goes on one line of the allocation product instead of being spread over the lines.</summary>
        public bool AllocateOrderDiscount { get; set; }
        public List<string> ExcludedItems { get; set; } = new List<string>();
        public List<SeedTender> Tenders { get; set; } = new List<SeedTender>();
        public List<SeedCustomer> Customers { get; set; } = new List<SeedCustomer>();
        public Dictionary<string, decimal> GiftCards { get; set; } = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Whether an unknown gift card number is taken as a new card.</summary>
        public bool GiftCardAutoProvision { get; set; }
        public List<SeedCoupon> Coupons { get; set; } = new List<SeedCoupon>();
        public List<SeedRule> Rules { get; set; } = new List<SeedRule>();
        public decimal PointsPerDollar { get; set; }
        /// <summary>Loyalty currency earned, as a percentage of what the customer pays.</summary>
        public decimal CurrencyPercent { get; set; }
        /// <summary>Alerts every cart with a customer must have acknowledged before it is approved.</summary>
        public List<string> Alerts { get; set; } = new List<string>();
        public Dictionary<string, decimal> Inventory { get; set; } = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Where the server answers, ending in "/".</summary>
        [JsonIgnore] public string BaseUrl { get; set; }
        [JsonIgnore] public Dictionary<Guid, CartState> Carts { get; } = new Dictionary<Guid, CartState>();
        [JsonIgnore] public HashSet<Guid> Sessions { get; } = new HashSet<Guid>();
        [JsonIgnore] public List<string> Logs { get; } = new List<string>();
        /// <summary>Card operations already answered, by command id, so that a retry is not applied twice.</summary>
        [JsonIgnore] public Dictionary<string, string> Answered { get; } = new Dictionary<string, string>();
        private int _transactions;

        public static Store Load(string json)
        {
            return JsonConvert.DeserializeObject<Store>(json);
        }

        public string NextTransactionCode() => "T" + (++_transactions).ToString("D6");

        public bool IsAccessKey(string key) => ApiKeys.Values.Contains(key);

        public SeedCustomer Customer(Guid uid) => Customers.FirstOrDefault(c => c.Uid == uid);

        public SeedCustomer CustomerByCode(string code) => Customers.FirstOrDefault(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));

        /// <summary>The customer a loyalty card number, email address or code names.</summary>
        public SeedCustomer Find(string loyaltyCardNumber, string emailAddress, string code = null)
        {
            return Customers.FirstOrDefault(c =>
                (!string.IsNullOrWhiteSpace(loyaltyCardNumber) && string.Equals(c.LoyaltyCardNumber, loyaltyCardNumber.Trim(), StringComparison.OrdinalIgnoreCase))
                || (!string.IsNullOrWhiteSpace(emailAddress) && string.Equals(c.EmailAddress, emailAddress.Trim(), StringComparison.OrdinalIgnoreCase))
                || (!string.IsNullOrWhiteSpace(code) && string.Equals(c.Code, code.Trim(), StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>A customer the POS sends by code becomes known here if it is not yet.</summary>
        public SeedCustomer Enrol(Customer customer)
        {
            var known = CustomerByCode(customer.Code) ?? Find(customer.LoyaltyCardNumber, customer.EmailAddress);
            if (known != null)
                return known;
            var created = new SeedCustomer
            {
                Code = string.IsNullOrWhiteSpace(customer.Code) ? "L" + (Customers.Count + 1).ToString("D4") : customer.Code,
                FirstName = customer.FirstName, LastName = customer.LastName, CompanyName = customer.CompanyName,
                EmailAddress = customer.EmailAddress, Phone1 = customer.Phone1, LoyaltyCardNumber = customer.LoyaltyCardNumber,
                Address = customer.Address, PriceLevel = customer.PriceLevel?.Code
            };
            Customers.Add(created);
            return created;
        }

        public CartState Cart(Guid uid)
        {
            CartState cart;
            if (!Carts.TryGetValue(uid, out cart))
                Carts[uid] = cart = new CartState { Uid = uid };
            return cart;
        }

        /// <summary>
        /// Prices the cart: a fixed-price or excluded line keeps its price; every other line takes
        /// the product rules; the order rules and coupons are then spread over those lines by value,
        /// or put on one line of the allocation product when the store allocates them.
        /// </summary>
        public CalculatedCart Calculate(CartState state)
        {
            var lines = state.Lines.Select(Copy).ToList();
            var discounts = new List<CartDiscount>();
            var open = new List<CartLine>();
            foreach (var line in lines)
            {
                decimal external = line.ExternallyAppliedDiscount ? line.Discount : 0;
                line.DiscountDetails = new List<CartLineDiscount>();
                if (external != 0)
                    line.DiscountDetails.Add(new CartLineDiscount { Amount = external, ExternallyApplied = true });
                decimal basePrice = (line.SalePrice != 0 ? line.SalePrice : line.Price) - external;
                line.Discount = external;
                line.OrderDiscount = 0;
                if (line.PriceSource == PriceSource.ManualFixedPrice || state.Excluded.Contains(line.ExternalId) || ExcludedItems.Contains(line.ProductCode, StringComparer.OrdinalIgnoreCase))
                {
                    line.NetPrice = basePrice;
                    continue;
                }
                foreach (var rule in Rules.Where(r => string.Equals(r.Product, line.ProductCode, StringComparison.OrdinalIgnoreCase) && r.Percent > 0))
                {
                    decimal off = Math.Round(basePrice * rule.Percent / 100, 2, MidpointRounding.AwayFromZero);
                    line.Discount += off;
                    basePrice -= off;
                    line.DiscountDetails.Add(new CartLineDiscount { Amount = off, ExternallyApplied = false });
                    if (!discounts.Any(d => d.Code == rule.Code))
                        discounts.Add(new CartDiscount { RuleUid = rule.Uid, Code = rule.Code, Name = rule.Name, Type = CartDiscountType.Line });
                }
                line.NetPrice = basePrice;
                if (line.Quantity > 0)
                    open.Add(line);
            }

            decimal value = open.Sum(l => l.NetPrice * l.Quantity);
            decimal orderDiscount = 0;
            foreach (var rule in Rules.Where(r => r.OrderAmount > 0 && value >= r.OrderMinimum))
            {
                orderDiscount += rule.OrderAmount;
                discounts.Add(new CartDiscount { RuleUid = rule.Uid, Code = rule.Code, Name = rule.Name, Type = CartDiscountType.Order });
            }
            var coupons = Coupons.Where(c => state.Coupons.Contains(c.Code, StringComparer.OrdinalIgnoreCase)).ToList();
            orderDiscount += coupons.Sum(c => c.Amount);
            orderDiscount = Math.Min(orderDiscount, value);
            if (AllocateOrderDiscount && !string.IsNullOrEmpty(OrderDiscountAllocationCode))
            {
                if (orderDiscount > 0)
                    lines.Add(new CartLine { ProductCode = OrderDiscountAllocationCode, ProductName = "Order discount", Quantity = 1, Discount = orderDiscount, NetPrice = -orderDiscount, DiscountDetails = new List<CartLineDiscount>() });
            }
            else
            {
                foreach (var line in open)
                {
                    if (value == 0) break;
                    line.OrderDiscount = Math.Round(orderDiscount * line.NetPrice / value, 4);
                    line.NetPrice -= line.OrderDiscount;
                }
            }
            foreach (var line in lines)
                line.ExtendedNetPrice = Math.Round(line.NetPrice * line.Quantity, 2);

            decimal paid = lines.Sum(l => l.ExtendedNetPrice);
            var customer = state.CustomerUid.HasValue ? Customer(state.CustomerUid.Value) : null;
            return new CalculatedCart
            {
                Cart = new Cart { Uid = state.Uid, SourceExternalId = state.SourceExternalId, Customer = customer?.ToCustomer(), Lines = lines },
                LoyaltySummary = new TransactionLoyaltySummary
                {
                    LoyaltyPointsAccrued = customer == null ? 0 : Math.Floor(Math.Max(paid, 0) * PointsPerDollar),
                    LoyaltyCurrencyAccrued = customer == null ? 0 : Math.Round(Math.Max(paid, 0) * CurrencyPercent / 100, 2),
                    LoyaltyPointsUsed = state.LoyaltyUsed,
                    AppliedDiscounts = discounts,
                    AppliedCoupons = coupons.Select(c => new AppliedCoupon { Code = c.Code, Name = c.Name }).ToList(),
                    AppliedPrices = new List<AppliedPrice>(),
                    RuleExclusions = new List<Rule>(),
                    Alerts = PendingAlerts(state)
                }
            };
        }

        /// <summary>The seeded alerts this cart's customer has not acknowledged yet.</summary>
        public List<Alert> PendingAlerts(CartState state)
        {
            if (!state.CustomerUid.HasValue)
                return new List<Alert>();
            return Alerts.Select((text, index) => new { text, uid = AlertUid(state.Uid, index) })
                .Where(a => !state.Acknowledged.Contains(a.uid))
                .Select(a => new Alert { Uid = a.uid, CartUid = state.Uid, Category = AlertCategory.Informational, Message = new List<string> { a.text }, SnippetUrl = BaseUrl + "POS/Alert?CartUID=" + state.Uid + "&AlertUID=" + a.uid })
                .ToList();
        }

        public static Guid AlertUid(Guid cartUid, int index)
        {
            var bytes = cartUid.ToByteArray();
            bytes[15] ^= (byte)(index + 1);
            return new Guid(bytes);
        }

        private static CartLine Copy(CartLine line) => JsonConvert.DeserializeObject<CartLine>(JsonConvert.SerializeObject(line));
    }

    public class CartState
    {
        public Guid Uid { get; set; }
        public string SourceExternalId { get; set; }
        public Guid? CustomerUid { get; set; }
        public List<CartLine> Lines { get; set; } = new List<CartLine>();
        public List<string> Coupons { get; } = new List<string>();
        /// <summary>Lines (by external id) the cashier excluded from discounts.</summary>
        public HashSet<string> Excluded { get; } = new HashSet<string>();
        public HashSet<Guid> Acknowledged { get; } = new HashSet<Guid>();
        public decimal LoyaltyUsed { get; set; }
        public bool Committed { get; set; }
        public List<CartPayment> Payments { get; set; }
        public string OrderNumber { get; set; }
    }

    public class SeedTender
    {
        public string Code { get; set; }
        /// <summary>LoyaltyCoupon or GiftCard.</summary>
        public string Type { get; set; }
    }

    public class SeedCustomer
    {
        public Guid Uid { get; set; } = Guid.NewGuid();
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string EmailAddress { get; set; }
        public string Phone1 { get; set; }
        public string LoyaltyCardNumber { get; set; }
        public Address Address { get; set; }
        public string PriceLevel { get; set; }
        public decimal LoyaltyBalance { get; set; }
        public decimal Points { get; set; }
        public List<CustomerMembership> Clubs { get; set; } = new List<CustomerMembership>();
        public List<CustomerMembership> Programs { get; set; } = new List<CustomerMembership>();

        public Customer ToCustomer()
        {
            return new Customer
            {
                Uid = Uid, Code = Code, FirstName = FirstName, LastName = LastName, CompanyName = CompanyName, EmailAddress = EmailAddress,
                Phone1 = Phone1, LoyaltyCardNumber = LoyaltyCardNumber, Address = Address,
                PriceLevel = string.IsNullOrEmpty(PriceLevel) ? null : new PriceLevel { Code = PriceLevel, Name = PriceLevel },
                ClubMemberships = Clubs, LoyaltyProgramMemberships = Programs, SubscriberGroupMemberships = new List<CustomerMembership>()
            };
        }
    }

    public class SeedCoupon
    {
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>Taken off the order.</summary>
        public decimal Amount { get; set; }
    }

    public class SeedRule
    {
        public Guid Uid { get; set; } = Guid.NewGuid();
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>A product rule: this percentage off each unit of Product.</summary>
        public string Product { get; set; }
        public decimal Percent { get; set; }
        /// <summary>An order rule: OrderAmount off an order worth at least OrderMinimum.</summary>
        public decimal OrderMinimum { get; set; }
        public decimal OrderAmount { get; set; }
    }
}
