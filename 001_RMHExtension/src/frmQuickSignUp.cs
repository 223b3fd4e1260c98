/*
 * Shows the loyalty quick sign-up web page for one POS cart in a browser window, then stores the
 * signed-up customer in the till's customer records. The two-argument constructor stores the cart
 * id and session key and starts a five-minute timer that closes the form. The Load handler builds
 * the sign-up URL, sets the shared open flag, and hooks navigation and closing. On closing, the
 * cart is fetched from the loyalty engine. A customer with a non-blank code and a Uid is copied
 * onto the POS customer with that code, or onto a newly created one, and saved. Failing to get
 * that customer shows a warning dialog.
 */
using System;
using System.Windows.Forms;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Contracts.Views;
using RetailHero.POS.Core.Shared.Contracts.Models;
using bRetailDataModel;
using RetailHero.POS.Core.Shared.Services;
using RetailHero.POS.Core.Shared.Enumerations;
using PriceLevel = RetailHero.POS.Core.Shared.Enumerations.PriceLevel;
using RetailHero.POS.Core.Shared.Extensions;
using RMHExtension.Helpers;
using RMHExtension.Provider;
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Connectors.LoyaltySnippetExtension;
using lorlaVel.Utilities;
using RMHExtension.Provider.Extensions;
using Newtonsoft.Json.Linq;
using System.Windows;
using ServiceProvider = RetailHero.POS.Core.Shared.Services.ServiceProvider;
using System.Diagnostics;


namespace RMHExtension
{
    public partial class frmQuickSignUp : Form
    {

        #region Local Variables
        /// <summary>
        /// Loyalty engine client, used only while closing to fetch the cart that the sign-up page
        /// worked on.
        /// </summary>
        private LoyaltyEngineServices _services = new LoyaltyEngineServices();
        private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;
        #endregion

        #region Local Properties
        /// <summary>
        /// Started by the Load handler; GetWebBrowserReadyState reads it to judge how long the
        /// browser has stayed uninitialized.
        /// </summary>
        Stopwatch stopWatch = new Stopwatch();
        #endregion

        /// <summary>
        /// Number of GetWebBrowserReadyState calls that found the browser uninitialized since the
        /// last reset; it goes back to zero on every third one.
        /// </summary>
        private int wbReadyStateCount = 0;

        #region RMH Service Properties
        private ITransaction Transaction { get; set; }
        private ITransactionViewModel TransactionViewModel { get; set; }
        private IPOSMainWindow MainWindow { get; set; }
        private ILayoutView LayoutView { get; set; }
        /// <summary>
        /// Cart id sent in the URL and used to fetch the cart while closing; the closing handler
        /// empties it so a repeated pass does not fetch again.
        /// </summary>
        private string transUniqueIdentifier = string.Empty;
        private string deviceSessionKey = string.Empty;
        /// <summary>
        /// Records the first URL navigated to outside the sign-up pattern; later navigations
        /// starting with it end the sign-up.
        /// </summary>
        private string snippetOriginalUrl = string.Empty;
        private ServiceProvider serviceProvider = ServiceProvider.Instance;
        #endregion

        /// <summary>
        /// Without arguments, no closing timer starts and the URL carries an empty session key and
        /// cart id. Closing then fetches nothing and saves nothing. Services that are not
        /// registered leave their property null.
        /// </summary>
        public frmQuickSignUp()
        {
            InitializeComponent();
            if (serviceProvider.IsRegistered(typeof(ITransaction)))
            {
                Transaction = (ITransaction)serviceProvider.GetService(typeof(ITransaction));
            }
            if (serviceProvider.IsRegistered(typeof(ITransactionViewModel)))
            {
                TransactionViewModel = (ITransactionViewModel)serviceProvider.GetService(typeof(ITransactionViewModel));
            }
            if (serviceProvider.IsRegistered(typeof(IPOSMainWindow)))
            {
                MainWindow = (IPOSMainWindow)serviceProvider.GetService(typeof(IPOSMainWindow));
            }
        }

