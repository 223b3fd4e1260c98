/*
 * A Windows Forms dialog puts a loyalty-balance amount on a selected tender entry of the current
 * POS transaction. In return mode it instead records a positive credit amount. The constructor
 * gets the transaction from the shared service provider and keeps a copy of its balance due. The
 * Load handler either prefills the refund amount or looks up the customer's loyalty balance and
 * prefills the smaller of that balance and the amount due. GetApplyCardBalance does the lookup: it
 * sets the availableBalance field and the balance and error labels, and Apply and Check Balance
 * may run it again before reading that field. Apply validates the entered text and, on success,
 * writes the amount to the tender entry, saves it through the transaction and closes; otherwise a
 * five-minute timer closes the dialog.
 */
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Contracts.Views;
using RMHExtension.Helpers;
using RMHExtension.PaymentEngine;
using RMHExtension.Provider;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Customer = lorlaVel.Connectors.LoyaltyEngine.Customer;


namespace RMHExtension
{
    public class frmbLoyalLoyaltyTender : Form
    {
        /// <summary>
        /// Balance from the payment engine, rounded to two places, minus any amount already on a
        /// loyalty tender in the transaction. It stays 0 until a lookup returns a non-zero balance.
        /// Declined, null or failed lookups leave the last value in place.
        /// </summary>
        private decimal availableBalance = 0;
        /// <summary>
        /// Copied once from Transaction_Balance in the constructor and never refreshed, so every
        /// check against it uses the balance due when the dialog opened.
        /// </summary>
        private decimal transactionAmountDue;
        /// <summary>
        /// True when the tender is captured for a return. Drives a behaviour that differs from normal
        /// tender capture:
        ///   - skip the loyalty-balance lookup
        ///   - prefill the apply field with the refund amount (transaction_balance is
        ///     negative for refunds; we want a positive amount to credit back)
        ///   - hide the check balance button
        ///   - relabel the heading
        /// </summary>
        private bool _isReturn = false;
        /// <summary>
        /// A new connector is created on each lookup that has a customer; it is null before the
        /// first one.
        /// </summary>
        PaymentEngineConnector paymentEngine;
        /// <summary>
        /// The entry whose Amount is written and saved on a successful apply. Its tender code also
        /// chooses the code sent with the balance request.
        /// </summary>
        private ITenderEntry _selectedTenderEntry;
        /// <summary>
        /// Only its Uid is read. A null customer or an empty Uid skips the balance request and
        /// shows the assign-customer label instead.
        /// </summary>
        private Customer _transactionCustomer;
        private ITransaction _transaction { get; set; }
        private ITransactionViewModel _transactionViewModel { get; set; }
        private IPOSMainWindow _mainWindow { get; set; }
        private ILayoutView _layoutView { get; set; }
        private readonly LoyaltyEngineServices _services = new LoyaltyEngineServices();
        private readonly ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;
        /// <summary>
        /// Set to the customer's Uid each time a lookup runs.
        /// </summary>
        private Guid customerUid = System.Guid.Empty;
        private readonly RetailHero.POS.Core.Shared.Services.ServiceProvider _serviceProvider = RetailHero.POS.Core.Shared.Services.ServiceProvider.Instance;

        private IContainer components = null;
        private Label lblCustomerNotAssigntoTran;
        private Label lblApplyBalanceError;
        private Label labAvailableBalanceVal;
        private Label lblAvailableBalance;
        private TextBox textApplyBalance;
        private Label lblApplyBalance;
        private Button applyBtn;
        private Button Cancel;
        private Button checkBalanceBtn;
        private Label availableBalanceVallbl;

