using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using lorlaVel.Connectors.LoyaltyEngine;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RMHExtension.GiftCard;
using RMHExtension.Helpers;

namespace RMHExtension.StatusPanel
{
    /// <summary>
    /// Resolves and formats the cells of the lorlaVel status panel.
    ///
    /// <para>
    /// A cell addresses a value by a <c>.</c>-separated property path:
    ///
    ///   - <tt>Client.*</tt>    -> <see cref="StatusPanelState.Transaction"/> ( <c>ITransaction</c> )
    ///   - <tt>Customer.*</tt>  -> <see cref="StatusPanelState.Customer"/>
    ///   - <tt>Cart.*</tt>      -> <see cref="StatusPanelState.CalculatedCart"/>
    ///   - <tt>System.ServiceStatus</tt>  -> the lorlaVel enabled/connection flags
    ///
    /// A path whose lead object is unknown resolves to null. The helper methods
    /// (<see cref="FormatValue"/> / <see cref="ApplyDefault"/> / <see cref="ResolveStyleKey"/>) apply format
    /// strings, defaults and cell styles.
    /// </para>
    /// </summary>
    public static class StatusFieldResolver
    {
        private static string _storeName;
        private static bool _storeNameResolved;

        // -----------------------------------------------------------------------------------------
        // Resolve

        /// <summary>
        /// Resolves a <c>.</c>-separated property path against the object its lead name addresses. A path that
        /// cannot be resolved (unknown lead object, missing property, unreadable getter, or null along the way)
        /// returns null, so one bad field degrades to a blank cell instead of taking the panel down.
        /// </summary>
        public static object Resolve(string propertyPath)
        {
            if (string.IsNullOrWhiteSpace(propertyPath))
            {
                return null;
            }

            try
            {
                string[] parts = propertyPath.Split('.');

                // A path needs at least a lead name and a first member, so "Client" on its own, or
                // "Client.", resolves to null.
                if (parts.Length < 2 || string.IsNullOrEmpty(parts[1]))
                {
                    return null;
                }

                // Lead names are case-sensitive here, while the member names under Client and
                // System are compared case-insensitively.
                switch (parts[0])
                {
                    case "Client":
                        // Client and System read only the first member, so
                        // "Client.StoreName.Length" is answered the same as "Client.StoreName".
                        return ResolveClient(parts[1]);

                    case "System":
                        return ResolveSystem(parts[1]);

                    case "Customer":
                        return ResolveCustomer(parts);

                    case "Cart":
                        return ResolveCart(parts);
                }

                return null;
            }
            catch (Exception ex)
            {
                // The path goes into the log message so one bad field in the layout can be found
                // without the panel failing.
                ReportLogHelper.Logger.LogErrorEx(ex, "**** StatusFieldResolver - Resolve('" + propertyPath + "') FAILURE ****");

                return null;
            }
        }

        /// <summary>
        /// Client fields the panel addresses by name, answered from the cashier's live transaction, plus the
        /// store name from the local Configuration table. An unknown name returns null.
        /// </summary>
        private static object ResolveClient(string name)
        {
            ITransaction transaction = StatusPanelState.Transaction;

