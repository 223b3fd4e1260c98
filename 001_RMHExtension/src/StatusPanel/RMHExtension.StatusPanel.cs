/*
 * Holds the point-of-sale context that a status panel displays: two classes map XML elements onto
 * field and logo settings, and a static holder keeps the current transaction, calculated cart and
 * customer. Attach replaces only the transaction, Update and Clear replace cart and customer
 * together, and each of these, like Refresh, then raises Changed.
 */
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.Providers;
using lorlaVel.Connectors.LoyaltyEngine;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace RMHExtension.StatusPanel
{
    /// <summary>
    /// XML element names differ from the property names, so the XmlElement attributes decide which
    /// tags deserialize into each value.
    /// </summary>
    public class StatusFieldMetaData
    {
        [System.Xml.Serialization.XmlElement("ID")]
        public int FieldId { get; set; }
        [System.Xml.Serialization.XmlElement("Label")]
        public string Label { get; set; }
        [System.Xml.Serialization.XmlElement("Property")]
        public string PropertyName { get; set; }
        [System.Xml.Serialization.XmlElement("Format")]
        public string Format { get; set; }
        [System.Xml.Serialization.XmlElement("CssClass")]
        public string CssClass { get; set; }
        [System.Xml.Serialization.XmlElement("TreatAsEmpty")]
        public string TreatAsEmpty { get; set; }
        [System.Xml.Serialization.XmlElement("Default")]
        public string Default { get; set; }
    }

    public class StatusLogoMetaData
    {
        [System.Xml.Serialization.XmlElement("URL")]
        public string Url { get; set; }
        [System.Xml.Serialization.XmlElement("Width")]
        public double Width { get; set; }
        [System.Xml.Serialization.XmlElement("Height")]
        public double Height { get; set; }
    }

    /// <summary>
    /// Shared, thread-safe current context, updated via <see cref="Update"/>.
    /// </summary>
    public static class StatusPanelState
    {
        /// <summary>
        /// Each setter writes its fields under this one lock, so Update never leaves a new cart
        /// beside an old customer.
        /// </summary>
        private static readonly object _sync = new object();
        private static ITransaction _transaction;
        private static CalculatedCart _calculatedCart;
        private static object _customer;

        /// <summary>
        /// Raised with a null sender and empty args; subscribers must read the static properties to
        /// see the new state.
        /// </summary>
        public static event EventHandler Changed;

        public static ITransaction Transaction { get { lock (_sync) { return _transaction; } } }
        public static CalculatedCart CalculatedCart { get { lock (_sync) { return _calculatedCart; } } }
        public static object Customer { get { lock (_sync) { return _customer; } } }

        public static void Attach(ITransaction transaction)
        {
            lock (_sync) { _transaction = transaction; }
            RaiseChanged();
        }

        public static void Update(CalculatedCart calculatedCart, object customer, string source = null)
        {
            // The trace runs before the fields change, labelled "Update" when no source is given.
            StatusFieldResolver.TraceCartCustomerState(source ?? "Update", calculatedCart, customer);
            lock (_sync)
            {
                _calculatedCart = calculatedCart;
                _customer = customer;
            }
            // Notification happens after the lock is released, so handlers run without holding it.
            RaiseChanged();
        }

        public static void Clear()
        {
            // The transaction set by Attach survives Clear.
            lock (_sync) { _calculatedCart = null; _customer = null; }
            RaiseChanged();
        }

        public static void Refresh()
        {
            // Notifies listeners without touching state, for redraws only.
            RaiseChanged();
        }

        private static void RaiseChanged()
        {
            // A throwing handler is logged and swallowed, so callers never see it, but handlers
            // after it in the invocation list are skipped.
            try { Changed?.Invoke(null, EventArgs.Empty); }
            catch (Exception ex) { RMHExtension.Helpers.ReportLogHelper.Logger.LogErrorEx(ex, "**** StatusPanelState - RaiseChanged FAILURE ****"); }
        }
    }

}