        /// <summary>
        /// Only builds the controls; the transaction, tender entry and customer fields stay null
        /// with this overload.
        /// </summary>
        public frmbLoyalLoyaltyTender()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the arguments, then resolves each service only when the provider reports it
        /// registered; an unregistered service leaves its field null.
        /// </summary>
        public frmbLoyalLoyaltyTender(ITenderEntry selectedTenderEntry, Customer transactionCustomer, bool isReturn = false)
        {
            InitializeComponent();
            _selectedTenderEntry = selectedTenderEntry;
            _transactionCustomer = transactionCustomer;
            _isReturn = isReturn;
            
            if (_serviceProvider.IsRegistered(typeof(ITransaction)))
            {
                _transaction = (ITransaction)_serviceProvider.GetService(typeof(ITransaction));
            }
            if (_serviceProvider.IsRegistered(typeof(ITransactionViewModel)))
            {
                _transactionViewModel = (ITransactionViewModel)_serviceProvider.GetService(typeof(ITransactionViewModel));
            }
            if (_serviceProvider.IsRegistered(typeof(IPOSMainWindow)))
            {
                _mainWindow = (IPOSMainWindow)_serviceProvider.GetService(typeof(IPOSMainWindow));
            }
            // Snapshot taken here; later changes to the transaction's balance are not seen by the
            // Apply checks.
            transactionAmountDue = _transaction.Transaction_Balance;
        }
        /// <summary>
        /// Cancel Button Click and Close Form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, EventArgs e)
        {
            // Closes without saving, so the tender entry keeps whatever Amount it already had.
            Close();
        }


