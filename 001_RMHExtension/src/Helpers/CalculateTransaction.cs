/*
 * Exchanges a point-of-sale ticket with the loyalty engine in two steps. CalculateCart turns
 * ticket lines into cart lines, leaving out shipping and order-discount product lines, sends them
 * under the cart uid held in TransactionDictionary, and stores the uid the engine returns.
 * SetCalculatedCartDiscounts takes that reply and writes it back: it reconciles the order-discount
 * product line, may move order discount off protected lines, zeroes hand discounts, matches or
 * adds ticket lines, then writes grouped discounts. The LinePricing dictionary, keyed by ticket
 * line key, is shared by both steps and kept until ClearLinePricing. CalculateCart,
 * SetEmptyCustomerToCart and SetCalculatedCartDiscounts log failures or show them in a warning
 * dialog instead of throwing.
 */
using lorlaVel.Connectors.LoyaltyEngine;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Enumerations;
using RMHExtension.Provider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriceSource = RetailHero.POS.Core.Shared.Enumerations.PriceSource;

namespace RMHExtension.Helpers
{
    public class CalculateTransaction
    {
        /// <summary>
        /// Engine client used for both the calculate call and the clear-customer call.
        /// </summary>
        LoyaltyEngineServices _services = new LoyaltyEngineServices();
        /// <summary>
        /// Per-line pricing state keyed by the ticket line Key. Entries are created in
        /// CalculateCart or when the write-back adds a ticket line, reused on later calls, removed
        /// when an order-discount line is deleted, and emptied only by ClearLinePricing.
        /// ApplyLinePricing reads the entry without a null check, so every matched line needs one.
        /// </summary>
        private IDictionary<int, LinePricing> LinePricing { get; } = new Dictionary<int, LinePricing>();
        /// <summary>
        /// Lookup code of the order-discount product. When it is blank, IsOrderDiscountProduct,
        /// IsOrderDiscountAllocationLine and IsOrderDiscountOnAllocationLine return false and
        /// CheckForOrderDiscountLine does nothing.
        /// </summary>
        private string _orderDiscountProductCode;

        public CalculateTransaction(string orderDiscountProductCode)
        {
            _orderDiscountProductCode = orderDiscountProductCode;
        }

        public void ClearLinePricing()
        {
            if ((LinePricing?.Count ?? 0) == 0) return;
            LinePricing.Clear();
        }

        /// <summary>
        /// Builds the engine request from the ticket and returns the engine's calculated cart. It
        /// returns null when the stored cart uid is unusable or when any step throws, since the
        /// exception is logged and not rethrown. Each line's Price comes from
        /// LinePricing.OriginalPrice rather than from the entry's current price.
        /// </summary>
        public async Task<CalculatedCart> CalculateCart(ITransaction transaction)
        {
            CalculatedCart calculatedCart = null;
            try
            {
                List<CartLine> cartLines = new List<CartLine>();

                if (transaction.TransactionItemCollection != null && transaction.TransactionItemCollection.Count > 0)
                {
                    // ToList takes a snapshot of the ticket lines, so the loop works on a fixed
                    // list.
                    foreach (var entry in transaction.TransactionItemCollection.ToList())
                    {
                        // Shipping product lines carry this extended description marker, and
                        // IsShippingLine tests the same marker. They are not sent to the engine.
                        if (entry.Item != null && entry.Item.ExtendedDescription == "lorlaVelShippingProduct")
                            continue;

                        // Order-discount product lines are not sent to the engine
                        if (IsOrderDiscountProduct(entry.ItemLookupCode))
                            continue;

                        // A line seen before has its pricing entry refreshed from the ticket line.
                        // A line seen for the first time gets a new entry, so the dictionary grows
                        // by one entry per new line key.
                        LinePricing linePricing = LinePricing.TryGetValue(entry.Key);
                        if (linePricing == null)
                        {
                            linePricing = new LinePricing(entry);
                            LinePricing.Add(entry.Key, linePricing);
                        }
                        else
                        {
                            linePricing.UpdatePricing(entry);
                        }

                        // ExternalId carries the ticket line Key as a string.
                        // SetCalculatedCartDiscounts, ClearHandAppliedDiscounts and
                        // FindEntryForLine match engine lines back to ticket lines only through
                        // this value.
                        var cartLine = new CartLine()
                        {
                            ProductName = entry.Item.Description,
                            ProductCode = entry.ItemLookupCode,
                            Quantity = (decimal)entry.Quantity,
                            ExternalId = entry.Key.ToString(),
                            Comment = entry.Comment,
                            Weight = (decimal)entry.Item.Weight,
                            SalesRepCode = entry.SalesRep?.Number,
                            ReturnReasonCode = entry.ReturnReasonCode?.Code,
                            Price = linePricing.OriginalPrice,
                            PriceSource = GetPriceSource(entry, linePricing)
                        };

                        // Fills in the discount, the externally-applied flags, the reason code and
                        // the manual sale price from the ticket and the pricing entry.
                        ApplyManualDiscount(cartLine, entry, linePricing);

                        cartLines.Add(cartLine);
                    }
                }

                ReportLogHelper.LogLocal($"CALC REQUEST: lines={cartLines.Count}, cartUid={TransactionDictionary.TransactionCartId}");

                // The cart uid is kept in the shared TransactionDictionary. A missing value, an
                // unparsable value or Guid.Empty stops here and returns null before any engine
                // call.
                if (!Guid.TryParse(TransactionDictionary.TransactionCartId, out Guid cartUid) || cartUid == Guid.Empty)
                {
                    ReportLogHelper.Logger.LogError("**** CalculateCart: no usable cart uid ('" + TransactionDictionary.TransactionCartId + "') - skipping calculation.");
                    return null;
                }

                // Customer is null when the ticket has no customer or no account number, so the
                // cart goes without one.
                Cart cart = new Cart()
                {
                    Customer = GetCustomerFromTransaction(transaction),
                    Uid = cartUid,
                    Lines = cartLines,
                    Shipments = null
                };

                // Each request gets a fresh command Uid, while the cart keeps the shared cart uid
                // across requests.
                var calculateCartCommand = new CalculateCartCommand
                {
                    Uid = Guid.NewGuid(),
                    Cart = cart
                };

                // On a return ticket, the recalled transaction number becomes both the cart's
                // return source id and the command reference number. Both stay null when there is
                // no recalled number.
                if (calculateCartCommand.Cart != null && transaction != null && transaction.Transaction_IsReturn)
                {
                    calculateCartCommand.Cart.ReturnSourceExternalId = transaction?.RecallTransaction?.TransactionNumber != null ? transaction.RecallTransaction.TransactionNumber.ToString() : null;
                    calculateCartCommand.ReferenceNumber = transaction?.RecallTransaction?.TransactionNumber != null ? transaction.RecallTransaction.TransactionNumber.ToString() : null;
                }

                calculatedCart = await _services.CalculateCart(calculateCartCommand);

                if (calculatedCart != null)
                {
                    // The uid from the engine's reply replaces the stored one, so the next request
                    // uses it. An empty reply uid leaves the stored value unchanged.
                    if (calculatedCart?.Cart != null && calculatedCart?.Cart?.Uid != Guid.Empty)
                    {
                        TransactionDictionary.TransactionCartId = calculatedCart.Cart.Uid.ToString();
                    }
                }

                // Marks the current cart uid as "CalculatedCurrent" in the shared dictionary and
                // creates the dictionary the first time it is needed. Nothing is marked when the
                // reply has no cart.
                if (calculatedCart?.Cart != null && !string.IsNullOrEmpty(TransactionDictionary.TransactionCartId))
                {
                    if (TransactionDictionary.Dictionary == null)
                    {
                        TransactionDictionary.Dictionary = new Dictionary<string, string>();
                    }
                    TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] = "CalculatedCurrent";
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CalculateCart in CalculateTransaction FAILURE:");
            }

            return calculatedCart;
        }

