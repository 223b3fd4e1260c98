using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Utilities;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RMHExtension.Helpers;
using RMHExtension.Provider;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RMHExtension
{
    /// <summary>
    /// A lorlaVel POS snippet page in a window, at {SNIPPET_URL}/POS/&lt;page&gt;?SessionKey=...
    /// &amp;LoginDomain=...&amp;CartUID=... A snippet counts as open from Load until the window
    /// closes; it closes when the page returns to where it started, or after five minutes.
    /// </summary>
    public class frmSnippet : Form
    {
        private readonly string _page;
        private readonly string _sessionKey;
        private string _snippetOriginalUrl = string.Empty;
        private LorlaVelWebBrowser snippetWebBrowser;

        protected readonly string CartUid;
        protected readonly LoyaltyEngineServices Services = new LoyaltyEngineServices();
        protected readonly ITransaction Transaction;

        protected frmSnippet(string page, string title, string cartUid, string sessionKey)
        {
            // 300000 ms is 5 minutes; the timer closes the window, which still runs the closing work.
            var timer = new Timer { Interval = 300000 };
            timer.Tick += (sender, e) => Close();
            timer.Start();
            FormClosed += (_, _) => timer.Dispose();
            InitializeComponent();
            Text = title;
            _page = page;
            CartUid = cartUid;
            _sessionKey = sessionKey;
            var serviceProvider = RetailHero.POS.Core.Shared.Services.ServiceProvider.Instance;
            if (serviceProvider.IsRegistered(typeof(ITransaction)))
            {
                Transaction = (ITransaction)serviceProvider.GetService(typeof(ITransaction));
            }
        }

        private string StartUrl => $"{ConfigurationHelper.Instance.SNIPPET_URL}/POS/{_page}?SessionKey=";

        private void frmSnippet_Load(object sender, EventArgs e)
        {
            SnippetServiceHelper.IsbLoyalSnippetOpen = true;
            snippetWebBrowser.Navigate($"{StartUrl}{_sessionKey}&LoginDomain={ConfigurationHelper.Instance.LOGIN_DOMAIN}&CartUID={CartUid}");
            snippetWebBrowser.AllowNavigation = true;
            snippetWebBrowser.Navigating += WebBrowser_Navigating;
        }

        /// <summary>
        /// The first navigation away from the start page is remembered; going back to the start
        /// page, or later to that remembered page, means the snippet is done.
        /// </summary>
        private void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string url = e.Url.OriginalString;
            if (string.IsNullOrEmpty(_snippetOriginalUrl))
            {
                if (url.StartsWith(StartUrl, StringComparison.OrdinalIgnoreCase))
                    Close();
                else
                    _snippetOriginalUrl = url;
            }
            else if (url.StartsWith(_snippetOriginalUrl, StringComparison.OrdinalIgnoreCase))
            {
                Close();
            }
        }

        private void frmSnippet_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Hidden first, so the window is gone while the cart is read back.
                Hide();
                OnSnippetClosing();
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, $"**** {GetType().Name} FormClosing FAILURE:");
            }
            SnippetServiceHelper.IsbLoyalSnippetOpen = false;
        }

        /// <summary>What the snippet's caller needs once the page is done.</summary>
        protected virtual void OnSnippetClosing()
        {
        }

        protected CalculatedCart GetCart()
        {
            return AsyncHelper.RunSync(() => Services.GetCart(new Guid(CartUid)));
        }

        private void InitializeComponent()
        {
            this.snippetWebBrowser = new LorlaVelWebBrowser();
            this.SuspendLayout();
            // 
            // snippetWebBrowser
            // 
            this.snippetWebBrowser.Dock = DockStyle.Fill;
            this.snippetWebBrowser.Location = new Point(0, 0);
            this.snippetWebBrowser.MinimumSize = new Size(23, 28);
            this.snippetWebBrowser.Name = "snippetWebBrowser";
            this.snippetWebBrowser.Size = new Size(990, 591);
            this.snippetWebBrowser.TabIndex = 0;
            // 
            // frmSnippet
            // 
            this.ClientSize = new Size(990, 591);
            this.Controls.Add(this.snippetWebBrowser);
            this.Font = new Font("Roboto", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmSnippet";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(this.frmSnippet_FormClosing);
            this.Load += new EventHandler(this.frmSnippet_Load);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Finds the lorlaVel customer for the sale; the cart, now with that customer, is read back
    /// for the caller, and the customer becomes the sale's customer where the store knows their
    /// account.
    /// </summary>
    public class frmFindCustomer : frmSnippet
    {
        public frmFindCustomer(string cartUid, string sessionKey, ITransaction transaction)
            : base("FindCustomer", "Find Customer", cartUid, sessionKey)
        {
            _transaction = transaction;
        }

        private readonly ITransaction _transaction;

        public CalculatedCart CalculatedCart { get; private set; }

        protected override void OnSnippetClosing()
        {
            CalculatedCart = GetCart();
            string code = CalculatedCart?.Cart?.Customer?.Code;
            if (string.IsNullOrWhiteSpace(code) || code == _transaction.Customer?.AccountNumber)
                return;
            var customer = _transaction.Customer_Get(code);
            if (customer != null)
                _transaction.Customer_Save(customer, true);
        }
    }

    public class frmViewCustomer : frmSnippet
    {
        public frmViewCustomer(string cartUid, string sessionKey)
            : base("ViewCustomer", "View Customer", cartUid, sessionKey)
        {
        }
    }

    public class frmCheckInventory : frmSnippet
    {
        public frmCheckInventory(string cartUid, string sessionKey)
            : base("CheckInventory", "Check Inventory", cartUid, sessionKey)
        {
        }
    }

    /// <summary>
    /// Turns the cart into an order; on closing the cart is read back and its prices and
    /// discounts written to the sale.
    /// </summary>
    public class frmCreateOrder : frmSnippet
    {
        private readonly CalculateTransaction _calTransaction;

        public frmCreateOrder(CalculateTransaction calTransaction, string cartUid, string sessionKey)
            : base("CreateOrder", "Create Order", cartUid, sessionKey)
        {
            _calTransaction = calTransaction;
        }

        protected override void OnSnippetClosing()
        {
            _calTransaction.SetCalculatedCartDiscounts(Transaction, GetCart());
        }
    }
}