        /// <summary>
        /// Set Selected Loylaty Amount in Tender Entry
        ///     and save transaction tenderentry
        ///     and close current form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applyBtn_Click(object sender, EventArgs e)
        {
            // Any exception from the lookup, the parse or the save is logged below. No message is
            // shown to the cashier, and the dialog stays open.
            try
            {
                // Return / refund path: skip the lorlaVel balance lookup entirely (the
                // refund doesn't depend on customer balance) and just persist the
                // entered amount on the tender entry. The amount is positive because
                // it represents the loyalty credit being issued back to the customer.
                if (_isReturn)
                {
                    // The || chain short-circuits, so decimal.Parse runs only after the text has
                    // matched the pattern and is non-empty. "0" is rejected explicitly, and "0.00"
                    // is rejected by the <= 0 test.
                    if (!TextApplyBalance_TextChanged()
                        || string.IsNullOrEmpty(textApplyBalance.Text)
                        || textApplyBalance.Text == "0"
                        || decimal.Parse(textApplyBalance.Text) <= 0)
                    {
                        // Red is set here because Load made this label gray to show the return
                        // hint.
                        lblApplyBalanceError.ForeColor = System.Drawing.Color.Red;
                        lblApplyBalanceError.Text = "Please enter an amount greater than 0.";
                        return;
                    }
                    // In return mode the amount is not compared with any balance or amount due;
                    // the validated positive value is written as entered.
                    _selectedTenderEntry.Amount = decimal.Parse(textApplyBalance.Text);
                    _transaction.TenderEntry_Save(_selectedTenderEntry);
                    Close();
                    return;
                }

                // A fresh lookup runs first, so the comparisons below use a balance that accounts
                // for loyalty tenders added since Load. A branch below that sets a message
                // replaces any text the lookup wrote.
                GetApplyCardBalance();
                // The branches are tested in order and at most one runs. Pattern failure, empty
                // text and "0" are reported before any balance test.
                if (!TextApplyBalance_TextChanged())
                {
                    lblApplyBalanceError.Text = "Please enter valid(amount) integer number.";
                }
                else if (!string.IsNullOrEmpty(textApplyBalance.Text) && decimal.Parse(textApplyBalance.Text) < 0)
                {
                    lblApplyBalanceError.Text = "Please enter an amount greater than 0.";
                }
                else if (string.IsNullOrEmpty(textApplyBalance.Text))
                {
                    lblApplyBalanceError.Text = "Please enter an amount greater than 0.";
                }
                else if (textApplyBalance.Text == "0")
                {
                    lblApplyBalanceError.Text = "Please enter an amount greater than 0.";
                }
                else if (!string.IsNullOrEmpty(textApplyBalance.Text) && availableBalance == 0 && decimal.Parse(textApplyBalance.Text) != 0)
                {
                    ApplyAllAvailableBalance();
                }
                else if (!string.IsNullOrEmpty(textApplyBalance.Text) && decimal.Parse(textApplyBalance.Text) != 0 && availableBalance >= decimal.Parse(textApplyBalance.Text) && decimal.Parse(textApplyBalance.Text) > transactionAmountDue)
                {
                    if (decimal.Parse(textApplyBalance.Text) > transactionAmountDue)
                    {
                        lblApplyBalanceError.Text = "Entered amount exceeds transaction amount due of $" + Math.Round(transactionAmountDue, 2);
                    }
                    else if (decimal.Parse(textApplyBalance.Text) > availableBalance)
                    {
                        lblApplyBalanceError.Text = "Entered amount exceeds available balance of $" + Math.Round(availableBalance, 2);
                    }
                }
                else if (availableBalance > 0 && !string.IsNullOrEmpty(textApplyBalance.Text) && decimal.Parse(textApplyBalance.Text) != 0 && availableBalance >= decimal.Parse(textApplyBalance.Text))
                {
                    _selectedTenderEntry.Amount = decimal.Parse(textApplyBalance.Text);
                    _transaction.TenderEntry_Save(_selectedTenderEntry);
                    Close();
                }
                else if (decimal.Parse(textApplyBalance.Text) > transactionAmountDue)
                {
                    lblApplyBalanceError.Text = "Entered amount exceeds transaction amount due of $" + Math.Round(transactionAmountDue, 2);
                }
                else if (decimal.Parse(textApplyBalance.Text) > availableBalance)
                {
                    lblApplyBalanceError.Text = "Entered amount exceeds available balance of $" + Math.Round(availableBalance, 2);
                }
            }
            catch (Exception ex)
            {
                // Only the outer and one inner message are logged; deeper inner exceptions are
                // not.
                ReportLogHelper.Logger.LogError($"**** frmbLoyalLoyaltyTender applyBtn_Click FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** frmbLoyalLoyaltyTender applyBtn_Click FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }
        }

        /// <summary>
        /// Apply All Availablae Loyalty balance in Loyalty tender amount
        /// </summary>
        private void ApplyAllAvailableBalance()
        {
            // Saves only when the amount is at most the amount due, the balance is non-zero and
            // the balance covers the amount. Otherwise the amount-due message takes priority over
            // the balance message. Example: due 30, balance 25, entered 28 gives the balance
            // message.
            try
            {
                // The lookup is repeated only when a cart id is recorded; otherwise the balance
                // from the previous lookup is used.
                if (!string.IsNullOrEmpty(TransactionDictionary.TransactionCartId))
                {
                    GetApplyCardBalance();
                }
                if (!string.IsNullOrEmpty(textApplyBalance.Text) && decimal.Parse(textApplyBalance.Text) <= transactionAmountDue && availableBalance != 0 && availableBalance >= decimal.Parse(textApplyBalance.Text))
                {
                    _selectedTenderEntry.Amount = decimal.Parse(textApplyBalance.Text);
                    _transaction.TenderEntry_Save(_selectedTenderEntry);
                    Close();
                }
                else if (decimal.Parse(textApplyBalance.Text) > transactionAmountDue)
                {
                    lblApplyBalanceError.Text = "Entered amount exceeds transaction amount due of $" + Math.Round(transactionAmountDue, 2);
                }
                else if (decimal.Parse(textApplyBalance.Text) > availableBalance)
                {
                    lblApplyBalanceError.Text = "Entered amount exceeds available balance of $" + Math.Round(availableBalance, 2);
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** frmbLoyalLoyaltyTender ApplyAllAvailableBalance FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** frmbLoyalLoyaltyTender ApplyAllAvailableBalance FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }
        }

        /// <summary>
        /// Check Customer Loyalty Balance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBalanceBtn_Click(object sender, EventArgs e)
        {
            // Clears any earlier message so only text written by this lookup remains.
            lblApplyBalanceError.Text = string.Empty;
            // Without a cart id the button does nothing, not even a message.
            if (!string.IsNullOrEmpty(TransactionDictionary.TransactionCartId))
            {
                // The labels are shown but disabled, so they render grayed.
                lblAvailableBalance.Enabled = false;
                lblAvailableBalance.Visible = true;

                availableBalanceVallbl.Enabled = false;
                availableBalanceVallbl.Visible = true;

                GetApplyCardBalance();
                // Only a positive balance gets the dollar sign. A zero or negative result, e.g. a
                // loyalty tender already larger than the balance, is shown as a bare number.
                // Example: balance 50 with 20 already tendered shows 30 with a $ prefix.
                availableBalanceVallbl.Text = availableBalance > 0 ? string.Format("${0}", availableBalance.ToString()) : availableBalance.ToString();
            }
        }
        /// <summary>
        /// Load event for frmbLoyalLoyaltyTender 
        /// Calls GetApplyCardBalance and prepopulates the apply text with the smaller value
        /// between available balance and transaction amount due, or 0 if either of them is 0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmbLoyalLoyaltyTender_Load(object sender, EventArgs e)
        {
            // Timeout dialog after 5 minutes
            var timer = new System.Windows.Forms.Timer { Interval = 300000 };
            // Attaching Tick after Start is harmless because the first tick is 300000 ms away.
            // Disposing the timer on FormClosed stops it.
            timer.Start();
            timer.Tick += Ticks;
            FormClosed += (_, _) => timer.Dispose();

            // The balance labels are hidden until a lookup shows them, and the customer warning
            // until a lookup without a customer shows it.
            this.lblAvailableBalance.Enabled = true;
            this.lblAvailableBalance.Visible = false;

            this.availableBalanceVallbl.Enabled = true;
            this.availableBalanceVallbl.Visible = false;

            this.lblCustomerNotAssigntoTran.Enabled = true;
            this.lblCustomerNotAssigntoTran.Visible = false;


            // Clears the designer text "Available Balance:" that this error label starts with.
            lblApplyBalanceError.Text = "";

            // Return path: skip the balance lookup. The refund doesn't depend on the
            // customer's available loyalty balance.
            if (_isReturn)
            {
                this.Text = "lorlaVel Loyalty Tender Return";
                lblApplyBalance.Text = "Enter Loyalty Credit Amount:";
                // Gray marks this as a hint; a validation error in Apply turns the label red.
                lblApplyBalanceError.ForeColor = System.Drawing.Color.Gray;
                lblApplyBalanceError.Text = "A positive value will credit this amount back to the customer's loyalty account.";
                // Transaction_Balance is negative for refunds - we want a positive
                // amount we can write to the tender entry.
                textApplyBalance.Text = Math.Abs(Math.Round(_transaction.Transaction_Balance, 2)).ToString();
                // Hiding the button stops Check Balance from running a lookup in return mode.
                checkBalanceBtn.Visible = false;
                return;
            }

            // The lookup sets availableBalance and may write an error or the customer warning
            // before the prefill below.
            GetApplyCardBalance();

            ReportLogHelper.LogLocal(
                $"frmbLoyalLoyaltyTender: availableBalance={availableBalance}, transactionAmountDue={transactionAmountDue}, " +
                $"Transaction_Balance={_transaction.Transaction_Balance}, Transaction_Total={_transaction.Transaction_Total}, " +
                $"customerUid={(_transactionCustomer == null ? "<null customer>" : _transactionCustomer.Uid.ToString())}, " +
                $"TENDERCODE='{_configurationHelper.TENDERCODE}'");

            // Prefills the smaller of balance and amount due. Balance 50 and due 30 prefill 30;
            // balance 20 and due 30 prefill 20.
            if (availableBalance != 0 && transactionAmountDue != 0 && availableBalance >= transactionAmountDue)
            {
                textApplyBalance.Text = Math.Round(transactionAmountDue, 2).ToString();
            }
            else if (availableBalance != 0 && transactionAmountDue != 0 && transactionAmountDue > availableBalance)
            {
                textApplyBalance.Text = Math.Round(availableBalance, 2).ToString();
            }
            else if (availableBalance == 0 || transactionAmountDue == 0)
            {
                // A zero on either side prefills "0", which Apply rejects, so the cashier has to
                // type an amount.
                textApplyBalance.Text = "0";
            }
        }
        /// <summary>
        /// Check amount must be a number with up to 3 decimal places
        /// </summary>
        /// <returns></returns>
        private bool TextApplyBalance_TextChanged()
        {
            // Accepts up to ten integer digits and an optional fraction of one to three digits. No
            // sign, leading dot or percent sign is allowed, so "-5", ".5", "5%" and empty text
            // fail, while "12.345" passes. Despite the name, this is a plain validator called
            // from Apply, not a TextChanged handler.
            bool isValid = System.Text.RegularExpressions.Regex.IsMatch(textApplyBalance.Text.ToString(), @"^[0-9]\d{0,9}(\.\d{1,3})?$");
            if (isValid)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Dialog Time out after 5 minutes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ticks(object sender, EventArgs e)
        {
            // Timeout closes without saving, the same as Cancel.
            Close();
        }
        /// <summary>
        /// GetApplyCardBalance calls lorlaVel API to get gift card and loyalty balance.
        /// Show Appropriate error messages if API returns false.
        /// </summary>
        private void GetApplyCardBalance()
        {
            // Returns nothing. Results reach callers only through availableBalance and the label
            // texts and visibility, so callers read the field after calling.
            try
            {
                // Without a usable customer no request is made; the warning appears only when an
                // amount is actually due.
                if (_transactionCustomer != null && _transactionCustomer.Uid != Guid.Empty)
                {
                    // Login domain and access key come from the shared configuration for each
                    // request.
                    paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                    customerUid = _transactionCustomer.Uid;
                    // The null-conditional chain passes null to the resolver when the tender entry
                    // or its tender is missing.
                    var loyalBalanceTenderCode = Helpers.TenderResolver.CodeToSend(_selectedTenderEntry?.Tender?.Code);
                    CardResponse cardBalanceResponse =
                        paymentEngine.GetCardBalance(string.Empty, loyalBalanceTenderCode, _transactionCustomer.Uid);

                    // Diagnostic log of the tender code sent and the raw response.
                    Helpers.ReportLogHelper.LogLocal(
                        cardBalanceResponse == null
                        ? $"GetApplyCardBalance: GetCardBalance returned NULL for tenderCode='{loyalBalanceTenderCode}', customerUid={_transactionCustomer.Uid}, target={paymentEngine.DiagnosticTarget}"
                        : $"GetApplyCardBalance: Status={cardBalanceResponse.Status}, Message='{cardBalanceResponse.Message}', " +
                          $"AvailableBalance={cardBalanceResponse.AvailableBalance}, CurrentBalance={cardBalanceResponse.CurrentBalance}, " +
                          $"tenderCode='{loyalBalanceTenderCode}', rmhTender='{_selectedTenderEntry?.Tender?.Code}', " +
                          $"customerUid={_transactionCustomer.Uid}, target={paymentEngine.DiagnosticTarget}");

                    if (cardBalanceResponse != null)
                    {
                        // A non-zero balance is rounded and stored first, then reduced by the
                        // amount on the first loyalty tender in the transaction. Example: engine
                        // balance 100 with 40 already tendered leaves 60. The labels are shown
                        // only in that reduced case.
                        if (cardBalanceResponse.AvailableBalance != 0)
                        {
                            availableBalance = Math.Round(cardBalanceResponse.AvailableBalance, 2);
                            // The collection is copied into a List so Find can return the first
                            // matching entry.
                            var tenders = new System.Collections.Generic.List<ITenderEntry>(_transaction.TenderEntryCollection);
                            var loyaltyTender = tenders.Find(t => Helpers.TenderResolver.IsLoyaltyTender(t.Tender.Code));
                            if (loyaltyTender != null && loyaltyTender.Amount > 0)
                            {
                                availableBalance = availableBalance - loyaltyTender.Amount;
                                availableBalance = Math.Round(availableBalance, 2);
                                lblAvailableBalance.Enabled = false;
                                lblAvailableBalance.Visible = true;

                                availableBalanceVallbl.Text = availableBalance > 0 ? string.Format("${0}", availableBalance.ToString()) : availableBalance.ToString();
                                availableBalanceVallbl.Enabled = false;
                                availableBalanceVallbl.Visible = true;
                            }
                        }
                        else if (cardBalanceResponse.AvailableBalance == 0 && cardBalanceResponse.Status == CardRequestStatus.Success)
                        {
                            availableBalance = 0;
                            // A 350-pixel maximum width with zero height plus AutoSize makes long
                            // messages wrap instead of widening the label.
                            lblApplyBalanceError.MaximumSize = new System.Drawing.Size(350, 0);
                            lblApplyBalanceError.AutoSize = true;
                            lblApplyBalanceError.Text = !string.IsNullOrEmpty(cardBalanceResponse.Message) && cardBalanceResponse.Message.StartsWith("Current balance is $0.00") ? "Available balance is $0.00." : (string.IsNullOrEmpty(cardBalanceResponse.Message) ? "Please check tender configurations in master setting." : cardBalanceResponse.Message);
                            lblApplyBalanceError.Text = !string.IsNullOrEmpty(cardBalanceResponse.Message) && cardBalanceResponse.Message.StartsWith("Invalid: Gift number () was not found.") ? "Please check tender configurations in master setting." : lblApplyBalanceError.Text;
                            // Normalize the success-message-with-zero-balance case so it doesn't show the
                            // raw "Approved" string to the customer.
                            lblApplyBalanceError.Text = !string.IsNullOrEmpty(cardBalanceResponse.Message) && cardBalanceResponse.Message.Equals("Approved") ? "Available balance is $0.00." : lblApplyBalanceError.Text;

                            lblAvailableBalance.Visible = false;
                            lblAvailableBalance.Enabled = false;

                            availableBalanceVallbl.Visible = false;
                            availableBalanceVallbl.Enabled = false;

                        }
                        else if (cardBalanceResponse.Status == CardRequestStatus.Declined)
                        {
                            lblApplyBalanceError.MaximumSize = new System.Drawing.Size(350, 0);
                            lblApplyBalanceError.AutoSize = true;
                            lblApplyBalanceError.Text = cardBalanceResponse.Message;
                            lblApplyBalanceError.Text = !string.IsNullOrEmpty(cardBalanceResponse.Message) && cardBalanceResponse.Message.StartsWith("Invalid: Gift number () was not found.") ? "Please check tender configurations in master setting." : cardBalanceResponse.Message;

                            lblAvailableBalance.Visible = false;
                            lblAvailableBalance.Enabled = false;

                            availableBalanceVallbl.Visible = false;
                            availableBalanceVallbl.Enabled = false;
                        }
                        else
                        {
                            // Generic fallback for any other non-OK status. Tells the cashier
                            // what actually happened.
                            lblApplyBalanceError.MaximumSize = new System.Drawing.Size(350, 0);
                            lblApplyBalanceError.AutoSize = true;
                            lblApplyBalanceError.ForeColor = System.Drawing.Color.Red;
                            lblApplyBalanceError.Visible = true;
                            // The status is appended in both cases, so the cashier sees which
                            // non-success status came back.
                            lblApplyBalanceError.Text = string.IsNullOrWhiteSpace(cardBalanceResponse.Message)
                                ? $"lorlaVel could not read the loyalty balance (status: {cardBalanceResponse.Status}). Check the Loyalty Tender Code in lorlaVel Master Settings."
                                : $"{cardBalanceResponse.Message} (status: {cardBalanceResponse.Status})";

                            lblAvailableBalance.Visible = false;
                            lblAvailableBalance.Enabled = false;

                            availableBalanceVallbl.Visible = false;
                            availableBalanceVallbl.Enabled = false;
                        }
                    }
                    else
                    {
                        // A null response changes neither availableBalance nor label visibility.
                        lblApplyBalanceError.Text = "Service unavailable. Please try again later.";
                    }
                }
                else
                {
                    if (transactionAmountDue != 0)
                    {
                        lblCustomerNotAssigntoTran.Enabled = false;
                        lblCustomerNotAssigntoTran.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A "Tender Code" error disables Apply and Check Balance and hides the amount
                // input, leaving Cancel or the timeout as the only exits. Other exceptions are
                // only logged.
                if (!string.IsNullOrEmpty(ex.Message) && ex.Message.StartsWith("Tender Code"))
                {
                    lblApplyBalanceError.MaximumSize = new System.Drawing.Size(350, 0);
                    lblApplyBalanceError.AutoSize = true;
                    lblApplyBalanceError.Visible = true;
                    // The fragment Type='0' is removed from the text shown to the cashier.
                    lblApplyBalanceError.Text = ex.Message.Replace("Type='0'", string.Empty);
                    checkBalanceBtn.Enabled = false;
                    applyBtn.Enabled = false;
                    lblApplyBalance.Visible = false;
                    textApplyBalance.Visible = false;
                }
                ReportLogHelper.Logger.LogError($"**** frmbLoyalLoyaltyTender GetApplyCardBalance FAILURE:  Exception Error = {ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** frmbLoyalLoyaltyTender GetApplyCardBalance FAILURE:  InnerException Error = {ex.InnerException.Message}");
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates a components container, so here the base call does
            // the disposing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the controls, loads the icon from resources, and wires the Apply,
        /// Cancel and Check Balance clicks and the Load event that drives the lookup and prefill.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmbLoyalLoyaltyTender));
            this.lblCustomerNotAssigntoTran = new System.Windows.Forms.Label();
            this.lblApplyBalanceError = new System.Windows.Forms.Label();
            this.labAvailableBalanceVal = new System.Windows.Forms.Label();
            this.lblAvailableBalance = new System.Windows.Forms.Label();
            this.textApplyBalance = new System.Windows.Forms.TextBox();
            this.lblApplyBalance = new System.Windows.Forms.Label();
            this.applyBtn = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.checkBalanceBtn = new System.Windows.Forms.Button();
            this.availableBalanceVallbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblCustomerNotAssigntoTran
            // 
            this.lblCustomerNotAssigntoTran.AutoSize = true;
            this.lblCustomerNotAssigntoTran.Font = new System.Drawing.Font("Roboto", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCustomerNotAssigntoTran.ForeColor = System.Drawing.Color.Red;
            this.lblCustomerNotAssigntoTran.Location = new System.Drawing.Point(16, 161);
            this.lblCustomerNotAssigntoTran.Name = "lblCustomerNotAssigntoTran";
            this.lblCustomerNotAssigntoTran.Size = new System.Drawing.Size(333, 16);
            this.lblCustomerNotAssigntoTran.TabIndex = 62;
            this.lblCustomerNotAssigntoTran.Text = "Please assign customer to transaction using lorlaVel snippet.";
            // 
            // lblApplyBalanceError
            // 
            this.lblApplyBalanceError.AutoSize = true;
            this.lblApplyBalanceError.Font = new System.Drawing.Font("Roboto", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblApplyBalanceError.ForeColor = System.Drawing.Color.Red;
            this.lblApplyBalanceError.Location = new System.Drawing.Point(16, 128);
            this.lblApplyBalanceError.Name = "lblApplyBalanceError";
            this.lblApplyBalanceError.Size = new System.Drawing.Size(108, 16);
            this.lblApplyBalanceError.TabIndex = 61;
            this.lblApplyBalanceError.Text = "Available Balance:";
            // 
            // labAvailableBalanceVal
            // 
            this.labAvailableBalanceVal.AutoSize = true;
            this.labAvailableBalanceVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labAvailableBalanceVal.Location = new System.Drawing.Point(258, 101);
            this.labAvailableBalanceVal.Name = "labAvailableBalanceVal";
            this.labAvailableBalanceVal.Size = new System.Drawing.Size(0, 17);
            this.labAvailableBalanceVal.TabIndex = 60;
            // 
            // lblAvailableBalance
            // 
            this.lblAvailableBalance.AutoSize = true;
            this.lblAvailableBalance.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAvailableBalance.ForeColor = System.Drawing.Color.Gray;
            this.lblAvailableBalance.Location = new System.Drawing.Point(82, 100);
            this.lblAvailableBalance.Margin = new System.Windows.Forms.Padding(0);
            this.lblAvailableBalance.Name = "lblAvailableBalance";
            this.lblAvailableBalance.Size = new System.Drawing.Size(112, 18);
            this.lblAvailableBalance.TabIndex = 59;
            this.lblAvailableBalance.Text = "Available Balance:";
            // 
            // textApplyBalance
            // 
            this.textApplyBalance.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textApplyBalance.Location = new System.Drawing.Point(208, 48);
            this.textApplyBalance.Margin = new System.Windows.Forms.Padding(0);
            this.textApplyBalance.Name = "textApplyBalance";
            this.textApplyBalance.Size = new System.Drawing.Size(167, 25);
            this.textApplyBalance.TabIndex = 58;
            // 
            // lblApplyBalance
            // 
            this.lblApplyBalance.AutoSize = true;
            this.lblApplyBalance.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblApplyBalance.ForeColor = System.Drawing.Color.Gray;
            this.lblApplyBalance.Location = new System.Drawing.Point(16, 55);
            this.lblApplyBalance.Margin = new System.Windows.Forms.Padding(0);
            this.lblApplyBalance.Name = "lblApplyBalance";
            this.lblApplyBalance.Size = new System.Drawing.Size(178, 18);
            this.lblApplyBalance.TabIndex = 57;
            this.lblApplyBalance.Text = "Enter Loyalty Tender Amount:";
            // 
            // applyBtn
            // 
            this.applyBtn.BackColor = System.Drawing.Color.White;
            this.applyBtn.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.applyBtn.ForeColor = System.Drawing.Color.Gray;
            this.applyBtn.Location = new System.Drawing.Point(474, 71);
            this.applyBtn.Name = "applyBtn";
            this.applyBtn.Size = new System.Drawing.Size(174, 49);
            this.applyBtn.TabIndex = 56;
            this.applyBtn.Text = "Apply";
            this.applyBtn.UseVisualStyleBackColor = false;
            this.applyBtn.Click += new System.EventHandler(this.applyBtn_Click);
            // 
            // Cancel
            // 
            this.Cancel.BackColor = System.Drawing.Color.White;
            this.Cancel.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cancel.ForeColor = System.Drawing.Color.Gray;
            this.Cancel.Location = new System.Drawing.Point(474, 128);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(174, 49);
            this.Cancel.TabIndex = 55;
            this.Cancel.Text = "Cancel ";
            this.Cancel.UseVisualStyleBackColor = false;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // checkBalanceBtn
            // 
            this.checkBalanceBtn.BackColor = System.Drawing.Color.White;
            this.checkBalanceBtn.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBalanceBtn.ForeColor = System.Drawing.Color.Gray;
            this.checkBalanceBtn.Location = new System.Drawing.Point(474, 15);
            this.checkBalanceBtn.Name = "checkBalanceBtn";
            this.checkBalanceBtn.Size = new System.Drawing.Size(174, 49);
            this.checkBalanceBtn.TabIndex = 54;
            this.checkBalanceBtn.Text = "Check Balance";
            this.checkBalanceBtn.UseVisualStyleBackColor = false;
            this.checkBalanceBtn.Click += new System.EventHandler(this.checkBalanceBtn_Click);
            // 
            // availableBalanceVallbl
            // 
            this.availableBalanceVallbl.AutoSize = true;
            this.availableBalanceVallbl.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.availableBalanceVallbl.ForeColor = System.Drawing.Color.Gray;
            this.availableBalanceVallbl.Location = new System.Drawing.Point(205, 100);
            this.availableBalanceVallbl.Margin = new System.Windows.Forms.Padding(0);
            this.availableBalanceVallbl.Name = "availableBalanceVallbl";
            this.availableBalanceVallbl.Size = new System.Drawing.Size(15, 18);
            this.availableBalanceVallbl.TabIndex = 63;
            this.availableBalanceVallbl.Text = "0";
            // 
            // frmbLoyalLoyaltyTender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(654, 197);
            this.Controls.Add(this.availableBalanceVallbl);
            this.Controls.Add(this.lblCustomerNotAssigntoTran);
            this.Controls.Add(this.lblApplyBalanceError);
            this.Controls.Add(this.labAvailableBalanceVal);
            this.Controls.Add(this.lblAvailableBalance);
            this.Controls.Add(this.textApplyBalance);
            this.Controls.Add(this.lblApplyBalance);
            this.Controls.Add(this.applyBtn);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.checkBalanceBtn);
            this.Font = new System.Drawing.Font("Roboto", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmbLoyalLoyaltyTender";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "lorlaVel Loyalty Tender";
            this.Load += new System.EventHandler(this.frmbLoyalLoyaltyTender_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