        /// <summary>
        /// Returns null when there is no customer or the account number is empty. Otherwise it
        /// copies the contact details and the address, and maps the price level through
        /// GetbLoyalPriceLevel.
        /// </summary>
        private Customer GetCustomerFromTransaction(ITransaction transaction)
        {
            if (transaction.Customer == null || string.IsNullOrEmpty(transaction.Customer.AccountNumber))
            {
                return null;
            }

            return new Customer()
            {
                Code = transaction.Customer.AccountNumber,
                EmailAddress = transaction.Customer.EmailAddress,
                Phone1 = transaction.Customer.PhoneNumber,
                FirstName = transaction.Customer.FirstName,
                LastName = transaction.Customer.LastName,
                CompanyName = transaction.Customer.Company,
                Address = new Address()
                {
                    Address1 = transaction.Customer.Address,
                    Address2 = transaction.Customer.Address2,
                    City = transaction.Customer.City,
                    State = transaction.Customer.State,
                    PostalCode = transaction.Customer.Zip,
                    Country = transaction.Customer.Country
                },
                PriceLevel = GetbLoyalPriceLevel(transaction.Customer.PriceLevel)
            };
        }

        /// <summary>
        /// Sends the pricing entry's reportable external discount as the line discount.
        /// ExternallyAppliedDiscount is true exactly when that amount is non-zero, and only then is
        /// a reason code set: the entry's own code first, else the inherited one.
        /// </summary>
        private void ApplyManualDiscount(CartLine line, ITransactionItem entry, LinePricing linePricing)
        {
            line.Discount = linePricing.ReportableExternalDiscount;
            line.ExternallyAppliedDiscount = line.Discount != 0;
            if (line.ExternallyAppliedDiscount)
                line.DiscountReasonCode = (linePricing.ReasonCode?.Code ?? linePricing.InheritedReasonCode);

            //MANUAL SALE PRICE
            if (entry.PriceSource == PriceSource.ManualSale)
            {
                // For a manual sale price the item's catalog price replaces the OriginalPrice set
                // earlier, and the ticket's price goes as the sale price flagged as externally
                // applied.
                line.Price = entry.Item.Price;
                line.SalePrice = entry.Price;
                line.ExternallyAppliedSalePrice = true;
            }
        }

        /// <summary>
        /// Maps the ticket price source to the engine's. Excluded items, gift cards and items that
        /// cannot be discounted are checked first and always become ManualFixedPrice. Price levels
        /// C, B and S and ManualFixedPrice pass through. Every other source, including ManualSale
        /// and the manual discounts, becomes None. Example: a gift card SKU priced at PriceLevelB
        /// yields ManualFixedPrice because the gift-card test runs before the level tests.
        /// </summary>
        private lorlaVel.Connectors.LoyaltyEngine.PriceSource GetPriceSource(ITransactionItem tranLine, LinePricing linePricing)
        {
            var priceSource = tranLine.PriceSource;
            if (IsExcludedItem(tranLine))
                return lorlaVel.Connectors.LoyaltyEngine.PriceSource.ManualFixedPrice;
            if (IsGiftCardItem(tranLine.ItemLookupCode))
                return lorlaVel.Connectors.LoyaltyEngine.PriceSource.ManualFixedPrice;
            if (tranLine.Item != null && tranLine.Item.ItemNotDiscountable)
                return lorlaVel.Connectors.LoyaltyEngine.PriceSource.ManualFixedPrice;

            if (priceSource == PriceSource.PriceLevelC)
                return lorlaVel.Connectors.LoyaltyEngine.PriceSource.PriceLevelC;
            if (priceSource == PriceSource.PriceLevelB)
                return lorlaVel.Connectors.LoyaltyEngine.PriceSource.PriceLevelB;
            if (priceSource == PriceSource.PriceLevelS)
                return lorlaVel.Connectors.LoyaltyEngine.PriceSource.PriceLevelS;
            if (priceSource == PriceSource.ManualFixedPrice)
                return lorlaVel.Connectors.LoyaltyEngine.PriceSource.ManualFixedPrice;

            return lorlaVel.Connectors.LoyaltyEngine.PriceSource.None;
        }

        /// <summary>
        /// Backing cache for ExcludedItems; null until the first read.
        /// </summary>
        private HashSet<string> _excludedItems;

        /// <summary>
        /// Builds, on first read only, a case-insensitive set of trimmed codes from the device
        /// profile's "ExcludedItems" list. The set is cached even when it is empty or the read
        /// failed, so later profile changes are not seen by this instance.
        /// </summary>
        private HashSet<string> ExcludedItems
        {
            get
            {
                if (_excludedItems != null)
                    return _excludedItems;

                _excludedItems = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

                try
                {
                    // A missing profile, a missing list or a missing fields collection leaves
                    // fields null and the set empty.
                    var fields = DeviceProfileHelper._deviceProfile?
                        .CapabilityOrderedLists?.TryGetValue("ExcludedItems")?.Fields;

                    if (fields != null)
                    {
                        foreach (var field in fields)
                        {
                            // Null fields and blank codes are skipped, and codes are stored
                            // trimmed.
                            if (!string.IsNullOrWhiteSpace(field?.Code))
                                _excludedItems.Add(field.Code.Trim());
                        }
                    }
                }
                catch (Exception ex)
                {
                    ReportLogHelper.Logger.LogErrorEx(ex, "**** CalculateTransaction - ExcludedItems FAILURE:");
                }

                return _excludedItems;
            }
        }

        /// <summary>
        /// A blank or null lookup code is never excluded. Otherwise the trimmed code is tested
        /// against the case-insensitive set.
        /// </summary>
        private bool IsExcludedItem(ITransactionItem entry)
        {
            if (string.IsNullOrWhiteSpace(entry?.ItemLookupCode))
                return false;

            return ExcludedItems.Contains(entry.ItemLookupCode.Trim());
        }