        private void Ticks(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Windows Forms timer with a five-minute interval (300000 ms) whose Tick closes the form.
        /// It is disposed when the form has closed, so it stops with the form.
        /// </summary>
        public frmQuickSignUp(string transactionId, string sessionKey)
        {
            Timer timer = new Timer();
            timer.Interval = 300000; // in milliseconds
            timer.Start();
            timer.Tick += Ticks;
            FormClosed += (_, _) => timer.Dispose();
            InitializeComponent();
            transUniqueIdentifier = transactionId;
            deviceSessionKey = sessionKey;
            if (serviceProvider.IsRegistered(typeof(ITransaction)))
            {
                Transaction = (ITransaction)serviceProvider.GetService(typeof(ITransaction));
            }
            if (serviceProvider.IsRegistered(typeof(ITransactionViewModel)))
            {
                TransactionViewModel = (ITransactionViewModel)serviceProvider.GetService(typeof(ITransactionViewModel));
            }
            if (serviceProvider.IsRegistered(typeof(IPOSMainWindow)))
            {
                MainWindow = (IPOSMainWindow)serviceProvider.GetService(typeof(IPOSMainWindow));
            }
        }

        /// <summary>
        /// With session key K, domain D and cart id C, the page requested is SNIPPET_URL followed
        /// by /POS/quicksignup?SessionKey=K&amp;LoginDomain=D&amp;CartUID=C. The open flag set
        /// first is cleared when the form closes.
        /// </summary>
        private void frmQuickSignUp_Load(object sender, EventArgs e)
        {
            SnippetServiceHelper.IsbLoyalSnippetOpen = true;
            ConfigurationHelper configHelper = ConfigurationHelper.Instance;
            string snippetUrl = $"{configHelper.SNIPPET_URL}{"/POS/quicksignup?SessionKey="}{deviceSessionKey}{"&LoginDomain="}{configHelper.LOGIN_DOMAIN}{"&CartUID="}{transUniqueIdentifier}";
            quickSignUpWebBrowser.Navigate(snippetUrl);
            // The closing handler is hooked only here, so the fetch and save run only for a form
            // that reached Load.
            this.FormClosing += new FormClosingEventHandler(frmQuickSignUp_FormClosing);
            quickSignUpWebBrowser.AllowNavigation = true;
            quickSignUpWebBrowser.Navigating += WebBrowser_Navigating;
            stopWatch.Start();
        }

        /// <summary>
        /// Before any URL is recorded, a request starting with the sign-up pattern closes the form,
        /// and any other URL becomes the recorded one. Later, a request for the recorded URL or any
        /// longer URL beginning with it closes the form. Both comparisons ignore case by lowering
        /// both sides. Navigation is never cancelled here, and exceptions are only logged.
        /// </summary>
        void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                // The prefix stops at "SessionKey=", so any sign-up page URL matches it regardless
                // of the values that follow.
                var quickSignUpSnippetUrlPattern = $"{_configurationHelper.SNIPPET_URL}{"/POS/quicksignup?SessionKey="}";
                if (String.IsNullOrEmpty(snippetOriginalUrl))
                {
                    if (e.Url.OriginalString.ToLower().StartsWith(quickSignUpSnippetUrlPattern.ToLower()))
                    {
                        Close();
                    }
                    else
                    {
                        snippetOriginalUrl = e.Url.OriginalString;
                    }
                }
                else if (e.Url.OriginalString.ToLower().StartsWith(snippetOriginalUrl.ToLower()))
                {
                    Close();
                }

            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet WebBrowser_Navigating FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet WebBrowser_Navigating FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

        /// <summary>
        /// Runs on every close path and hides the window before fetching the cart. An invalid cart
        /// id makes the Guid constructor throw, which lands in the catch below. The customer is
        /// kept only when it has a non-blank code, because Customer_Save looks the till customer up
        /// by that code.
        /// </summary>
        private void frmQuickSignUp_FormClosing(object sender, FormClosingEventArgs e)
        {
            SnippetServiceHelper.IsbLoyalSnippetOpen = false;
            Customer customer = null;
            try
            {
                if (!string.IsNullOrEmpty(transUniqueIdentifier))
                {
                    this.Hide();
                    CalculatedCart getCartResults = null;
                    // Get cart by the given uid                        
                    getCartResults = AsyncHelper.RunSync<CalculatedCart>(() => _services.GetCart(new Guid(transUniqueIdentifier)));
                    if (getCartResults?.Cart?.Customer != null && !string.IsNullOrWhiteSpace(getCartResults.Cart.Customer.Code))
                    {
                        customer = getCartResults.Cart.Customer;
                    }
                }
                // Emptied even when nothing was fetched, so a second closing pass does no further
                // work.
                transUniqueIdentifier = String.Empty;
                if (customer != null && customer.Uid != Guid.Empty)
                {
                    Customer_Save(customer);
                }
            }
            catch (Exception ex)
            {
                // Customer_Save logs its own errors, so this warning covers failures before a
                // customer was chosen, such as hiding the window, parsing the id or fetching the
                // cart. The dialog is modal, so closing waits until it is dismissed.
                if (customer == null || customer.Uid.Equals(Guid.Empty))
                {
                    frmWarning frmWarning = new frmWarning($"Unable to get transaction customer using lorlaVel Quick Sign Up Snippet.");
                    frmWarning.ShowDialog();
                }
                ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet frmQuickSignUp_FormClosing FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet frmQuickSignUp_FormClosing FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

        /// <summary>
        /// Copies the loyalty customer onto the POS customer with the same code, creating one when
        /// none exists. Only non-empty fields are copied, so blanks never overwrite till data. Any
        /// failure, including a null Transaction, is logged and swallowed.
        /// </summary>
        private void Customer_Save(Customer customer)
        {
            try
            {
                if (customer != null)
                {
                    ICustomer rbs_Customer = Transaction.Customer_Get(customer.Code);

                    if (rbs_Customer == null)
                    {
                        // The account number given to the new customer is then replaced by the
                        // loyalty code, which the caller guarantees is non-blank.
                        rbs_Customer = Transaction.Customer_CreateNewCustomerWithAccountNumber();
                    }
                    if (rbs_Customer != null)
                    {
                        if (!String.IsNullOrEmpty(customer.FirstName)) { rbs_Customer.FirstName = customer.FirstName; }
                        if (!String.IsNullOrEmpty(customer.LastName)) { rbs_Customer.LastName = customer.LastName; }
                        if (!String.IsNullOrEmpty(customer.EmailAddress)) { rbs_Customer.EmailAddress = customer.EmailAddress; }
                        if (!String.IsNullOrEmpty(customer.Code)) { rbs_Customer.AccountNumber = customer.Code; }
                        // A customer without an address keeps the till's address fields.
                        if (!String.IsNullOrEmpty(customer.Address?.Address1)) { rbs_Customer.Address = customer.Address.Address1; }
                        if (!String.IsNullOrEmpty(customer.Address?.Address2)) { rbs_Customer.Address2 = customer.Address.Address2; }
                        if (!String.IsNullOrEmpty(customer.Address?.City)) { rbs_Customer.City = customer.Address.City; }
                        if (!String.IsNullOrEmpty(customer.Address?.PostalCode)) { rbs_Customer.Zip = customer.Address.PostalCode; }
                        if (!String.IsNullOrEmpty(customer.Phone1)) { rbs_Customer.PhoneNumber = customer.Phone1; }
                        // Whitespace or missing codes keep the current price level. Any other code
                        // is mapped, and an unrecognised one sets Default.
                        if (!String.IsNullOrWhiteSpace(customer.PriceLevel?.Code))
                        {
                            rbs_Customer.PriceLevel = GetRMHPriceLevel(customer.PriceLevel.Code);
                        }
                        Transaction.Customer_Save(rbs_Customer, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet Customer_Save FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet Customer_Save FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

        /// <summary>
        /// Case-insensitive mapping, so "LEVELB" gives Price3 and a code like "Gold" gives Default.
        /// Callers pass only non-blank codes.
        /// </summary>
        private PriceLevel GetRMHPriceLevel(string code)
        {
            //if a LE customer is assigned to a price level with custom code or rename existing
            if (code.Equals("LevelA", StringComparison.InvariantCultureIgnoreCase))
                return PriceLevel.Price2; //A=2nd price level
            if (code.Equals("LevelB", StringComparison.InvariantCultureIgnoreCase))
                return PriceLevel.Price3;
            if (code.Equals("LevelC", StringComparison.InvariantCultureIgnoreCase))
                return PriceLevel.Price4; //C=4th price level
            else
                return PriceLevel.Default;
        }

        /// <summary>
        /// Each call that finds the browser uninitialized raises the counter. Every third such call
        /// resets the counter, and the form closes if the Seconds part of the stopwatch time is
        /// over 4. For example, a third call at 5.5 s closes the form, while one at 2.0 s just
        /// starts a new count. Calls that find any other state leave the count unchanged.
        /// </summary>
        void GetWebBrowserReadyState(Object source, EventArgs e)
        {
            try
            {
                if (quickSignUpWebBrowser.ReadyState == WebBrowserReadyState.Uninitialized)
                {
                    var elapsedTime = stopWatch.Elapsed;
                    wbReadyStateCount = wbReadyStateCount + 1;
                    if (wbReadyStateCount > 2)
                    {
                        wbReadyStateCount = 0;
                        var wbReadyStateElapsedSeconds = elapsedTime.Seconds;
                        if (wbReadyStateElapsedSeconds > 4)
                        {
                            Close();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet GetWebBrowserReadyState FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** Quick Sign Up Snippet GetWebBrowserReadyState FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

    }
}