            // Member names are lower-cased before the switch, so "RegisterNumber" and
            // "registernumber" resolve alike.
            switch (name.ToLowerInvariant())
            {
                case "storename":
                    return GetStoreName();

                case "registernumber":
                    // The cast to int? lets both branches share one nullable type, so a missing
                    // transaction boxes to null and not to 0.
                    return transaction == null ? (int?) null : transaction.RegisterID;

                case "cashiername":
                    return transaction == null ? null : transaction.Cashier?.Name;

                case "totalquantity":
                    // Unlike the other members, this answers 0 and not null when there is no
                    // transaction.
                    return GetTotalQuantity(transaction);

                case "transactionnumber":
                    return transaction == null ? (int?) null : transaction.Transaction_Number;

                // A derived value - "Gift Card" / "Loyalty" naming the gift card and loyalty tenders
                // applied to the transaction.
                case "tenders":
                    return GetAppliedTenders(transaction);

                case "customtext1":
                    return transaction == null ? null : transaction.Customer?.CustomText1;
                case "customtext2":
                    return transaction == null ? null : transaction.Customer?.CustomText2;
                case "customtext3":
                    return transaction == null ? null : transaction.Customer?.CustomText3;
                case "customtext4":
                    return transaction == null ? null : transaction.Customer?.CustomText4;
                case "customtext5":
                    return transaction == null ? null : transaction.Customer?.CustomText5;

                case "customnumber1":
                    // With a transaction present but no customer, the ?. chain still yields null,
                    // so the cell goes blank and does not show 0.
                    return transaction == null ? (double?) null : transaction.Customer?.CustomNumber1;
                case "customnumber2":
                    return transaction == null ? (double?) null : transaction.Customer?.CustomNumber2;
                case "customnumber3":
                    return transaction == null ? (double?) null : transaction.Customer?.CustomNumber3;
                case "customnumber4":
                    return transaction == null ? (double?) null : transaction.Customer?.CustomNumber4;
                case "customnumber5":
                    return transaction == null ? (double?) null : transaction.Customer?.CustomNumber5;

                case "customdate1":
                    return transaction == null ? (DateTime?) null : transaction.Customer?.CustomDate1;
                case "customdate2":
                    return transaction == null ? (DateTime?) null : transaction.Customer?.CustomDate2;
                case "customdate3":
                    return transaction == null ? (DateTime?) null : transaction.Customer?.CustomDate3;
                case "customdate4":
                    return transaction == null ? (DateTime?) null : transaction.Customer?.CustomDate4;
                case "customdate5":
                    return transaction == null ? (DateTime?) null : transaction.Customer?.CustomDate5;

                default:
                    return null;
            }
        }

        private static object ResolveSystem(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "servicestatus":
                    return GetServiceStatus();

                default:
                    return null;
            }
        }

        // Cart.* paths walk down the calculated cart's Cart.
        private static object ResolveCart(string[] parts)
        {
            CalculatedCart calculatedCart = StatusPanelState.CalculatedCart;

            // With no calculated cart, or no Cart inside it, every Cart.* path resolves to null.
            if (calculatedCart?.Cart == null)
            {
                return null;
            }

            return GetSubProperty(calculatedCart.Cart, parts);
        }

        // -----------------------------------------------------------------------------------------
        // Customer fields

        // Most Customer.* fields walk straight down the entity, but the memberships are collections and
        // cannot be addressed with a single property name, and the name is built from several fields, so
        // those resolve to a joined string.
        private static object ResolveCustomer(string[] parts)
        {
            object customer = StatusPanelState.Customer;

            if (customer == null)
            {
                return null;
            }

            // These special names match case-sensitively; any other spelling falls through to the
            // generic reflection walk.
            switch (parts[1])
            {
                case "Name":
                    return GetCustomerName(customer);

                case "ActiveClubMemberships":
                    // Club memberships are the only ones shown with status and expiry.
                    return JoinMembershipNames(customer, "ClubMemberships", "Club", true);

                case "ActiveLoyaltyMemberships":
                    // The fallback runs only when the first collection property does not exist
                    // (null); an existing but empty collection answers "" and stops there.
                    return JoinMembershipNames(customer, "LoyaltyProgramMemberships", "Program", false)
                           // Fall back on the alternative collection name.
                           ?? JoinMembershipNames(customer, "ProgramMemberships", "Program", false);

                case "ActiveGroupMemberships":
                    return JoinMembershipNames(customer, "SubscriberGroupMemberships", "Group", false)
                           // Fall back on the alternative collection name.
                           ?? JoinMembershipNames(customer, "GroupMemberships", "Group", false);

                default:
                    return GetSubProperty(customer, parts);
            }
        }

        /// <summary>
        /// Walks a property path down <paramref name="entity"/> by plain reflection. Every hop is traced, and
        /// the trace names any property that was asked for but is not there.
        /// </summary>
        private static object GetSubProperty(object entity, string[] parts)
        {
            object value = entity;
            string path = parts[0]; // the entity name ( Customer / Cart ), for the trace only