        /// <summary>
        /// Compares against the configured gift card SKUs case-insensitively but without trimming
        /// either side. A blank code, or no SKUs configured, gives false.
        /// </summary>
        private bool IsGiftCardItem(string productCode)
        {
            if (string.IsNullOrWhiteSpace(productCode))
                return false;

            var gifts = ConfigurationHelper.Instance.GIFTCARDSKUS;
            if (gifts == null || gifts.Count == 0)
                return false;

            return gifts.Any(c => c.Equals(productCode, StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool IsShippingLine(ITransactionItem entry)
        {
            return entry?.Item != null && entry.Item.ExtendedDescription == "lorlaVelShippingProduct";
        }

        /// <summary>
        /// A line cannot be discounted when its item forbids discounts or its price source is
        /// ManualFixedPrice. A null entry counts as discountable here.
        /// </summary>
        private static bool IsNotDiscountable(ITransactionItem entry)
        {
            if (entry == null) return false;
            return (entry.Item != null && entry.Item.ItemNotDiscountable) || entry.PriceSource == PriceSource.ManualFixedPrice;
        }

        /// <summary>
        /// Decides whether the engine's discounts must leave a line alone, and the order of the
        /// tests matters. A return line is protected first, even when it is the order-discount
        /// product. Otherwise the order-discount product is never protected. The last test protects
        /// a ManualFixedPrice cart line, which GetPriceSource yields for excluded, gift card and
        /// non-discountable items, or a ticket line that IsNotDiscountable flags.
        /// </summary>
        private bool IsProtectedLine(CartLine line, ITransactionItem entry)
        {
            if (entry != null && entry.IsReturn)
                return true;

            if (line != null && IsOrderDiscountProduct(line.ProductCode))
                return false;

            if (entry != null && IsOrderDiscountProduct(entry.ItemLookupCode))
                return false;

            return (line != null && line.PriceSource == lorlaVel.Connectors.LoyaltyEngine.PriceSource.ManualFixedPrice) || IsNotDiscountable(entry);
        }

        /// <summary>
        /// Maps the ticket price level to an engine level whose Name and Code are the same text.
        /// Any level other than A, B or C becomes "Base".
        /// </summary>
        private lorlaVel.Connectors.LoyaltyEngine.PriceLevel GetbLoyalPriceLevel(RetailHero.POS.Core.Shared.Enumerations.PriceLevel priceLevel)
        {
            switch (priceLevel)
            {
                case RetailHero.POS.Core.Shared.Enumerations.PriceLevel.LevelA:    //A
                    return new lorlaVel.Connectors.LoyaltyEngine.PriceLevel() { Name = "LevelA", Code = "LevelA" };
                case RetailHero.POS.Core.Shared.Enumerations.PriceLevel.LevelB:    //B
                    return new lorlaVel.Connectors.LoyaltyEngine.PriceLevel() { Name = "LevelB", Code = "LevelB" };
                case RetailHero.POS.Core.Shared.Enumerations.PriceLevel.LevelC:    //C
                    return new lorlaVel.Connectors.LoyaltyEngine.PriceLevel() { Name = "LevelC", Code = "LevelC" };
                default:
                    return new lorlaVel.Connectors.LoyaltyEngine.PriceLevel() { Name = "Base", Code = "Base" };
            }
        }

        /// <summary>
        /// Clears the customer on the engine cart with the given uid. A string that is not a Guid
        /// makes the Guid constructor throw, and that exception is caught and logged like an engine
        /// failure.
        /// </summary>
        public async Task SetEmptyCustomerToCart(string transUid)
        {
            try
            {
                await _services.ClearCartCustomerAsync(new Guid(transUid));
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** CalculateCart in SetEmptyCustomerToCart FAILURE:");
            }
        }

        /// <summary>
        /// Writes the engine's reply back onto the ticket. It returns untouched when the reply, its
        /// cart, its lines or the ticket lines are missing. The steps run in this order: reconcile
        /// the order-discount line; redistribute order discount off protected lines unless it sits
        /// on the allocation line; zero hand discounts; walk the engine lines to match or add
        /// ticket lines, set quantities and queue clamped discounts; flush the queue. An exception
        /// anywhere before the flush drops the queued discounts and shows a warning dialog.
        /// </summary>
        public void SetCalculatedCartDiscounts(ITransaction transaction, CalculatedCart calculatedCart)
        {
            try
            {
                if (calculatedCart == null || calculatedCart.Cart == null)
                {
                    return;
                }

                if (transaction.TransactionItemCollection == null || transaction.TransactionItemCollection.Count == 0 || (calculatedCart.Cart.Lines?.Count ?? 0) == 0)
                {
                    return;
                }

                // Runs before the item lists are copied and before the matching loop. A removed
                // order-discount cart line is then not matched, and a newly added ticket line is
                // found by the product-code search.
                CheckForOrderDiscountLine(transaction, calculatedCart);

                // when the order discount sits on the allocation line it is not redistributed over the other lines
                bool orderDiscountOnAllocationLine = IsOrderDiscountOnAllocationLine(calculatedCart);

                ReportLogHelper.LogLocal("CALC RESPONSE: lines=" + (calculatedCart?.Cart?.Lines?.Count ?? 0) +
                    ", allocationCode='" + _orderDiscountProductCode + "', allocationLineMode=" + orderDiscountOnAllocationLine +
                    ", cartUid=" + (calculatedCart?.Cart?.Uid));

                // Detail logging has its own try, so a failure while logging cannot abort the
                // write-back.
                try
                {
                    var summary = calculatedCart?.LoyaltySummary;
                    ReportLogHelper.LogLocal("  SUMMARY: appliedDiscounts=" + (summary?.AppliedDiscounts?.Count ?? 0) +
                        ", ruleExclusions=" + (summary?.RuleExclusions?.Count ?? 0) +
                        ", appliedCoupons=" + (summary?.AppliedCoupons?.Count ?? 0));
                    foreach (var d in summary?.AppliedDiscounts ?? new List<lorlaVel.Connectors.LoyaltyEngine.CartDiscount>())
                        ReportLogHelper.LogLocal("    APPLIED RULE: code='" + d?.Code + "', name='" + d?.Name + "', uid=" + d?.RuleUid + ", type=" + d?.Type);
                    foreach (var x in summary?.RuleExclusions ?? new List<lorlaVel.Connectors.LoyaltyEngine.Rule>())
                        ReportLogHelper.LogLocal("    EXCLUDED RULE: code='" + x?.Code + "', name='" + x?.Name + "', uid=" + x?.Uid);
                }
                catch (Exception lex) { ReportLogHelper.LogLocal("CALC RESPONSE detail logging failed: " + lex.Message); }

                // Two copies of the ticket lines. tranLinesForNotDiscountable shrinks as lines are
                // removed in the IsCalculatedCurrentByCO branch. transactionItems stays whole for
                // the key and product lookups. Neither copy sees lines added to the ticket during
                // the loop.
                var tranLinesForNotDiscountable = new List<ITransactionItem>(transaction.TransactionItemCollection);
                var transactionItems = new List<ITransactionItem>(transaction.TransactionItemCollection);
                // Redistribution changes the cart lines' OrderDiscount, NetPrice and
                // ExtendedNetPrice in place, so the loop below reads the adjusted values.
                if (!orderDiscountOnAllocationLine)
                    RedistributeOrderDiscount(calculatedCart, transactionItems);

                // Hand-applied discounts are set to a zero amount before any engine discount is
                // queued. Later reads of EffectivePrice in DiscountToReach and in the reconcile
                // check therefore happen after that reset.
                ClearHandAppliedDiscounts(transaction, calculatedCart, transactionItems);

                // pending collects the discounts to write after the loop. matchedKeys stops two
                // engine lines of the same product from claiming the same ticket line.
                var pending = new List<PendingDiscount>();
                var matchedKeys = new HashSet<int>();
                using (IEnumerator<CartLine> enumerator = calculatedCart.Cart.Lines.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        var line = enumerator.Current;
                        // First match is by ExternalId, which holds the ticket Key sent in
                        // CalculateCart.
                        var entry = transactionItems.Find((ITransactionItem t) => t.Key.ToString().Equals(line.ExternalId));
                        // An engine line whose ticket line is a shipping line is passed over
                        // completely. Every other engine line, matched or not, goes on.
                        if (entry == null || entry.Item == null || entry.Item.ExtendedDescription == null || !(entry.Item.ExtendedDescription == "lorlaVelShippingProduct"))
                        {
                            //IF THE CART LINE IS NOT MATCHED BY KEY, MATCH IT BY PRODUCT OR ADD IT
                            ITransactionItem transactionItem = transactionItems.Find((ITransactionItem t) => t.Key.ToString().Equals(line.ExternalId));

                            if (transactionItem != null)
                                matchedKeys.Add(transactionItem.Key);

                            // Handles an engine line with no ticket line under its key. The
                            // order-discount product is taken from the ticket by lookup code. Any
                            // other product claims the first ticket line with the same code that
                            // no earlier engine line has claimed. If there is none, a new ticket
                            // line is added with the engine's quantity, and it takes over the
                            // manual discount of a sibling line of the same product.
                            if (transactionItem == null)
                            {
                                decimal inheritedDiscount = 0;
                                string inheritedReasonCode = null;

                                if (line.ProductCode.Equals(_orderDiscountProductCode, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    transactionItem = transactionItems.Find((ITransactionItem x) => x.ItemLookupCode.Equals(_orderDiscountProductCode, StringComparison.InvariantCultureIgnoreCase));
                                }
                                else
                                {
                                    transactionItem = transactionItems.Find((ITransactionItem x) => x.ItemLookupCode.Equals(line.ProductCode, StringComparison.InvariantCultureIgnoreCase) && !matchedKeys.Contains(x.Key));
                                    if (transactionItem != null)
                                    {
                                        matchedKeys.Add(transactionItem.Key);
                                    }
                                    else
                                    {
                                        // The sibling search runs before the new line is added, so
                                        // it only sees the ticket lines that existed before this
                                        // step.
                                        inheritedDiscount = FindSiblingManualDiscount(transactionItems, line.ProductCode, out inheritedReasonCode);
                                        transactionItem = transaction.TransactionItem_Add(line.ProductCode, (double)line.Quantity);
                                    }
                                }

                                //NO ITEM FOUND IN RMH - SKIP THE LINE
                                if (transactionItem == null)
                                {
                                    // When the ticket cannot add the product, the cashier is shown
                                    // a warning and this engine line is skipped.
                                    frmWarning frmWarning = new frmWarning("Unable to add Product: " + line.ProductName + " LookupCode: " + line.ProductCode + " to the Transaction. Item was not found in RMH...");
                                    frmWarning.ShowDialog();
                                    continue;
                                }

                                // A line found or added here gets a pricing entry if it has none,
                                // so that ApplyLinePricing finds one. An inherited discount and
                                // reason code are stored only on a newly created entry.
                                if (!this.LinePricing.ContainsKey(transactionItem.Key))
                                {
                                    LinePricing newLinePricing = new LinePricing(transactionItem);
                                    if (inheritedDiscount != 0)
                                    {
                                        newLinePricing.InheritedExternalDiscount = inheritedDiscount;
                                        newLinePricing.InheritedReasonCode = inheritedReasonCode;
                                    }
                                    this.LinePricing.Add(transactionItem.Key, newLinePricing);
                                }
                            }

                            // When TransactionDictionary.IsCalculatedCurrentByCO is set, a ticket
                            // line that reaches this point is removed from
                            // tranLinesForNotDiscountable.
                            if (TransactionDictionary.IsCalculatedCurrentByCO)
                            {
                                if (transactionItem == null)
                                {
                                    // THIS SEARCHES THE TRANSACTION LINES FOR A LINE WITH THE SAME ITEM AND QUANTITY
                                    transactionItem = tranLinesForNotDiscountable.Find(t => t.Item.ItemLookupCode.Equals(line.ProductCode));

                                    if (transactionItem != null && transactionItem.Quantity == Convert.ToDouble(line.Quantity))
                                    {
                                        tranLinesForNotDiscountable.Remove(transactionItem);
                                    }
                                    else
                                    {
                                        transactionItem = null;
                                    }
                                }
                                else
                                {
                                    //REMOVE THIS ITEM, WE'LL UPDATE IT LATER
                                    tranLinesForNotDiscountable.Remove(transactionItem);
                                }

                            }

                            if (transactionItem != null)
                            {
                                // The engine's quantity always wins. The ticket quantity is
                                // overwritten when the two differ.
                                if (transactionItem.Quantity != (double)line.Quantity)
                                {
                                    transactionItem.Quantity = (double)line.Quantity;
                                }

                                // Refreshes the pricing entry from the engine line, sets the
                                // ticket line's price source, and returns the per-unit
                                // product-level and order-level discounts.
                                LinePricing linePricing = ApplyLinePricing(line, transaction, transactionItem, orderDiscountOnAllocationLine);

                                decimal lorlaVelProductLevelDiscount = linePricing.lorlaVelProductLevelDiscount ?? 0;
                                decimal lorlaVelOrderLevelDiscount = linePricing.lorlaVelOrderLevelDiscount ?? 0;
                                // This is a per-unit total compared with a per-unit price.
                                // Example: a product discount of 2.00 plus an order discount of
                                // 1.50 gives 3.50; against a unit price of 3.00 it is clamped to
                                // 3.00.
                                decimal totalDiscount = (lorlaVelProductLevelDiscount + lorlaVelOrderLevelDiscount);

                                // AN ORDER-DISCOUNT ALLOCATION LINE MUST NOT TAKE THE TICKET BELOW ZERO - ITS LIMIT IS THE VALUE OF EVERYTHING ELSE
                                bool isAllocationLine = IsOrderDiscountAllocationLine(line);
                                // The allocation line's cap is the ticket total minus this line's
                                // own quantity times effective price, which is the value of
                                // everything else. Other lines are capped at their unit price.
                                // Example: a ticket total of 50.00 with the allocation line at 1 ×
                                // 5.00 caps its discount at 45.00.
                                decimal discountablePrice = isAllocationLine
                                    ? transaction.Transaction_Total - ((decimal)transactionItem.Quantity * transactionItem.EffectivePrice)
                                    : transactionItem.Price;

                                if (totalDiscount > discountablePrice)
                                {
                                    ReportLogHelper.LogLocal($"ApplyDiscounts: discount {totalDiscount} exceeds {(isAllocationLine ? "remaining ticket value" : "price")} " +
                                        $"{discountablePrice} on '{line.ProductCode}' - clamped so the {(isAllocationLine ? "ticket" : "line")} does not go negative.");
                                    totalDiscount = discountablePrice;
                                }

                                // A negative engine discount is logged and treated as no discount.
                                if (totalDiscount < 0)
                                {
                                    ReportLogHelper.LogLocal($"ApplyDiscounts: negative discount {totalDiscount} on '{line.ProductCode}' ignored.");
                                    totalDiscount = 0;
                                }

                                // Protected lines never get a discount queued. They fall through
                                // to have their price source restored from the pricing entry.
                                bool protectedLine = IsProtectedLine(line, transactionItem);
                                bool deferDiscount = false;
                                // Queues a non-zero discount for an unprotected line. The reason
                                // code is resolved with orderDiscountOnly when there is no
                                // product-level discount. If the ticket line holds a manual
                                // discount source, that source is reset to False. The amount is
                                // then recomputed as the discount that brings the effective price
                                // to the engine's NetPrice. Example: effective price 10.00 and
                                // NetPrice 7.50 queue 2.50 rather than the engine's total.
                                if (totalDiscount != 0 && !protectedLine)
                                {
                                    deferDiscount = true;
                                    string pendingReasonCode = ResolveDiscountReasonCode(transaction, calculatedCart.Cart, line, lorlaVelProductLevelDiscount == 0, linePricing);
                                    var pendingAmount = totalDiscount;
                                    if (IsManuallyDiscountedSource(transactionItem.PriceSource))
                                    {
                                        transactionItem.PriceSource = PriceSource.False;
                                        pendingAmount = DiscountToReach(transactionItem, line.NetPrice);
                                    }
                                    // When the rounded NetPrice is zero and there is something to
                                    // discount, a 100 percent discount is queued instead of an
                                    // amount. The rounded NetPrice is kept as the target for the
                                    // check after the flush.
                                    bool toZero = pendingAmount != 0 && Math.Round(line.NetPrice, 2, MidpointRounding.AwayFromZero) == 0;

                                    var pendingPrice = Math.Round(line.NetPrice, 2, MidpointRounding.AwayFromZero);
                                    pending.Add(new PendingDiscount
                                    {
                                        Item = transactionItem,
                                        Method = toZero ? DiscountItemMethod.DiscountPercent : DiscountItemMethod.DiscountAmount,
                                        Amount = toZero ? 100 : pendingAmount,
                                        ReasonCode = pendingReasonCode,
                                        ProductCode = line.ProductCode,
                                        TargetPrice = pendingPrice
                                    });
                                }
                                else if (totalDiscount == 0 && !protectedLine)
                                {
                                    //A LINE CAN STILL HOLD A DISCOUNT THE ENGINE NO LONGER APPLIES -
                                    //BRING ITS EFFECTIVE PRICE TO THE ENGINE'S NET PRICE
                                    decimal effectivePrice = Math.Round(transactionItem.EffectivePrice, 2, MidpointRounding.AwayFromZero);
                                    // The engine applies no discount, yet the line's price can
                                    // still differ from NetPrice. Example: an effective price of
                                    // 9.99 against a NetPrice of 8.00 queues 1.99. When NetPrice
                                    // is above the effective price, DiscountToReach returns 0, so
                                    // a zero amount with no reason code is queued.
                                    decimal targetPrice = Math.Round(line.NetPrice, 2, MidpointRounding.AwayFromZero);
                                    if (effectivePrice != targetPrice)
                                    {
                                        deferDiscount = true;
                                        decimal lineDiscount = DiscountToReach(transactionItem, targetPrice);
                                        // The reason code is looked up only when there is an
                                        // amount to write. ReasonCodeForLine keeps a code already
                                        // on the line when it is not one of this code's own.
                                        string pendingReason = lineDiscount == 0 ? null
                                            : ReasonCodeForLine(transactionItem, linePricing, transaction, calculatedCart.Cart, line, lorlaVelProductLevelDiscount == 0);
                                        if (IsManuallyDiscountedSource(transactionItem.PriceSource))
                                            transactionItem.PriceSource = PriceSource.False;
                                        pending.Add(new PendingDiscount
                                        {
                                            Item = transactionItem,
                                            Method = lineDiscount != 0 && targetPrice == 0 ? DiscountItemMethod.DiscountPercent : DiscountItemMethod.DiscountAmount,
                                            Amount = lineDiscount != 0 && targetPrice == 0 ? 100 : lineDiscount,
                                            ReasonCode = pendingReason,
                                            ProductCode = line.ProductCode,
                                            TargetPrice = targetPrice
                                        });
                                        ReportLogHelper.LogLocal($"RECONCILE QUEUED: product='{line.ProductCode}', effective {effectivePrice} -> NetPrice {targetPrice} " +
                                            $"(discount {lineDiscount}, reason='{pendingReason}', base={transactionItem.EffectivePrice})");
                                    }
                                }

                                // Only lines with nothing queued get their price source from the
                                // pricing entry now. Queued lines keep the source set above, which
                                // is False when it was a manual discount.
                                if (!deferDiscount)
                                    transactionItem.PriceSource = linePricing.PriceSource;

                                continue;
                            }

                            // Reached only when no ticket item was found for the line, which
                            // includes the IsCalculatedCurrentByCO case where the quantities did
                            // not match.
                            ApplyFrequentBuyerDiscount(transaction, line);
                        }
                    }
                }

                // All queued discounts are written only after every engine line has been matched
                // and every quantity set.
                FlushPendingDiscounts(transaction, pending);
            }
            catch (Exception ex)
            {
                frmWarning frmWarning = new frmWarning("ApplybLoyalDiscount Exception: " + ex?.Message);
                frmWarning.ShowDialog();
            }
        }

        // CLEARS HAND-APPLIED DISCOUNTS ON DISCOUNTABLE LINES BEFORE THE ENGINE'S DISCOUNTS ARE WRITTEN
        private void ClearHandAppliedDiscounts(ITransaction transaction, CalculatedCart calculatedCart, List<ITransactionItem> transactionItems)
        {
            // Collects the ticket lines, matched by key, that are not shipping, not protected and
            // carry a manual discount source, each taken once. Their discounts are zeroed in a
            // single call and their sources set to False. Protected lines keep their hand
            // discounts. If the call fails it is logged, and the sources stay as they were.
            var lines = calculatedCart?.Cart?.Lines;
            if (lines == null || lines.Count == 0 || transactionItems == null)
                return;

            var handDiscountedItems = new List<ITransactionItem>();
            foreach (var line in lines)
            {
                var entry = transactionItems.Find((ITransactionItem t) => t.Key.ToString().Equals(line.ExternalId));
                if (entry == null || IsShippingLine(entry) || IsProtectedLine(line, entry))
                    continue;
                if (!IsManuallyDiscountedSource(entry.PriceSource))
                    continue;
                if (!handDiscountedItems.Contains(entry))
                    handDiscountedItems.Add(entry);
            }

            if (handDiscountedItems.Count == 0)
                return;

            // The ticket total before the clear is kept only for the log line.
            decimal before = transaction.Transaction_Total;
            try
            {
                transaction.TransactionItems_SetDiscount(handDiscountedItems, DiscountItemMethod.DiscountAmount, 0, null);
                foreach (var entry in handDiscountedItems)
                    entry.PriceSource = PriceSource.False;

                ReportLogHelper.LogLocal($"GROUP CLEAR: {handDiscountedItems.Count} hand-discounted line(s), ticket {before} -> {transaction.Transaction_Total}");
            }
            catch (Exception ex)
            {
                ReportLogHelper.LogLocal($"GROUP CLEAR failed on {handDiscountedItems.Count} line(s): {ex.Message}");
            }
        }

        // THE DISCOUNT THAT TAKES A LINE'S EFFECTIVE PRICE TO THE WANTED PRICE (0 IF THE LINE IS ALREADY THERE)
        private static decimal DiscountToReach(ITransactionItem entry, decimal wantedPrice)
        {
            // Both prices are rounded to cents, and the result is held within zero and the rounded
            // effective price. Example: an effective price of 12.345 rounds away from zero to
            // 12.35. A wanted price of 10.00 gives 2.35, a wanted price of 13.00 gives 0, and a
            // wanted price of -1.00 is capped at 12.35.
            decimal eff = Math.Round(entry.EffectivePrice, 2, MidpointRounding.AwayFromZero);
            decimal discount = Math.Round(eff - wantedPrice, 2, MidpointRounding.AwayFromZero);
            if (discount < 0) discount = 0;
            if (discount > eff) discount = eff;
            return discount;
        }

        // WRITES THE QUEUED DISCOUNTS - ONE CALL PER DISTINCT METHOD, AMOUNT AND REASON CODE,
        // THEN LOGS THE LINES THAT DID NOT REACH THEIR TARGET PRICE
        private void FlushPendingDiscounts(ITransaction transaction, List<PendingDiscount> pending)
        {
            // An empty or null queue writes nothing and logs nothing.
            if (pending == null || pending.Count == 0)
                return;

            // ONE GROUP = ONE CALL
            foreach (var group in pending.GroupBy(x => new { x.Method, x.Amount, x.ReasonCode }))
            {
                // Lines with the same method, amount and reason code text share one SetDiscount
                // call, and the reason code text is resolved to the ticket's object once per
                // group. Example: three lines queued as DiscountAmount 1.50 with "BIDS" go in one
                // call, and a fourth at 2.00 goes in a second call.
                var members = group.Select(x => x.Item).ToList();
                var reasonCode = ResolveReasonCode(transaction, group.Key.ReasonCode);
                decimal before = transaction.Transaction_Total;
                try
                {
                    // A failing group is logged, and the remaining groups are still written.
                    transaction.TransactionItems_SetDiscount(members, group.Key.Method, group.Key.Amount, reasonCode);

                    ReportLogHelper.LogLocal($"WROTE GROUP: {members.Count} line(s) key(s) {string.Join("/", members.Select(i => i.Key))}, " +
                        $"method={group.Key.Method}, amount={group.Key.Amount}, reason='{group.Key.ReasonCode}', ticket {before} -> {transaction.Transaction_Total}");
                }
                catch (Exception ex)
                {
                    ReportLogHelper.LogLocal($"WROTE GROUP FAILED: {members.Count} line(s), method={group.Key.Method}, " +
                        $"amount={group.Key.Amount}, reason='{group.Key.ReasonCode}': {ex.Message}");
                }
            }

            // LINES WHOSE EFFECTIVE PRICE DOES NOT MATCH THE TARGET PRICE ARE LOGGED FOR REVIEW
            foreach (var line in pending)
            {
                // Runs after all groups are written. It compares each line's rounded effective
                // price with its target, only logs mismatches, and never retries.
                decimal got = Math.Round(line.Item.EffectivePrice, 2, MidpointRounding.AwayFromZero);
                if (got != line.TargetPrice)
                {
                    ReportLogHelper.LogLocal($"LINE MISSED ITS PRICE: product='{line.ProductCode}' key={line.Item.Key}, " +
                        $"wanted {line.TargetPrice}, is {got} (method={line.Method}, amount={line.Amount}, " +
                        $"reason='{line.ReasonCode}', source={line.Item.PriceSource})");
                }
            }

            ReportLogHelper.LogLocal($"APPLIED ALL: {pending.Count} line(s), ticket total {transaction.Transaction_Total}");
        }

        /// <summary>
        /// Looks up a RawDiscount reason code by its trimmed text. It returns null for a blank code
        /// and when the lookup throws; otherwise it returns whatever the lookup returns.
        /// </summary>
        private static IReasonCode ResolveReasonCode(ITransaction transaction, string reasonCode)
        {
            if (string.IsNullOrWhiteSpace(reasonCode))
                return null;

            try
            {
                return transaction.ReasonCode_GetByCode(reasonCode.Trim(), ReasonCodeType.RawDiscount);
            }
            catch (Exception ex)
            {
                ReportLogHelper.LogLocal("ResolveReasonCode('" + reasonCode + "') failed: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Lines priced as ManualDiscountPerUnit go to the per-unit variant. Otherwise the order
        /// discount is zero when it sits on the allocation line, and line.OrderDiscount in every
        /// other case. The product discount is line.Discount when there are no detail rows and
        /// Discount is positive. If there are detail rows, it is the sum of the details not flagged
        /// ExternallyApplied, a flag CalculateCart sets for discounts sent from the ticket. This
        /// method expects a pricing entry for the key.
        /// </summary>
        private LinePricing ApplyLinePricing(CartLine line, ITransaction transaction, ITransactionItem entry, bool orderDiscountOnAllocationLine)
        {
            LinePricing linePricing = LinePricing.TryGetValue(entry.Key);

            //MANUAL PER UNIT DISCOUNT
            if (linePricing.PriceSource == PriceSource.ManualDiscountPerUnit)
                return ApplyDiscountFromCurrentPriceLinePricing(linePricing, line, transaction, entry, orderDiscountOnAllocationLine);

            entry.PriceSource = linePricing.PriceSource;
            linePricing.lorlaVelOrderLevelDiscount = orderDiscountOnAllocationLine ? 0 : line.OrderDiscount;
            if ((line.DiscountDetails?.Count ?? 0) == 0 && line.Discount > 0)
                linePricing.lorlaVelProductLevelDiscount = line.Discount;
            else
                linePricing.lorlaVelProductLevelDiscount = line.DiscountDetails?.Where(x => !x.ExternallyApplied).Sum(s => s.Amount) ?? 0;

            // The calculated price subtracts the engine's whole Discount, not the filtered
            // product-level sum, and the order discount, then rounds to cents. Example: 20.00 -
            // 3.00 - 1.25 = 15.75.
            linePricing.CalculatedPrice = Math.Round(line.Price - line.Discount - (decimal)linePricing.lorlaVelOrderLevelDiscount, 2, MidpointRounding.AwayFromZero);
            return linePricing;
        }

        //LinePricing - CUSTOM LINEPRICING TO APPLY DISCOUNT USING OUR ITEM.PRICE/TOTALPRICE
        private LinePricing ApplyDiscountFromCurrentPriceLinePricing(LinePricing linePricing, CartLine line, ITransaction transaction, ITransactionItem entry, bool orderDiscountOnAllocationLine)
        {
            // Per-unit manual discount lines take the engine's whole Discount as the product-level
            // discount. If the computed price differs from the line's rounded effective price, the
            // line's discount is zeroed at once rather than queued, and ExternalDiscount is
            // subtracted from the product discount. The second test reads EffectivePrice again
            // after that reset. When the prices match, the product discount becomes zero, so the
            // caller queues nothing more for it.
            entry.PriceSource = linePricing.PriceSource;
            linePricing.lorlaVelOrderLevelDiscount = orderDiscountOnAllocationLine ? 0 : line.OrderDiscount;
            linePricing.lorlaVelProductLevelDiscount = line.Discount;
            linePricing.CalculatedPrice = Math.Round(line.Price - line.Discount - (decimal)linePricing.lorlaVelOrderLevelDiscount, 2, MidpointRounding.AwayFromZero);

            if (linePricing.PriceSource == PriceSource.ManualDiscountPerUnit && linePricing.CalculatedPrice != Math.Round(entry.EffectivePrice, 2, MidpointRounding.AwayFromZero))
            {
                //Clear lorlaVel Coupon or Discount if not eligible
                transaction.TransactionItem_SetDiscount(entry, DiscountItemMethod.DiscountAmount, 0, (IReasonCode)null);
                linePricing.lorlaVelProductLevelDiscount = linePricing.lorlaVelProductLevelDiscount - (decimal)linePricing.ExternalDiscount;
            }

            if (linePricing.PriceSource == PriceSource.ManualDiscountPerUnit && linePricing.CalculatedPrice == Math.Round(entry.EffectivePrice, 2, MidpointRounding.AwayFromZero))
            {
                //THE LINE ALREADY HOLDS THE CALCULATED PRICE - NO PRODUCT LEVEL DISCOUNT LEFT TO APPLY
                if (linePricing.lorlaVelProductLevelDiscount != 0)
                    linePricing.lorlaVelProductLevelDiscount = 0;
            }

            return linePricing;
        }

        /// <summary>
        /// A blank code on either side never matches. Otherwise both sides are trimmed and compared
        /// case-insensitively.
        /// </summary>
        private bool IsOrderDiscountProduct(string productCode)
        {
            if (string.IsNullOrWhiteSpace(_orderDiscountProductCode) || string.IsNullOrWhiteSpace(productCode))
                return false;

            return productCode.Trim().Equals(_orderDiscountProductCode.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Only these four manual discount sources count as hand discounts. ManualSale and
        /// ManualFixedPrice are not among them.
        /// </summary>
        private static bool IsManuallyDiscountedSource(PriceSource priceSource)
        {
            return priceSource == PriceSource.ManualDiscountAmount
                || priceSource == PriceSource.ManualPercent
                || priceSource == PriceSource.ManualDiscountPerUnit
                || priceSource == PriceSource.ManualDiscountTotal;
        }

        /// <summary>
        /// Order of precedence: a code on the ticket line that is not in _ourReasonCodes; then the
        /// cashier's code from the pricing entry; then the inherited code; then
        /// ResolveDiscountReasonCode. Example: a line holding "BIDS" skips the first step, because
        /// that code is one of this class's own.
        /// </summary>
        private string ReasonCodeForLine(ITransactionItem transactionItem, LinePricing linePricing, ITransaction transaction, Cart cart, CartLine line, bool orderDiscountOnly)
        {
            //A REASON CODE ON THE LINE THAT IS NOT ONE OF OUR OWN CODES STAYS AUTHORITATIVE
            string transactionItemCode = transactionItem.DiscountReasonCode?.Code;
            if (!string.IsNullOrWhiteSpace(transactionItemCode) && !IsOurReasonCode(transactionItemCode))
                return transactionItemCode;

            if (!string.IsNullOrWhiteSpace(linePricing?.CashierReasonCode))
                return linePricing.CashierReasonCode;

            if (!string.IsNullOrWhiteSpace(linePricing?.InheritedReasonCode))
                return linePricing.InheritedReasonCode;

            return ResolveDiscountReasonCode(transaction, cart, line, orderDiscountOnly, linePricing);
        }

        /// <summary>
        /// Reason codes this class writes itself, as fallbacks in ResolveDiscountReasonCode and
        /// ApplyFrequentBuyerDiscount. A line holding one of them is not treated as carrying an
        /// authoritative code. Comparison is case-insensitive.
        /// </summary>
        private readonly HashSet<string> _ourReasonCodes = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
        {
            "BIDS",
            "BFBD",
            "BISP",
            "BODS"
        };

        private bool IsOurReasonCode(string reasonCode)
        {
            return !string.IsNullOrWhiteSpace(reasonCode) && _ourReasonCodes.Contains(reasonCode);
        }

        /// <summary>
        /// True for a cart line whose product code equals the order-discount product, compared
        /// case-insensitively. Unlike IsOrderDiscountProduct, neither side is trimmed.
        /// </summary>
        private bool IsOrderDiscountAllocationLine(CartLine line)
        {
            if (string.IsNullOrWhiteSpace(_orderDiscountProductCode)) return false;

            return !string.IsNullOrWhiteSpace(line?.ProductCode) && line.ProductCode.Equals(_orderDiscountProductCode, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The order discount counts as sitting on the allocation line when any engine line of that
        /// product has a non-zero Discount. In that case ApplyLinePricing zeroes the per-line order
        /// discount and RedistributeOrderDiscount is skipped.
        /// </summary>
        private bool IsOrderDiscountOnAllocationLine(CalculatedCart calculatedCart)
        {
            if (string.IsNullOrWhiteSpace(_orderDiscountProductCode)) return false;

            var lines = calculatedCart?.Cart?.Lines;
            if (lines == null) return false;

            return lines.Any(l => !string.IsNullOrWhiteSpace(l?.ProductCode)
                && l.ProductCode.Equals(_orderDiscountProductCode, StringComparison.InvariantCultureIgnoreCase)
                && l.Discount != 0);
        }

        // PERCENT-WEIGHTED ORDER-DISCOUNT RE-DISTRIBUTION
        private void RedistributeOrderDiscount(CalculatedCart calculatedCart, List<ITransactionItem> transactionItems)
        {
            // First pass, over matched non-shipping lines. Protected lines add their order
            // discount times quantity to the pool. Unprotected lines add their pre-order-discount
            // value times quantity to the weight and their ExtendedNetPrice to the base. Nothing
            // changes when protected lines carry no order discount. The pool is then capped at the
            // base.
            var lines = calculatedCart?.Cart?.Lines;
            if (lines == null || lines.Count == 0) return;

            decimal totalWeight = 0, totalBase = 0;
            decimal protectedOrderDiscount = 0;

            foreach (var line in lines)
            {
                var entry = FindEntryForLine(line, transactionItems);
                if (entry == null || IsShippingLine(entry)) continue;

                if (IsProtectedLine(line, entry))
                {
                    // Example: a protected line with an order discount of 1.20 per unit and
                    // quantity 5 adds 6.00 to the pool.
                    protectedOrderDiscount += line.OrderDiscount * line.Quantity;
                    continue; // PROTECTED LINES HAND THEIR ORDER DISCOUNT TO THE OTHER LINES
                }

                totalWeight += LineValueBeforeOrderDiscount(line) * line.Quantity;
                totalBase += line.ExtendedNetPrice;
            }

            if (protectedOrderDiscount == 0) return;

            // A PROTECTED (NOT DISCOUNTABLE) LINE MUST NEVER CARRY THE ORDER DISCOUNT.
            // THE ORDER DISCOUNT IS ONLY ALLOCATED ONTO THE REMAINING (DISCOUNTABLE) LINES.
            protectedOrderDiscount = Math.Min(totalBase, protectedOrderDiscount);

            // Second pass. Protected lines lose their order discount and go back to their
            // pre-order-discount price. Unprotected lines take a share of the pool in proportion
            // to their weight. Example: a pool of 6.00, line A at 30.00 × 1 and line B at 5.00 × 2
            // give a weight of 40. A gets 4.50, and B gets 1.50 in total, which is 0.75 per unit.
            foreach (var line in lines)
            {
                var entry = FindEntryForLine(line, transactionItems);
                if (entry == null || IsShippingLine(entry)) continue;

                if (IsProtectedLine(line, entry))
                {
                    line.OrderDiscount = 0;
                    line.NetPrice = LineValueBeforeOrderDiscount(line);
                    line.ExtendedNetPrice = line.NetPrice * line.Quantity;
                    continue;
                }

                // Lines with zero quantity are skipped, and a zero total weight skips every line.
                // Both checks avoid a division by zero.
                if (line.Quantity == 0 || totalWeight == 0) continue;

                decimal extOrderDiscount = protectedOrderDiscount * LineValueBeforeOrderDiscount(line) * line.Quantity / totalWeight;

                decimal lineValueBeforeOrderDiscount = LineValueBeforeOrderDiscount(line);
                // The per-unit cap is the line's value minus its existing order discount, floored
                // at zero, so the added share does not push NetPrice below zero. Any share cut off
                // by the cap is not passed on to other lines.
                decimal maxOrderDiscount = lineValueBeforeOrderDiscount - line.OrderDiscount;
                if (maxOrderDiscount < 0) maxOrderDiscount = 0;

                decimal orderDiscountPerUnit = extOrderDiscount / line.Quantity;
                if (orderDiscountPerUnit > maxOrderDiscount)
                    orderDiscountPerUnit = maxOrderDiscount;

                line.OrderDiscount += orderDiscountPerUnit;
                line.NetPrice = LineValueBeforeOrderDiscount(line) - line.OrderDiscount;
                line.ExtendedNetPrice = line.NetPrice * line.Quantity;
            }
        }

        /// <summary>
        /// Per-unit value before order discount: the sale price when it is non-zero, else the
        /// price, minus the product-level Discount. Example: Price 10.00, SalePrice 8.00 and
        /// Discount 1.00 give 7.00.
        /// </summary>
        private static decimal LineValueBeforeOrderDiscount(CartLine line)
        {
            decimal baseValue = line.SalePrice != decimal.Zero ? line.SalePrice : line.Price;
            return baseValue - line.Discount;
        }

        // THE MANUAL DISCOUNT AND REASON CODE OF ANOTHER LINE OF THE SAME PRODUCT,
        // INHERITED BY A LINE THAT HAS TO BE ADDED TO THE TICKET
        private decimal FindSiblingManualDiscount(List<ITransactionItem> transactionItems, string productCode, out string reasonCode)
        {
            // The first ticket line with the same lookup code, compared case-insensitively, whose
            // pricing entry has a non-zero reportable external discount supplies both values. With
            // no such line, the result is 0 and the reason code is null.
            reasonCode = null;

            foreach (var t in transactionItems)
            {
                if (t == null || !t.ItemLookupCode.Equals(productCode, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                var lp = LinePricing.TryGetValue(t.Key);
                if (lp == null) continue;

                decimal d = lp.ReportableExternalDiscount;
                if (d == 0) continue;

                reasonCode = lp.ReasonCode?.Code ?? lp.InheritedReasonCode;
                return d;
            }

            return 0;
        }

        /// <summary>
        /// Finds the ticket line by key text. A missing or empty ExternalId gives null.
        /// </summary>
        private static ITransactionItem FindEntryForLine(CartLine line, List<ITransactionItem> transactionItems)
        {
            if (string.IsNullOrEmpty(line?.ExternalId)) return null;
            return transactionItems.Find(t => t.Key.ToString().Equals(line.ExternalId));
        }

        /// <summary>
        /// Each candidate code must resolve on the ticket as a RawDiscount reason code; a blank or
        /// unknown code falls through to the next candidate. Callers pass orderDiscountOnly as true
        /// when the line has no product-level discount, which selects the "BODS" fallback instead
        /// of "BIDS".
        /// </summary>
        private string ResolveDiscountReasonCode(ITransaction transaction, Cart cart, CartLine line, bool orderDiscountOnly, LinePricing linePricing = null)
        {
            // the engine's reply code for the line is used unless it only echoes a code the line
            // already carries; then the cart's code, the sale price code and finally our own code
            if (!IsOurOwnCodeComingBack(linePricing, line?.DiscountReasonCode)
                && ReasonCodeExists(transaction, line?.DiscountReasonCode))
                return line.DiscountReasonCode;

            if (ReasonCodeExists(transaction, cart?.DiscountReasonCode))
                return cart.DiscountReasonCode;

            if (ReasonCodeExists(transaction, line?.SalePriceReasonCode))
                return line.SalePriceReasonCode;

            return orderDiscountOnly ? "BODS" : "BIDS";
        }

        // TRUE WHEN THE ENGINE'S REPLY CODE IS ONLY AN ECHO OF A CODE THIS LINE ALREADY CARRIES
        private static bool IsOurOwnCodeComingBack(LinePricing linePricing, string replyCode)
        {
            // Without a pricing entry or a reply code there is nothing to echo. Otherwise the
            // reply code is compared with the entry's own, cashier and inherited codes.
            if (linePricing == null || string.IsNullOrWhiteSpace(replyCode)) return false;

            return SameCode(replyCode, linePricing.ReasonCode?.Code)
                   || SameCode(replyCode, linePricing.CashierReasonCode)
                   || SameCode(replyCode, linePricing.InheritedReasonCode);
        }

        private static bool SameCode(string a, string b)
        {
            // Blank values never match. Otherwise both sides are trimmed and compared
            // case-insensitively.
            return !string.IsNullOrWhiteSpace(a) && !string.IsNullOrWhiteSpace(b) && a.Trim().Equals(b.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool ReasonCodeExists(ITransaction transaction, string reasonCode)
        {
            // A blank code does not exist, and a lookup that throws is also treated as not
            // existing.
            if (string.IsNullOrWhiteSpace(reasonCode)) return false;
            try
            {
                return transaction.ReasonCode_GetByCode(reasonCode.Trim(), ReasonCodeType.RawDiscount) != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps at most one order-discount product line on the ticket, in step with the engine.
        /// Extra lines are removed from the end of the list together with their pricing entries. If
        /// the engine has no such line, or gives it a zero Discount, the remaining ticket line is
        /// removed and the cart line is dropped so the loop cannot match it. If the engine gives a
        /// positive discount and the ticket has no line, one is added with quantity 1. A negative
        /// discount with no ticket line adds nothing.
        /// </summary>
        private void CheckForOrderDiscountLine(ITransaction transaction, CalculatedCart calculatedCart)
        {
            if (string.IsNullOrWhiteSpace(_orderDiscountProductCode)) return;

            var orderDiscountLines = transaction.TransactionItemCollection.Where(x => IsOrderDiscountProduct(x.ItemLookupCode)).ToList();

            var orderDiscountCartLine = calculatedCart.Cart.Lines.FirstOrDefault(x => IsOrderDiscountProduct(x.ProductCode));

            // Example: three order-discount lines on the ticket lose the last two, and the first
            // one is kept.
            while (orderDiscountLines.Count > 1)
            {
                var duplicateLine = orderDiscountLines[orderDiscountLines.Count - 1];
                orderDiscountLines.RemoveAt(orderDiscountLines.Count - 1);
                LinePricing.Remove(duplicateLine.Key);
                transaction.TransactionItem_Remove(duplicateLine);
            }

            var existingLine = orderDiscountLines.FirstOrDefault();

            if (existingLine != null && (orderDiscountCartLine == null || orderDiscountCartLine.Discount == decimal.Zero))
            {
                LinePricing.Remove(existingLine.Key);
                transaction.TransactionItem_Remove(existingLine);
                if (orderDiscountCartLine != null) calculatedCart.Cart.Lines.Remove(orderDiscountCartLine);
            }
            else if (existingLine == null && orderDiscountCartLine != null && orderDiscountCartLine.Discount > decimal.Zero)
            {
                transaction.TransactionItem_Add(_orderDiscountProductCode, 1.0);
            }
        }

        /// <summary>
        /// Uses the first ticket line with the same lookup code, compared case-sensitively. It
        /// counts as a sub-product when the engine line's ParentExternalId equals that ticket
        /// line's ID. A new ticket line is then built from the item with the engine's quantity as a
        /// normal item, untaxed when DoNotTax is set. It gets a 100 percent discount when Discount
        /// equals Price. It gets Discount plus OrderDiscount with "BIDS" when Discount is below
        /// Price. It gets the order discount alone with "BODS" when Discount is above Price and
        /// OrderDiscount is between zero and Price.
        /// </summary>
        private void ApplyFrequentBuyerDiscount(ITransaction transaction, CartLine line)
        {
            if (transaction.TransactionItemCollection == null || transaction.TransactionItemCollection.Count == 0) return;

            ITransactionItem frequentBuyerItem = transaction.TransactionItemCollection.ToList().Find((ITransactionItem t) => t.ItemLookupCode.Equals(line.ProductCode));

            bool itemIsSubProduct = false;
            if (frequentBuyerItem != null && line.ParentExternalId != null)
            {
                if (line.ParentExternalId == frequentBuyerItem.ID.ToString())
                {
                    itemIsSubProduct = true;
                }
            }

            if (frequentBuyerItem != null && line.Discount == line.Price || itemIsSubProduct)
            {
                IItem item = transaction.Item_GetByID(frequentBuyerItem.ID);
                item.Quantity = Convert.ToInt32(line.Quantity);
                item.ItemType = ItemType.ItemTypeNormal;
                // "BODS" is used when the transaction's own discount reason is "BODS", compared
                // case-sensitively; otherwise "BFBD".
                string discountReasonCode = transaction.Transaction_DiscountReasonCode != null && transaction.Transaction_DiscountReasonCode.Code.Equals("BODS") ? "BODS" : "BFBD";
                if (line.DoNotTax)
                {
                    IItemTax itemTax = transaction.ItemTax_Create();
                    item.ItemTax = itemTax;
                }
                ITransactionItem transactionItem = transaction.TransactionItem_Add(item, Convert.ToInt32(line.Quantity), false, true);
                if (line.Discount == line.Price)
                {
                    transaction.TransactionItem_SetDiscount(transactionItem, DiscountItemMethod.DiscountPercent, 100, discountReasonCode);
                }
                else if (line.Discount < line.Price)
                {
                    transaction.TransactionItem_SetDiscount(transactionItem, DiscountItemMethod.DiscountAmount, line.Discount + line.OrderDiscount, "BIDS");
                }
                else if (line.OrderDiscount > 0 && line.OrderDiscount < line.Price)
                {
                    transaction.TransactionItem_SetDiscount(transactionItem, DiscountItemMethod.DiscountAmount, line.OrderDiscount, "BODS");
                }

                // A fresh copy of the ticket lines, including the line just added. The first line
                // with the same code and a quantity above 1 is decremented.
                List<ITransactionItem> transactionItems = new List<ITransactionItem>(transaction.TransactionItemCollection);
                ITransactionItem itemToRemove = transactionItems.Find((ITransactionItem t) => t.ItemLookupCode.Equals(frequentBuyerItem.ItemLookupCode) && t.Quantity > 1.0);
                if (itemToRemove != null)
                {
                    transaction.TransactionItem_DecrementQuantity(itemToRemove);
                }
            }
        }

        /// <summary>
        /// One queued discount for FlushPendingDiscounts: the ticket line, how and how much to
        /// discount, the reason code text, and the rounded target price used in the check after
        /// writing.
        /// </summary>
        private sealed class PendingDiscount
        {
            public ITransactionItem Item { get; set; }
            public DiscountItemMethod Method { get; set; }
            /// <summary>
            /// A currency amount for DiscountAmount, or 100 for a DiscountPercent line taken to
            /// zero. It is part of the grouping key, so lines with different amounts are written in
            /// separate calls.
            /// </summary>
            public decimal Amount { get; set; }
            public string ReasonCode { get; set; }
            public string ProductCode { get; set; }
            public decimal TargetPrice { get; set; }
        }
    }
}
