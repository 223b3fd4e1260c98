/*
 * Shows the loyalty quick-edit web page for one POS cart in a browser window, then copies the
 * edited customer onto the matching till customer. The two-argument constructor stores the cart id
 * and session key and starts a five-minute timer that closes the form. The Load handler builds the
 * page URL, sets the shared open flag, and hooks navigation and closing. Navigation rules decide
 * when the page is finished and close the form. On closing, the cart is fetched from the loyalty
 * engine; if its customer has a Uid, that customer's non-empty fields are written onto the
 * existing POS customer with the same code.
 */
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Utilities;
using Newtonsoft.Json.Linq;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Contracts.Views;
using RetailHero.POS.Core.Shared.Enumerations;
using PriceLevel = RetailHero.POS.Core.Shared.Enumerations.PriceLevel;
using RMHExtension.Helpers;
using RMHExtension.Provider;
using System;
using System.Windows.Forms;
using System.Diagnostics;


namespace RMHExtension
{
    public partial class frmQuickEdit : Form
    {

        #region Local Variables
        /// <summary>
        /// Loyalty engine client, used here only while closing to fetch the cart by its id.
        /// </summary>
        private LoyaltyEngineServices _services = new LoyaltyEngineServices();
        private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;
        #endregion

        #region Local Properties
        /// <summary>
        /// Started by the Load handler and read by GetWebBrowserReadyState to tell how long the
        /// page has been loading.
        /// </summary>
        Stopwatch stopWatch = new Stopwatch();
        #endregion

        /// <summary>
        /// Counts GetWebBrowserReadyState calls that found the browser uninitialized; it is set
        /// back to zero on every third such call.
        /// </summary>
        private int wbReadyStateCount = 0;


        #region RMH Service Properties
        private ITransaction Transaction { get; set; }
        private ITransactionViewModel TransactionViewModel { get; set; }
        private IPOSMainWindow MainWindow { get; set; }
        private ILayoutView LayoutView { get; set; }
        /// <summary>
        /// Cart id placed in the page URL and used to fetch the cart on closing. Closing clears it,
        /// so a later closing pass skips both the fetch and the save.
        /// </summary>
        private string transUniqueIdentifier = string.Empty;
        private string deviceSessionKey = string.Empty;
        /// <summary>
        /// Stays empty until the first navigation outside the quick-edit pattern; from then on, any
        /// navigation to a URL starting with it closes the form.
        /// </summary>
        private string snippetOriginalUrl = string.Empty;
        private RetailHero.POS.Core.Shared.Services.ServiceProvider serviceProvider = RetailHero.POS.Core.Shared.Services.ServiceProvider.Instance;
        #endregion

        /// <summary>
        /// Without arguments, no closing timer starts and the cart id and session key stay empty.
        /// The URL then carries empty values, and closing skips the cart fetch. Each service is
        /// taken only if it is registered, so a missing one leaves its property null.
        /// </summary>
        public frmQuickEdit()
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
        /// The timer is the Windows Forms one, so Tick runs on the UI thread. Its interval of
        /// 300000 ms is five minutes, after which Ticks closes the form. Disposing the timer on
        /// FormClosed stops it together with the form.
        /// </summary>
        public frmQuickEdit(string transactionId, string sessionKey)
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
        /// With session key K, domain D and cart id C, the URL is SNIPPET_URL followed by
        /// /POS/quickedit?SessionKey=K&amp;LoginDomain=D&amp;CartUID=C. The open flag set here is
        /// cleared again by the closing handler.
        /// </summary>
        private void frmQuickEdit_Load(object sender, EventArgs e)
        {
            SnippetServiceHelper.IsbLoyalSnippetOpen = true;
            ConfigurationHelper configHelper = ConfigurationHelper.Instance;
            string snippetUrl = $"{_configurationHelper.SNIPPET_URL}{"/POS/quickedit?SessionKey="}{deviceSessionKey}{"&LoginDomain="}{configHelper.LOGIN_DOMAIN}{"&CartUID="}{transUniqueIdentifier}";
            quickEditWebBrowser.Navigate(snippetUrl);
            // The closing handler is attached only once the form has loaded, so the cart fetch and
            // save run only for a form that reached Load.
            this.FormClosing += new FormClosingEventHandler(frmQuickEdit_FormClosing);
            quickEditWebBrowser.AllowNavigation = true;
            quickEditWebBrowser.Navigating += WebBrowser_Navigating;
            stopWatch.Start();
        }