            for (int index = 1; index < parts.Length; index++)
            {
                path += "." + parts[index];

                // Reaching null partway down the path ends the walk; a null at the final hop is
                // passed on to Flatten, which returns it unchanged.
                if (value == null)
                {
                    Trace(path + ": stopped - previous hop was null");

                    return null;
                }

                // An empty segment, as in "Customer..Code", ends the walk with null.
                if (string.IsNullOrEmpty(parts[index]))
                {
                    return null;
                }

                Type type = value.GetType();

                // Property lookup ignores case, so layout paths need not match the entity's casing
                // exactly.
                PropertyInfo property = type.GetProperty(parts[index],
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);

                if (property == null || !property.CanRead)
                {
                    // Listing the type's public properties in the trace shows what the path could
                    // have used instead.
                    Trace(path + ": '" + parts[index] + "' not found (or unreadable) on " + type.FullName
                          + ". Available: " + string.Join(", ", type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Select(p => p.Name)));

                    return null;
                }

                value = SafeGetValue(property, value);

                Trace(path + ": " + Describe(value));
            }

            return Flatten(value);
        }

        /// <summary>
        /// A resolved value that is a collection is flattened into one comma-separated string, since a cell
        /// shows a single value; an empty collection answers null. Any other value is passed through unchanged.
        /// </summary>
        private static object Flatten(object value)
        {
            // A string is IEnumerable, so it is caught first or it would be split into characters.
            if (value == null || value is string)
            {
                return value;
            }

            var collection = value as IEnumerable;

            if (collection == null)
            {
                return value;
            }

            try
            {
                // Null and blank items are dropped, so a collection holding only blanks answers
                // null. For example, ["A", "", "B"] gives "A, B".
                List<string> items = collection.Cast<object>()
                                          .Select(SafeToString)
                                          .Where(text => !string.IsNullOrWhiteSpace(text)).ToList();

                return items.Count == 0 ? null : string.Join(", ", items);
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** StatusFieldResolver - Flatten FAILURE ****");

                return null;
            }
        }

        /// <summary>
        /// Customer name: "FirstName LastName", or <i>CompanyName</i> when neither is set.
        /// </summary>
        private static string GetCustomerName(object customer)
        {
            string first = GetStringProperty(customer, "FirstName");
            string last  = GetStringProperty(customer, "LastName");

            // Blank parts are skipped, so a customer with only LastName "Smith" shows "Smith",
            // with no leading space.
            string fullName = string.Join(" ", new[] {first, last}.Where(s => !string.IsNullOrWhiteSpace(s)));

            if (!string.IsNullOrWhiteSpace(fullName))
            {
                return fullName;
            }

            // CompanyName is used only when both name parts are blank; it may itself be null.
            return GetStringProperty(customer, "CompanyName");
        }

        /// <summary>
        /// Membership names ( Club / Loyalty Program / Subscriber Group ) from a collection property, joined
        /// with commas. Each name is taken from the membership's child (e.g. <i>Club</i>), else from the
        /// membership itself. With <paramref name="includeStatus"/> the status and, when present, the
        /// expiration date are appended. Returns null when the collection property does not exist.
        /// </summary>
        private static string JoinMembershipNames(object customer, string collectionName, string childName, bool includeStatus)
        {
            PropertyInfo collectionProperty = customer.GetType().GetProperty(collectionName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);

            if (collectionProperty == null)
            {
                return null;
            }

            var collection = SafeGetValue(collectionProperty, customer) as IEnumerable;

            // An existing property that holds null answers "" and not null, so the caller's ??
            // fallback does not run.
            if (collection == null)
            {
                return string.Empty;
            }

            var names = new List<string>();

            foreach (object membership in collection)
            {
                if (membership == null) continue;

                // The name is taken from the child's Name, then the membership's Name, then its
                // Code; memberships with no usable name are skipped.
                string name = GetStringProperty(GetProperty(membership, childName), "Name")
                              ?? GetStringProperty(membership, "Name")
                              ?? GetStringProperty(membership, "Code");

                if (string.IsNullOrWhiteSpace(name)) continue;

                if (includeStatus)
                {
                    string status = GetStringProperty(membership, "Status");

                    // The expiry is appended only together with a status. For example, "Gold
                    // (Active - Expires: 1/31/2026)".
                    if (GetProperty(membership, "ExpirationDate") is DateTime expires && !string.IsNullOrWhiteSpace(status))
                    {
                        name += " (" + status + " - Expires: " + expires.ToShortDateString() + ")";
                    }
                    else if (!string.IsNullOrWhiteSpace(status))
                    {
                        name += " (" + status + ")";
                    }
                }

                names.Add(name);
            }

            // If every membership is skipped, the result is "" and not null.
            return string.Join(", ", names);
        }

