/*
 * Shows a page from a caller-supplied URL in a topmost window that has no minimize or maximize
 * buttons, and closes when that page signals it is done. Load navigates the embedded browser. Each
 * completed document makes the browser visible and hooks its SnippetClosed event to Window_Unload,
 * which closes the form with DialogResult.OK. A bare Escape key also closes the form, and closing
 * stops the browser.
 */
using RMHExtension.Helpers;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace RMHExtension
{
    public class frmAlerts : Form
    {
        private IContainer components = null;
        private LorlaVelWebBrowser alertsWebBrowser;
        private string _alertSnippetURL = string.Empty;
        private Stopwatch stopWatch = new Stopwatch();
        private int wbReadyStateCount;

        public frmAlerts(string url)
        {
            MinimizeBox = false;
            MaximizeBox = false;
            // Load fires only when the form is shown, which is after this constructor, so the URL
            // is already stored before navigation starts.
            _alertSnippetURL = url;
            InitializeComponent();
        }

        private void Ticks(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
            }
        }

        private void frmAlerts_Load(object sender, EventArgs e)
        {
            try
            {
                TopMost = true;
                alertsWebBrowser.SuppressClosePrompt = false;
                alertsWebBrowser.Navigate(_alertSnippetURL);
            }
            catch (Exception ex)
            {
                // A failed Navigate is only logged, and the form stays open.
                ReportLogHelper.Logger.LogError("**** frmAlerts_Load FAILURE:  Exception Error = " + ex.Message);
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError("**** frmAlerts_Load FAILURE:  InnerException Error = " + ex.InnerException.Message);
                }
            }
        }

        private void alertsWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // DocumentCompleted can still arrive while the form is closing, so returning early
                // keeps the handler away from a disposed browser.
                if (Disposing || IsDisposed)
                {
                    return;
                }

                alertsWebBrowser.Show();
                // Removing before adding leaves exactly one subscription even though
                // DocumentCompleted may fire several times, so a single SnippetClosed closes the
                // form once.
                alertsWebBrowser.SnippetClosed -= Window_Unload;
                alertsWebBrowser.SnippetClosed += Window_Unload;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** frmAlerts_Load FAILURE:  Exception Error = " + ex.Message);
            }
        }

        private void Window_Unload(object sender, EventArgs e)
        {
            try
            {
                // When the form is shown with ShowDialog, OK tells the caller that the page closed
                // the alert, while Escape or the title-bar close button leave Cancel.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
            }
        }

        private void frmAlerts_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Stop cancels any pending navigation before the browser is torn down with the
                // form.
                alertsWebBrowser.Stop();
            }
            catch (Exception ex)
            {
            }
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void CloseWindow(object sender, EventArgs e)
        {
            Close();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (Disposing || IsDisposed)
            {
                return base.ProcessDialogKey(keyData);
            }

            // Only Escape without Shift, Ctrl or Alt closes the form, and returning true marks the
            // key as handled.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAlerts));
            this.alertsWebBrowser = new LorlaVelWebBrowser();
            this.SuspendLayout();
            // 
            // alertsWebBrowser
            // 
            this.alertsWebBrowser.Dock = DockStyle.Fill;
            this.alertsWebBrowser.Location = new Point(0, 0);
            this.alertsWebBrowser.Margin = new Padding(3, 4, 3, 4);
            this.alertsWebBrowser.MinimumSize = new Size(23, 28);
            this.alertsWebBrowser.Name = "alertsWebBrowser";
            this.alertsWebBrowser.Size = new Size(982, 583);
            this.alertsWebBrowser.TabIndex = 0;
            this.alertsWebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.alertsWebBrowser_DocumentCompleted);
            // 
            // frmAlerts
            // 
            this.AutoScaleDimensions = new SizeF(7F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(982, 583);
            this.Controls.Add(this.alertsWebBrowser);
            this.Font = new Font("Roboto", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "frmAlerts";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "lorlaVel Alerts";
            this.FormClosing += new FormClosingEventHandler(this.frmAlerts_FormClosing);
            this.Load += new EventHandler(this.frmAlerts_Load);
            this.ResumeLayout(false);
        }
    }
}