        /// <summary>
        /// Compares each requested URL with a prefix, ignoring case through ToLower. While no URL
        /// is recorded, a request starting with the quick-edit pattern closes the form, and any
        /// other URL is recorded. After that, a request for the recorded URL, or for that URL with
        /// anything appended, closes the form. The navigation itself is never cancelled, and errors
        /// are only logged.
        /// </summary>
        void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                // The pattern ends at "SessionKey=", so it matches the quick-edit page whatever
                // session key, domain and cart id follow.
                var quickEditSnippetUrlPattern = $"{_configurationHelper.SNIPPET_URL}{"/POS/quickedit?SessionKey="}";
                if (String.IsNullOrEmpty(snippetOriginalUrl))
                {
                    if (e.Url.OriginalString.ToLower().StartsWith(quickEditSnippetUrlPattern.ToLower()))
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
                ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet WebBrowser_Navigating FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet WebBrowser_Navigating FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

        /// <summary>
        /// Runs on every close path: the timer, the navigation rules, the ready-state check or the
        /// user. The window is hidden before the cart fetch. A cart id that is not a valid Guid
        /// makes the Guid constructor throw; that error is logged and nothing is saved.
        /// </summary>
        private void frmQuickEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            SnippetServiceHelper.IsbLoyalSnippetOpen = false;
            try
            {
                CalculatedCart getCartResults = null;
                if (!string.IsNullOrEmpty(transUniqueIdentifier))
                {
                    this.Hide();

                    // Get cart by the given uid                        
                    getCartResults = AsyncHelper.RunSync<CalculatedCart>(() => _services.GetCart(new Guid(transUniqueIdentifier)));
                }
                // Cleared even when no fetch took place, so a repeated closing pass neither
                // fetches nor saves again.
                transUniqueIdentifier = String.Empty;
                // Saves only when every link down to a customer with a non-empty Uid is present; a
                // cart without a customer changes nothing.
                if (getCartResults != null && getCartResults.Cart != null && getCartResults.Cart.Customer != null && getCartResults.Cart.Customer.Uid != Guid.Empty)
                {
                    Customer_Save(getCartResults.Cart.Customer);
                }

            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet frmQuickEdit_FormClosing FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet frmQuickEdit_FormClosing FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

        /// <summary>
        /// Updates the POS customer found by the loyalty customer's code; when none is found,
        /// nothing is saved. Each field is copied only when non-empty, so a blank loyalty value
        /// never erases till data. Errors are logged and not rethrown, including those from a null
        /// Transaction when that service was not registered, so closing still finishes.
        /// </summary>
        private void Customer_Save(Customer customer)
        {
            try
            {
                if (customer != null)
                {
                    ICustomer rbs_Customer = Transaction.Customer_Get(customer.Code);
                    if (rbs_Customer != null)
                    {
                        if (!String.IsNullOrEmpty(customer.FirstName)) { rbs_Customer.FirstName = customer.FirstName; }
                        if (!String.IsNullOrEmpty(customer.LastName)) { rbs_Customer.LastName = customer.LastName; }
                        if (!String.IsNullOrEmpty(customer.EmailAddress)) { rbs_Customer.EmailAddress = customer.EmailAddress; }
                        // The code serves both as the lookup key above and as the stored account
                        // number.
                        if (!String.IsNullOrEmpty(customer.Code)) { rbs_Customer.AccountNumber = customer.Code; }
                        // A customer without an address keeps the till's address fields.
                        if (!String.IsNullOrEmpty(customer.Address?.Address1)) { rbs_Customer.Address = customer.Address.Address1; }
                        if (!String.IsNullOrEmpty(customer.Address?.Address2)) { rbs_Customer.Address2 = customer.Address.Address2; }
                        if (!String.IsNullOrEmpty(customer.Address?.City)) { rbs_Customer.City = customer.Address.City; }
                        if (!String.IsNullOrEmpty(customer.Address?.PostalCode)) { rbs_Customer.Zip = customer.Address.PostalCode; }
                        if (!String.IsNullOrEmpty(customer.Phone1)) { rbs_Customer.PhoneNumber = customer.Phone1; }
                        // Blank or whitespace codes leave the till's price level untouched. Any
                        // other code goes through GetRMHPriceLevel, so an unknown code sets the
                        // level to Default.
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
                ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet Customer_Save FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet Customer_Save FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

        /// <summary>
        /// Matches codes ignoring case, so "levelb" gives Price3. Any code other than the three
        /// levels gives Default. Callers pass only non-blank codes.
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
        /// Closes a form whose browser stays uninitialized. Each call that finds that state adds
        /// one to the counter. On every third such call the counter returns to zero, and the form
        /// closes if the Seconds part of the stopwatch time is above 4. For example, a third call
        /// at 6.2 s closes the form, while one at 3.5 s only resets the count. Calls that find any
        /// other state leave the count as it is.
        /// </summary>
        void GetWebBrowserReadyState(Object source, EventArgs e)
        {
            try
            {
                if (quickEditWebBrowser.ReadyState == WebBrowserReadyState.Uninitialized)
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
                ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet GetWebBrowserReadyState FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** frmQuickEdit Snippet GetWebBrowserReadyState FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }

        }

    }
}