        /// <summary>
        /// "Gift Card" and/or "Loyalty" for the transaction's non-zero tender entries, using the
        /// <see cref="TenderResolver"/> predicates. Empty when neither is present.
        /// </summary>
        private static string GetAppliedTenders(ITransaction transaction)
        {
            if (transaction?.TenderEntryCollection == null)
            {
                return string.Empty;
            }

            bool hasGiftCard = false;
            bool hasLoyalty  = false;

            // Snapshot: the collection may change while it is read.
            foreach (ITenderEntry tenderEntry in new List<ITenderEntry>(transaction.TenderEntryCollection))
            {
                // Zero-amount entries are ignored; negative amounts still count.
                if (tenderEntry == null || tenderEntry.Amount == 0)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(tenderEntry.Tender?.Code))
                {
                    continue;
                }

                // A code matching both predicates counts only as gift card, because of the else.
                if (TenderResolver.IsGiftCardTender(tenderEntry.Tender.Code))
                {
                    hasGiftCard = true;
                }
                else if (TenderResolver.IsLoyaltyTender(tenderEntry.Tender.Code))
                {
                    hasLoyalty = true;
                }
            }

            if (hasGiftCard && hasLoyalty) return "Gift Card, Loyalty";
            if (hasGiftCard)               return "Gift Card";
            if (hasLoyalty)                return "Loyalty";

