namespace RMHExtension
{
    partial class frmQuickSignUp
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQuickSignUp));
            this.quickSignUpWebBrowser = new RMHExtension.Helpers.LorlaVelWebBrowser();
            this.SuspendLayout();
            // 
            // quickSignUpWebBrowser
            // 
            this.quickSignUpWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.quickSignUpWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.quickSignUpWebBrowser.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.quickSignUpWebBrowser.MinimumSize = new System.Drawing.Size(23, 28);
            this.quickSignUpWebBrowser.Name = "quickSignUpWebBrowser";
            this.quickSignUpWebBrowser.Size = new System.Drawing.Size(983, 587);
            this.quickSignUpWebBrowser.TabIndex = 0;
            // 
            // frmQuickSignUp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(983, 587);
            this.Controls.Add(this.quickSignUpWebBrowser);
            this.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmQuickSignUp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quick Sign Up";
            this.Load += new System.EventHandler(this.frmQuickSignUp_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private RMHExtension.Helpers.LorlaVelWebBrowser quickSignUpWebBrowser;
    }
}
