/*
 * Opens the loyalty service's ExcludeDiscount page for the current cart in an embedded browser.
 * When the form closes, it refetches the cart from the loyalty engine and writes that cart's
 * discounts into the POS transaction. The three-argument constructor stores the calculator, cart
 * identifier and session key, starts a five-minute auto-close timer and resolves whichever POS
 * services are registered. Load builds the page URL, navigates, and wires FormClosing and
 * Navigating, and Navigating closes the form when the page returns to where it started.
 * SnippetServiceHelper.IsbLoyalSnippetOpen is true from Load until the end of FormClosing.
 */
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Utilities;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Contracts.Views;
using RetailHero.POS.Core.Shared.Services;
using RMHExtension.Helpers;
using RMHExtension.Provider;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace RMHExtension
{
    public class frmExcludeDiscount : Form
    {
        private IContainer components = null;
        private LorlaVelWebBrowser frmExcludeDiscountWebBrowser;
        /// <summary>
        /// This is left null if ITransaction is not registered, and it is still handed to
        /// SetCalculatedCartDiscounts on close.
        /// </summary>
        private ITransaction _transaction { get; set; }
        private ITransactionViewModel _transactionViewModel { get; set; }
        private IPOSMainWindow _mainWindow { get; set; }
        private ILayoutView _layoutView { get; set; }
        private LoyaltyEngineServices _services = new LoyaltyEngineServices();
        private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;
        /// <summary>
        /// Only the three-argument constructor assigns this, and the closing handler depends on it
        /// to apply the refetched cart's discounts.
        /// </summary>
        private CalculateTransaction _calTransaction;
        private Stopwatch stopWatch = new Stopwatch();
        private int wbReadyStateCount;
        private string transUniqueIdentifier = string.Empty;
        private string deviceSessionKey = string.Empty;
        /// <summary>
        /// This holds the first requested URL that does not match the entry prefix. Once it is set,
        /// any later request beginning with it closes the form.
        /// </summary>
        private string snippetOriginalUrl = string.Empty;
        private ServiceProvider serviceProvider = ServiceProvider.Instance;

        public frmExcludeDiscount()
        {
            InitializeComponent();
            // Each service is resolved only when registered, and an absent service just leaves its
            // property null.
            if (serviceProvider.IsRegistered(typeof(ITransaction)))
            {
                _transaction = (ITransaction)serviceProvider.GetService(typeof(ITransaction));
            }
            if (serviceProvider.IsRegistered(typeof(ITransactionViewModel)))
            {
                _transactionViewModel = (ITransactionViewModel)serviceProvider.GetService(typeof(ITransactionViewModel));
            }
            if (serviceProvider.IsRegistered(typeof(IPOSMainWindow)))
            {
                _mainWindow = (IPOSMainWindow)serviceProvider.GetService(typeof(IPOSMainWindow));
            }
        }
        private void Ticks(object sender, EventArgs e)
        {
            Close();
        }
        public frmExcludeDiscount(CalculateTransaction calTransaction, string transactionId, string sessionKey)
        {
            // 300000 ms is five minutes. When that time passes, Ticks closes the form whether or
            // not the page has finished.
            var timer = new Timer
            {
                Interval = 300000
            };

            // start the timer
            timer.Start();
            timer.Tick += Ticks;
            // The timer is released when the form closes so that it cannot fire Close again
            // afterwards.
            FormClosed += (_, _) => timer.Dispose();
            InitializeComponent();
            transUniqueIdentifier = transactionId;
            deviceSessionKey = sessionKey;
            _calTransaction = calTransaction;
            if (serviceProvider.IsRegistered(typeof(ITransaction)))
            {
                _transaction = (ITransaction)serviceProvider.GetService(typeof(ITransaction));
            }
            if (serviceProvider.IsRegistered(typeof(ITransactionViewModel)))
            {
                _transactionViewModel = (ITransactionViewModel)serviceProvider.GetService(typeof(ITransactionViewModel));
            }
            if (serviceProvider.IsRegistered(typeof(IPOSMainWindow)))
            {
                _mainWindow = (IPOSMainWindow)serviceProvider.GetService(typeof(IPOSMainWindow));
            }
        }

        private void frmExcludeDiscount_Load(object sender, EventArgs e)
        {
            SnippetServiceHelper.IsbLoyalSnippetOpen = true;
            ConfigurationHelper configurationHelper = ConfigurationHelper.Instance;
            // For SNIPPET_URL S, session key K, LOGIN_DOMAIN D and cart id C, the result is
            // S/POS/ExcludeDiscount?SessionKey=K&LoginDomain=D&CartUID=C.
            string uri = $"{configurationHelper.SNIPPET_URL}{$"/POS/ExcludeDiscount?SessionKey="}{this.deviceSessionKey}{"&LoginDomain="}{configurationHelper.LOGIN_DOMAIN}{"&CartUID="}{transUniqueIdentifier}";
            this.frmExcludeDiscountWebBrowser.Navigate(uri);
            this.FormClosing += new FormClosingEventHandler(frmExcludeDiscount_FormClosing);

            frmExcludeDiscountWebBrowser.AllowNavigation = true;
            // This is subscribed after Navigate is called. Seen by the handler, that initial
            // request would match the entry prefix and close the form immediately.
            frmExcludeDiscountWebBrowser.Navigating += new WebBrowserNavigatingEventHandler(WebBrowser_Navigating);
            stopWatch.Start();
        }

        private void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                var configHelper = ConfigurationHelper.Instance;
                var snippetUrl = $"{configHelper.SNIPPET_URL}{$"/POS/ExcludeDiscount?SessionKey="}";
                // Matching ignores case and tests prefixes only. While nothing is stored, a
                // request for the entry URL closes the form and any other URL is kept. After that,
                // a request beginning with the kept URL closes the form. For example, if the page
                // first moves to Q and later requests Q/finish, that request closes the form.
                if (string.IsNullOrEmpty(snippetOriginalUrl))
                {
                    if (e.Url.OriginalString.ToLower().StartsWith(snippetUrl.ToLower()))
                    {
                        Close();
                    }
                    else
                    {
                        snippetOriginalUrl = e.Url.OriginalString;
                    }
                }
                else
                {
                    if (e.Url.OriginalString.ToLower().StartsWith(snippetOriginalUrl.ToLower()))
                    {
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** Exclude Discount WebBrowser_Navigating FAILURE:  Exception Error = " + ex.Message);
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError("**** Exclude Discount WebBrowser_Navigating FAILURE:  InnerException Error = " + ex.InnerException.Message);
                }
            }
        }
        private void GetWebBrowserReadyState(object source, EventArgs e)
        {
            try
            {
                // This acts only while the browser is Uninitialized. Every third call zeroes the
                // counter and closes the form when the Seconds component of the elapsed time is
                // above 4. For example, 4.8 s gives 4 and keeps the form open, while 6.1 s gives 6
                // and closes it.
                if (frmExcludeDiscountWebBrowser.ReadyState == WebBrowserReadyState.Uninitialized)
                {

                    var ts = stopWatch.Elapsed;
                    wbReadyStateCount += 1;
                    if (wbReadyStateCount > 2)
                    {
                        wbReadyStateCount = 0;
                        var seconds = ts.Seconds;
                        if (seconds > 4)
                        {
                            Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** Exclude Discount GetWebBrowserReadyState FAILURE:  Exception Error = " + ex.Message);
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError("**** Exclude Discount GetWebBrowserReadyState FAILURE:  InnerException Error = " + ex.InnerException.Message);
                }
            }
        }
        private void frmExcludeDiscount_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The form is hidden before the blocking GetCart call, so it is not left visible
                // while the UI thread waits.
                this.Hide();
                CalculatedCart calculatedCart = null;
                // The lookup uses TransactionDictionary.TransactionCartId rather than
                // transUniqueIdentifier. A value that does not parse as a GUID throws here, which
                // goes straight to logging and skips the discount update.
                calculatedCart = AsyncHelper.RunSync(() => _services.GetCart(new Guid(TransactionDictionary.TransactionCartId)));
                // The status entry is updated only when the cart comes back with at least one
                // applied coupon. No entry or CalculatedCurrent becomes CalculatedNotCurrent, and
                // every other stored value, including CalculatedNotCurrent, becomes NotCalculated.
                if ((calculatedCart != null) && (calculatedCart.LoyaltySummary != null) && (calculatedCart.LoyaltySummary.AppliedCoupons != null) && (calculatedCart.LoyaltySummary.AppliedCoupons.Count > 0))
                {
                    if (TransactionDictionary.Dictionary == null)
                    {
                        TransactionDictionary.Dictionary = new System.Collections.Generic.Dictionary<string, string>();
                        TransactionDictionary.Dictionary.Add(TransactionDictionary.TransactionCartId, "CalculatedNotCurrent");
                    }
                    else if ((TransactionDictionary.Dictionary != null) && !TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId))
                    {
                        TransactionDictionary.Dictionary.Add(TransactionDictionary.TransactionCartId, "CalculatedNotCurrent");
                    }
                    else if ((TransactionDictionary.Dictionary != null) && TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId))
                    {
                        if (TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] == "CalculatedCurrent")
                            TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] = "CalculatedNotCurrent";
                        else
                            TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] = "NotCalculated";
                    }
                }
                // This is called whether or not coupons were present, and the cart may be null
                // here.
                _calTransaction.SetCalculatedCartDiscounts(_transaction, calculatedCart);
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** Exclude Discount frmExcludeDiscount_FormClosing FAILURE:  Exception Error = " + ex.Message);
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError("**** Exclude discount frmExcludeDiscount_FormClosing FAILURE:  InnerException Error = " + ex.InnerException.Message);
                }
            }
            // This sits outside the try, so the open flag resets even when the sync throws. The
            // close is not cancelled.
            SnippetServiceHelper.IsbLoyalSnippetOpen = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmExcludeDiscount));
            this.frmExcludeDiscountWebBrowser = new LorlaVelWebBrowser();
            this.SuspendLayout();
            // 
            // frmExcludeDiscountWebBrowser
            // 
            this.frmExcludeDiscountWebBrowser.Dock = DockStyle.Fill;
            this.frmExcludeDiscountWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.frmExcludeDiscountWebBrowser.Margin = new Padding(3, 4, 3, 4);
            this.frmExcludeDiscountWebBrowser.MinimumSize = new System.Drawing.Size(23, 28);
            this.frmExcludeDiscountWebBrowser.Name = "frmExcludeDiscountWebBrowser";
            this.frmExcludeDiscountWebBrowser.Size = new System.Drawing.Size(990, 591);
            this.frmExcludeDiscountWebBrowser.TabIndex = 0;
            // 
            // frmExcludeDiscount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(990, 591);
            this.Controls.Add(this.frmExcludeDiscountWebBrowser);
            this.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "frmExcludeDiscount";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Exclude Discount";
            this.Load += new EventHandler(this.frmExcludeDiscount_Load);
            this.ResumeLayout(false);
        }
    }
}