            return string.Empty;
        }

        private static decimal GetTotalQuantity(ITransaction transaction)
        {
            if (transaction?.TransactionItemCollection == null)
            {
                return 0;
            }

            decimal total = 0;

            // Items are copied first for the same reason as the tender entries; null items are
            // skipped.
            foreach (ITransactionItem item in new List<ITransactionItem>(transaction.TransactionItemCollection))
            {
                if (item != null)
                {
                    total += Convert.ToDecimal(item.Quantity);
                }
            }

            return total;
        }

        private static string GetServiceStatus()
        {
            ConfigurationHelper configuration = ConfigurationHelper.Instance;

            // Offline unless ENABLE_lorlaVel is "true" in any casing, both connection tests passed,
            // and the service URL is not flagged down.
            if (!string.Equals(configuration.ENABLE_lorlaVel, "true", StringComparison.OrdinalIgnoreCase))
            {
                return "Offline";
            }

            if (!configuration.IS_Test_LorlaVel_Connection || !configuration.IS_Test_Database_Connection)
            {
                return "Offline";
            }

            if (ServiceURLHelper.IsbLoyalServiceUrlDown)
            {
                return "Offline";
            }

            return "Online";
        }

        /// <summary>
        /// The store name from the Configuration table. One query for the process, memoised.
        /// </summary>
        private static string GetStoreName()
        {
            if (_storeNameResolved)
            {
                return _storeName;
            }

            // The flag is set before the query runs, so a failed or empty lookup is never retried
            // for the life of the process, and the value stays null.
            _storeNameResolved = true;

            try
            {
                string connection = ConfigurationHelper.Instance.DATABASE_CONNECTION_STR;

                if (string.IsNullOrWhiteSpace(connection))
                {
                    return _storeName;
                }

                using (var sql = new SqlConnection(connection))
                {
                    sql.Open();

                    using (var command = new SqlCommand(
                        "IF COL_LENGTH('Configuration', 'StoreName') IS NOT NULL "
                        + "SELECT TOP 1 StoreName FROM [Configuration]", sql))
                    {
                        object result = command.ExecuteScalar();

                        // A NULL column value leaves the cached name at null.
                        if (result != null && !Convert.IsDBNull(result))
                        {
                            _storeName = result.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** StatusFieldResolver - GetStoreName FAILURE ****");
            }

            return _storeName;
        }

        // -----------------------------------------------------------------------------------------
        // Formatting / defaults

        /// <summary> Renders a value with the field's (optional) .NET <i>Format</i> string. </summary>
        public static string FormatValue(object value, string format)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // A DateTime on or before 1/1/1900 is treated as not set.
            if (value is DateTime date && date <= new DateTime(1900, 1, 1))
            {
                return string.Empty;
            }

            // A flag reads as plain "Yes"/"No".
            if (value is bool flag)
            {
                return flag ? "Yes" : "No";
            }

            if (!string.IsNullOrEmpty(format))
            {
                try
                {
                    // The format is a composite format string, so it needs a placeholder, for
                    // example "{0:C}". A bare "C" is returned as the literal text "C".
                    return string.Format(CultureInfo.CurrentCulture, format, value);
                }
                catch (Exception)
                {
                    // a failing format degrades to the plain ToString rather than blanking the cell
                }
            }

            return SafeToString(value) ?? string.Empty;
        }

        /// <summary>
        /// Substitutes the field's <i>Default</i> for an empty text, and also for any text the field's
        /// <i>TreatAsEmpty</i> comma-separated list names (trimmed, case-insensitive compare).
        /// </summary>
        public static string ApplyDefault(string text, StatusFieldMetaData field)
        {
            // With no Default configured, TreatAsEmpty is never consulted.
            if (field == null || string.IsNullOrEmpty(field.Default))
            {
                return text;
            }

            if (string.IsNullOrWhiteSpace(text))
            {
                return field.Default;
            }

            if (string.IsNullOrWhiteSpace(field.TreatAsEmpty))
            {
                return text;
            }

            // With TreatAsEmpty "0, N/A", a text of " n/a " is replaced by the Default.
            foreach (string marker in field.TreatAsEmpty.Split(','))
            {
                if (!string.IsNullOrWhiteSpace(marker) && string.Equals(marker.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return field.Default;
                }
            }

            return text;
        }

        /// <summary>
        /// The style key a row's value cell is drawn with - the field's <c>CssClass</c>, except that
        /// <i>Client.Tenders</i> is "highlight" while gift card/loyalty tenders are applied, and
        /// <i>System.ServiceStatus</i> is "offline-server" while the service is offline.
        /// </summary>
        public static string ResolveStyleKey(StatusFieldMetaData field)
        {
            if (field == null)
            {
                return "dataCell";
            }

            // These overrides are matched case-insensitively on the full path and are worked out
            // afresh on each call, so a style follows the live state.
            switch ((field.PropertyName ?? string.Empty).ToLowerInvariant())
            {
                case "client.tenders":
                    // This works out the tenders again, separately from the value shown in the
                    // cell.
                    return string.IsNullOrEmpty(GetAppliedTenders(StatusPanelState.Transaction)) ? DefaultStyleKey(field) : "highlight";

                case "system.servicestatus":
                    return GetServiceStatus() == "Offline" ? "offline-server" : DefaultStyleKey(field);
            }

            return DefaultStyleKey(field);
        }

        // The field's CssClass, falling back to the default data-cell class.
        private static string DefaultStyleKey(StatusFieldMetaData field)
        {
            return string.IsNullOrEmpty(field.CssClass) ? "dataCell" : field.CssClass;
        }

        // -----------------------------------------------------------------------------------------
        // Diagnostics

        /// <summary> Whether the diagnostic trace is written. </summary>
        public static bool DiagnosticsEnabled { get; set; }

        /// <summary> The trace log, under the common application data folder. </summary>
        public static string DiagnosticsLogPath
        {
            get
            {
                // The path lies under the machine-wide CommonApplicationData folder, for example
                // C:\ProgramData\lorlaVel\Logs\StatusPanel.log.
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Path.Combine("lorlaVel", Path.Combine("Logs", "StatusPanel.log")));
            }
        }

        /// <summary>
        /// Summarises an object for the trace log: scalar values are shown with their type ( "String = Sale" ),
        /// other types list their readable scalar properties ( "Cart { Uid=ABC, CartCode=001 }" ).
        /// </summary>
        private static string Describe(object value)
        {
            if (value == null)
            {
                return "<null>";
            }

            Type type = value.GetType();

            // Scalars print with their value; everything else lists only its scalar, non-indexed
            // properties, so the walk never recurses.
            if (type.IsPrimitive || value is string || value is decimal || value is DateTime
                || value is Guid || type.IsEnum)
            {
                return type.Name + " = " + value;
            }

            try
            {
                List<string> members = type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                           .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                                           .Where(p => p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType == typeof(decimal)
                                                       || p.PropertyType == typeof(Guid) || p.PropertyType == typeof(DateTime) || p.PropertyType.IsEnum)
                                           .Select(p =>
                                           {
                                               object member = SafeGetValue(p, value);

                                               return p.Name + "=" + (member ?? "<null>");
                                           })
                                           .ToList();

                return type.Name + (members.Count == 0 ? "" : " { " + string.Join(", ", members) + " }");
            }
            catch
            {
                return type.Name;
            }
        }

        /// <summary>
        /// Traces the cart, its customer and the pushed customer together with their price levels,
        /// tagged with <paramref name="source"/>.
        /// </summary>
        public static void TraceCartCustomerState(string source, object calculatedCart, object customer)
        {
            // The check is made here as well as in Trace, so that no reflection work is done when
            // diagnostics are off.
            if (!DiagnosticsEnabled)
            {
                return;
            }

            try
            {
                if (calculatedCart == null)
                {
                    Trace("[" + source + "] CalculatedCart = <null>");
                }
                else
                {
                    object cart = GetProperty(calculatedCart, "Cart");

                    if (cart == null)
                    {
                        Trace("[" + source + "] CalculatedCart.Cart = <null>");
                    }
                    else
                    {
                        Trace($"[{source}] Cart.Uid              = {GetProperty(cart, "Uid") ?? "<null>"}");
                        Trace($"[{source}] Cart.PriceLevelCode   = {GetProperty(cart, "PriceLevelCode") ?? "<null>"}");
                        Trace($"[{source}] Cart.PriceLevel       = {Describe(GetProperty(cart, "PriceLevel"))}");

                        object cartCustomer = GetProperty(cart, "Customer");

                        Trace($"[{source}] Cart.Customer         = " + (cartCustomer == null ? "<null>" : "Code=" + (GetProperty(cartCustomer, "Code") ?? "<null>")));
                        Trace($"[{source}] Cart.Customer.PriceLevel = {Describe(GetProperty(cartCustomer, "PriceLevel"))}");
                    }
                }

                Trace($"[{source}] pushed Customer       = " + (customer == null ? "<null>" : "Code=" + (GetProperty(customer, "Code") ?? "<null>")));
                Trace($"[{source}] pushed Customer.PriceLevel = {Describe(GetProperty(customer, "PriceLevel"))}");
            }
            catch
            {
                // Diagnostics must never affect the panel.
            }
        }

        private static void Trace(string message)
        {
            if (!DiagnosticsEnabled)
            {
                return;
            }

            try
            {
                string path = DiagnosticsLogPath;
                string folder = Path.GetDirectoryName(path);

                // The folder is created on demand; every trace line opens and appends to the file
                // again, and any IO error is swallowed.
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                // Local time, with milliseconds, is written before each message.
                File.AppendAllText(path, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}  {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
            catch
            {
                // Diagnostics must never affect the panel.
            }
        }

        // -----------------------------------------------------------------------------------------
        // Property access helpers

        private static object GetProperty(object instance, string propertyName)
        {
            if (instance == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            PropertyInfo property = instance.GetType()
                                            .GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);

            if (property == null || !property.CanRead)
            {
                return null;
            }

            return SafeGetValue(property, instance);
        }

        private static string GetStringProperty(object instance, string propertyName)
        {
            return SafeToString(GetProperty(instance, propertyName));
        }

        private static object SafeGetValue(PropertyInfo property, object instance)
        {
            try
            {
                // A throwing getter is logged and read as null, which keeps one bad property from
                // failing the whole path.
                return property.GetValue(instance, null);
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** StatusFieldResolver - reading " + property.DeclaringType?.Name + "." + property.Name + " FAILURE ****");

                return null;
            }
        }

        private static string SafeToString(object value)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                // A throwing ToString is read as null, so a bad item drops out of flattened lists.
                return value.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
