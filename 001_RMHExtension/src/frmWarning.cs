/*
 * Plain message boxes that close with OK. The base form shows the text it is given in a fixed
 * white dialog that stays on top. Each subclass only supplies its own wording, and the loyalty
 * balance one also sets its own title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RMHExtension
{
    /// <summary>
    /// A lorlaVel message for the cashier, closed with OK.
    /// </summary>
    public class frmWarning : Form
    {
        private Label lblMessage;
        private Button okBtn;

        public frmWarning(string message)
        {
            InitializeComponent();
            lblMessage.Text = message;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// AcceptButton and CancelButton are both the OK button, so Enter and Esc also close the
        /// box.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.okBtn = new Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new Font("Roboto", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.Location = new Point(20, 20);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(440, 120);
            this.lblMessage.TabIndex = 0;
            // 
            // okBtn
            // 
            this.okBtn.BackColor = Color.FromArgb(0, 122, 204);
            this.okBtn.ForeColor = Color.White;
            this.okBtn.Location = new Point(370, 150);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(90, 32);
            this.okBtn.TabIndex = 1;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = false;
            this.okBtn.Click += new EventHandler(this.okBtn_Click);
            // 
            // frmWarning
            // 
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.okBtn;
            this.BackColor = Color.White;
            this.ClientSize = new Size(480, 200);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.okBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWarning";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "lorlaVel";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Shown for a lorlaVel button while the connections in the Master Settings have not passed
    /// their tests.
    /// </summary>
    public class frmConfigurationSettingsWarning : frmWarning
    {
        public frmConfigurationSettingsWarning()
            : base("lorlaVel is not set up yet. Please open lorlaVel Master Settings, fill in the settings and test the lorlaVel and database connections.")
        {
        }
    }

    /// <summary>
    /// Shown for a lorlaVel button while lorlaVel is disabled.
    /// </summary>
    public class frmDisableEnablebLoyal : frmWarning
    {
        public frmDisableEnablebLoyal()
            : base("lorlaVel functionality is currently disabled. Please enable lorlaVel from lorlaVel Master Settings.")
        {
        }
    }

    /// <summary>
    /// Shown at the tender screen when lorlaVel cannot be reached for this sale.
    /// </summary>
    public class frmServerOfflineWarning : frmWarning
    {
        /// <summary>
        /// A null sale, or a sale with no total, shows as $0. The total is rounded to cents.
        /// </summary>
        public frmServerOfflineWarning(RetailHero.POS.Core.Shared.Contracts.Models.ITransaction transaction)
            : base("lorlaVel is offline. This sale of $" + Math.Round(transaction?.Transaction_Total ?? 0, 2) + " is completed without lorlaVel discounts, points or tenders.")
        {
        }
    }

    /// <summary>
    /// The customer's loyalty balance.
    /// </summary>
    public class frmCheckLorlavelLoyaltyBalance : frmWarning
    {
        public frmCheckLorlavelLoyaltyBalance(decimal balance)
            : base("Available loyalty balance: $" + Math.Round(balance, 2))
        {
            // This runs after the base constructor has set the title to "lorlaVel", so it replaces
            // that title.
            Text = "lorlaVel Loyalty Balance";
        }
    }
}
