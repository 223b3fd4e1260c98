/*
 * Gift card dialogs that share one layout and one flow. The base form builds the controls, starts
 * a close timer, makes sure a card number was typed and then calls the subclass's Apply, showing
 * and logging anything Apply throws. Each subclass gives the title, prompt, button text and an
 * optional preset amount, and works through CardNumber, TryGetAmount, ShowMessage and
 * NewPaymentEngine. The balance and tender dialogs ask the payment engine for the card's balance.
 * The tender, refund and load dialogs write the card number onto the sale's tender entry or item
 * and close.
 */
using RetailHero.POS.Core.Shared.Contracts.Models;
using RMHExtension.Helpers;
using RMHExtension.PaymentEngine;
using RMHExtension.Provider;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RMHExtension
{
    /// <summary>
    /// A lorlaVel gift card number, typed or swiped (a swipe submits at once), with an amount
    /// where the dialog takes one. Apply does the dialog's work; Cancel, or five minutes, closes it
    /// without any.
    /// </summary>
    public abstract class frmGiftCardEntry : Form
    {
        private Label lblCardNumber;
        private TextBox txtCardNumber;
        private Label lblAmount;
        private TextBox txtAmount;
        private Label lblMessage;
        private Button applyBtn;
        private Button cancelBtn;

        protected readonly ConfigurationHelper Configuration = ConfigurationHelper.Instance;

        protected frmGiftCardEntry(string title, string prompt, string applyText, decimal? amount)
        {
            // 300000 ms is the five-minute limit. Disposing the timer on FormClosed stops it from
            // ticking again after the dialog has gone.
            var timer = new Timer { Interval = 300000 };
            timer.Tick += (sender, e) => Close();
            timer.Start();
            FormClosed += (_, _) => timer.Dispose();
            InitializeComponent();
            Text = title;
            lblCardNumber.Text = prompt;
            applyBtn.Text = applyText;
            // A null amount hides both the amount label and its box, which is how the balance and
            // load dialogs ask for a card number only.
            lblAmount.Visible = txtAmount.Visible = amount.HasValue;
            // The amount is rounded to cents before it is shown. Decimal rounding goes to even, so
            // 12.345 shows as 12.34 and 12.355 as 12.36.
            txtAmount.Text = amount.HasValue ? Math.Round(amount.Value, 2).ToString() : string.Empty;
            SwipeCapture.Attach(txtCardNumber, applyBtn);
        }

        /// <summary>
        /// The number is trimmed, so a number that is only spaces counts as empty when Apply is
        /// clicked.
        /// </summary>
        protected string CardNumber => txtCardNumber.Text.Trim();

        protected void ShowMessage(string message)
        {
            lblMessage.Text = message;
        }

        /// <summary>The amount entered, if it is a number above zero; otherwise the message says so.</summary>
        protected bool TryGetAmount(out decimal amount)
        {
            // Text that is not a number, 0 and negatives all fail this check. On a failed parse
            // the out value is 0.
            if (decimal.TryParse(txtAmount.Text, out amount) && amount > 0)
                return true;
            ShowMessage("Please enter an amount greater than 0.");
            return false;
        }

        protected PaymentEngineConnector NewPaymentEngine()
        {
            // A new connector is made on every call, from the login domain and access key held in
            // the shared configuration, plus two empty strings.
            return new PaymentEngineConnector(Configuration.LOGIN_DOMAIN, Configuration.ACCESS_KEY, string.Empty, string.Empty);
        }

        protected abstract void Apply();

        private void applyBtn_Click(object sender, EventArgs e)
        {
            // This check runs before Apply, so no subclass has to handle a blank card number.
            if (string.IsNullOrEmpty(CardNumber))
            {
                ShowMessage("Please enter the gift card number.");
                return;
            }
            try
            {
                Apply();
            }
            catch (Exception ex)
            {
                // The exception's text, with every "Type='0'" removed, goes on the dialog, and the
                // error is logged under the subclass's name. The dialog stays open so the cashier
                // can try again.
                ShowMessage(ex.Message.Replace("Type='0'", string.Empty));
                ReportLogHelper.Logger.LogErrorEx(ex, $"**** {GetType().Name} Apply FAILURE:");
            }
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblCardNumber = new Label();
            this.txtCardNumber = new TextBox();
            this.lblAmount = new Label();
            this.txtAmount = new TextBox();
            this.lblMessage = new Label();
            this.applyBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            // 
            // lblCardNumber
            // 
            this.lblCardNumber.Location = new Point(16, 16);
            this.lblCardNumber.Name = "lblCardNumber";
            this.lblCardNumber.Size = new Size(420, 20);
            this.lblCardNumber.TabIndex = 0;
            // 
            // txtCardNumber
            // 
            this.txtCardNumber.Location = new Point(16, 40);
            this.txtCardNumber.Name = "txtCardNumber";
            this.txtCardNumber.Size = new Size(420, 24);
            this.txtCardNumber.TabIndex = 1;
            // 
            // lblAmount
            // 
            this.lblAmount.Location = new Point(16, 74);
            this.lblAmount.Name = "lblAmount";
            this.lblAmount.Size = new Size(420, 20);
            this.lblAmount.TabIndex = 2;
            this.lblAmount.Text = "Amount:";
            // 
            // txtAmount
            // 
            this.txtAmount.Location = new Point(16, 98);
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.Size = new Size(200, 24);
            this.txtAmount.TabIndex = 3;
            // 
            // lblMessage
            // 
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(16, 132);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(420, 40);
            this.lblMessage.TabIndex = 4;
            // 
            // applyBtn
            // 
            this.applyBtn.Location = new Point(250, 180);
            this.applyBtn.Name = "applyBtn";
            this.applyBtn.Size = new Size(90, 32);
            this.applyBtn.TabIndex = 5;
            this.applyBtn.Click += new EventHandler(this.applyBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new Point(346, 180);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(90, 32);
            this.cancelBtn.TabIndex = 6;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.Click += new EventHandler(this.cancelBtn_Click);
            // 
            // frmGiftCardEntry
            // 
            this.AcceptButton = this.applyBtn;
            this.CancelButton = this.cancelBtn;
            this.BackColor = Color.White;
            this.ClientSize = new Size(452, 226);
            this.Controls.Add(this.lblCardNumber);
            this.Controls.Add(this.txtCardNumber);
            this.Controls.Add(this.lblAmount);
            this.Controls.Add(this.txtAmount);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.applyBtn);
            this.Controls.Add(this.cancelBtn);
            this.Font = new Font("Roboto", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGiftCardEntry";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Looks up a gift card's balance.
    /// </summary>
    public class frmbLoyalCheckGiftCardBalance : frmGiftCardEntry
    {
        public frmbLoyalCheckGiftCardBalance()
            : base("lorlaVel Gift Card Balance", "Gift Card Number:", "Check Balance", null)
        {
        }

        protected override void Apply()
        {
            // No tender code is passed here. A null response means the service could not be
            // reached. Any status other than Approved shows the service's own message.
            var response = NewPaymentEngine().GetCardBalance(CardNumber, TenderResolver.CodeToSend(null, true));
            if (response == null)
                ShowMessage("Service unavailable. Please try again later.");
            else if (response.Status == CardRequestStatus.Approved)
                ShowMessage("Available Balance: $" + Math.Round(response.AvailableBalance, 2));
            else
                ShowMessage(response.Message);
        }
    }

    /// <summary>
    /// Pays with a gift card: the card must hold the amount, which may not exceed the amount due.
    /// The card number and amount go on the tender entry; the card is redeemed when the sale
    /// completes.
    /// </summary>
    public class frmbLoyalGiftCardTender : frmGiftCardEntry
    {
        private readonly ITenderEntry _tenderEntry;
        private readonly ITransaction _transaction;

        /// <summary>
        /// The sale comes from the POS service provider, and its balance due is shown as the
        /// starting amount.
        /// </summary>
        public frmbLoyalGiftCardTender(ITenderEntry tenderEntry)
            : this(tenderEntry, (ITransaction)RetailHero.POS.Core.Shared.Services.ServiceProvider.Instance.GetService(typeof(ITransaction)))
        {
        }

        private frmbLoyalGiftCardTender(ITenderEntry tenderEntry, ITransaction transaction)
            : base("lorlaVel Gift Card Tender", "Gift Card Number:", "Apply", transaction.Transaction_Balance)
        {
            _tenderEntry = tenderEntry;
            _transaction = transaction;
        }

        protected override void Apply()
        {
            decimal amount;
            if (!TryGetAmount(out amount))
                return;
            // The amount is checked against the balance due before any service call. With 20.00
            // due, an entry of 25 stops here.
            if (amount > _transaction.Transaction_Balance)
            {
                ShowMessage("Entered amount exceeds transaction amount due of $" + Math.Round(_transaction.Transaction_Balance, 2));
                return;
            }
            // Only the balance is read here, using the code of the tender being paid.
            var response = NewPaymentEngine().GetCardBalance(CardNumber, TenderResolver.CodeToSend(_tenderEntry.Tender?.Code, true));
            if (response == null)
                ShowMessage("Service unavailable. Please try again later.");
            else if (response.Status != CardRequestStatus.Approved)
                ShowMessage(response.Message);
            else if (response.AvailableBalance < amount)
                ShowMessage("Entered amount exceeds available balance of $" + Math.Round(response.AvailableBalance, 2));
            else
            {
                // The tender entry is written only after every check has passed. It is saved to
                // the sale, and then the dialog closes.
                _tenderEntry.CreditCardNumber = CardNumber;
                _tenderEntry.Amount = amount;
                _transaction.TenderEntry_Save(_tenderEntry);
                Close();
            }
        }
    }

    /// <summary>
    /// Refunds a return onto a gift card: the card number and amount go on the tender entry, and
    /// the card is credited when the sale completes.
    /// </summary>
    public class frmbLoyalRefundGiftCardTender : frmGiftCardEntry
    {
        private readonly ITransaction _transaction;
        private readonly ITenderEntry _tenderEntry;

        /// <summary>
        /// Math.Abs turns a negative balance, such as -15.50, into the 15.50 shown as the starting
        /// amount.
        /// </summary>
        public frmbLoyalRefundGiftCardTender(ITransaction transaction, ITenderEntry tenderEntry)
            : base("lorlaVel Gift Card Tender Return", "Gift Card Number to credit:", "Apply", Math.Abs(transaction.Transaction_Balance))
        {
            _transaction = transaction;
            _tenderEntry = tenderEntry;
        }

        protected override void Apply()
        {
            decimal amount;
            if (!TryGetAmount(out amount))
                return;
            // No balance lookup or cap applies here. Any card number and any amount above zero is
            // saved.
            _tenderEntry.CreditCardNumber = CardNumber;
            _tenderEntry.Amount = amount;
            _transaction.TenderEntry_Save(_tenderEntry);
            Close();
        }
    }

    /// <summary>
    /// Takes the number of the gift card that a gift card item sold (or returned) loads. It is
    /// kept on the line as "GC:" + number, which the completion of the sale reads.
    /// </summary>
    public class frmLoadGiftCardBalance : frmGiftCardEntry
    {
        private readonly ITransactionItem _item;

        /// <summary>
        /// The prompt shows the item's price rounded to cents.
        /// </summary>
        public frmLoadGiftCardBalance(ITransaction transaction, ITransactionItem item)
            : this(transaction, item, "Enter the gift card number to load with $" + Math.Round(item.Price, 2) + ".")
        {
        }

        public frmLoadGiftCardBalance(ITransaction transaction, ITransactionItem item, string prompt)
            : base("lorlaVel Gift Card", prompt, "OK", null)
        {
            _item = item;
        }

        protected override void Apply()
        {
            // A non-empty result is the reason the card cannot be loaded, and the dialog shows it.
            // Null or empty lets the load go ahead.
            string declined = new TransactionCompleteHelper().CheckLoadGiftCard(CardNumber);
            if (!string.IsNullOrEmpty(declined))
            {
                ShowMessage(declined);
                return;
            }
            // This replaces whatever comment the line already had.
            _item.Comment = "GC:" + CardNumber;
            Close();
        }
    }
}
