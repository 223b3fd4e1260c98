namespace RMHExtension
{
    partial class frmQuickEdit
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQuickEdit));
            this.quickEditWebBrowser = new RMHExtension.Helpers.LorlaVelWebBrowser();
            this.SuspendLayout();
            // 
            // quickEditWebBrowser
            // 
            this.quickEditWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.quickEditWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.quickEditWebBrowser.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.quickEditWebBrowser.MinimumSize = new System.Drawing.Size(23, 28);
            this.quickEditWebBrowser.Name = "quickEditWebBrowser";
            this.quickEditWebBrowser.Size = new System.Drawing.Size(990, 592);
            this.quickEditWebBrowser.TabIndex = 0;
            // 
            // frmQuickEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(990, 592);
            this.Controls.Add(this.quickEditWebBrowser);
            this.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmQuickEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quick Edit";
            this.Load += new System.EventHandler(this.frmQuickEdit_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private RMHExtension.Helpers.LorlaVelWebBrowser quickEditWebBrowser;
    }
}
