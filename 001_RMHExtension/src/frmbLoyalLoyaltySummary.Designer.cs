namespace RMHExtension
{
    partial class frmbLoyalLoyaltySummary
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmbLoyalLoyaltySummary));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.appliedPricesBox = new System.Windows.Forms.ListBox();
            this.loyaltyDetialsGB = new System.Windows.Forms.GroupBox();
            this.lblLoyaltyCurrencyAccrued = new System.Windows.Forms.Label();
            this.lblLoyaltyPointsAccrued = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblLoyalCAVal = new System.Windows.Forms.Label();
            this.lblLoyaltyPointsUsedVal = new System.Windows.Forms.Label();
            this.lblLoyaltyPAVal = new System.Windows.Forms.Label();
            this.appliedDiscountsGB = new System.Windows.Forms.GroupBox();
            this.appliedDiscountslistBox = new System.Windows.Forms.ListBox();
            this.appliedCouponsgroupBox = new System.Windows.Forms.GroupBox();
            this.appliedCouponslistBox = new System.Windows.Forms.ListBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.calcelBtn = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.loyaltyDetialsGB.SuspendLayout();
            this.appliedDiscountsGB.SuspendLayout();
            this.appliedCouponsgroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.appliedPricesBox);
            this.groupBox1.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(14, 212);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(367, 175);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Applied Prices";
            // 
            // appliedPricesBox
            // 
            this.appliedPricesBox.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appliedPricesBox.FormattingEnabled = true;
            this.appliedPricesBox.ItemHeight = 18;
            this.appliedPricesBox.Location = new System.Drawing.Point(7, 27);
            this.appliedPricesBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.appliedPricesBox.Name = "appliedPricesBox";
            this.appliedPricesBox.ScrollAlwaysVisible = true;
            this.appliedPricesBox.Size = new System.Drawing.Size(345, 130);
            this.appliedPricesBox.TabIndex = 1;
            // 
            // loyaltyDetialsGB
            // 
            this.loyaltyDetialsGB.Controls.Add(this.lblLoyaltyCurrencyAccrued);
            this.loyaltyDetialsGB.Controls.Add(this.lblLoyaltyPointsAccrued);
            this.loyaltyDetialsGB.Controls.Add(this.label1);
            this.loyaltyDetialsGB.Controls.Add(this.lblLoyalCAVal);
            this.loyaltyDetialsGB.Controls.Add(this.lblLoyaltyPointsUsedVal);
            this.loyaltyDetialsGB.Controls.Add(this.lblLoyaltyPAVal);
            this.loyaltyDetialsGB.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loyaltyDetialsGB.Location = new System.Drawing.Point(405, 213);
            this.loyaltyDetialsGB.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.loyaltyDetialsGB.Name = "loyaltyDetialsGB";
            this.loyaltyDetialsGB.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.loyaltyDetialsGB.Size = new System.Drawing.Size(364, 174);
            this.loyaltyDetialsGB.TabIndex = 26;
            this.loyaltyDetialsGB.TabStop = false;
            this.loyaltyDetialsGB.Text = "Loyalty";
            // 
            // lblLoyaltyCurrencyAccrued
            // 
            this.lblLoyaltyCurrencyAccrued.AutoSize = true;
            this.lblLoyaltyCurrencyAccrued.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoyaltyCurrencyAccrued.Location = new System.Drawing.Point(7, 27);
            this.lblLoyaltyCurrencyAccrued.Name = "lblLoyaltyCurrencyAccrued";
            this.lblLoyaltyCurrencyAccrued.Size = new System.Drawing.Size(158, 18);
            this.lblLoyaltyCurrencyAccrued.TabIndex = 5;
            this.lblLoyaltyCurrencyAccrued.Text = "Loyalty Currency Accrued:";
            // 
            // lblLoyaltyPointsAccrued
            // 
            this.lblLoyaltyPointsAccrued.AutoSize = true;
            this.lblLoyaltyPointsAccrued.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoyaltyPointsAccrued.Location = new System.Drawing.Point(7, 73);
            this.lblLoyaltyPointsAccrued.Name = "lblLoyaltyPointsAccrued";
            this.lblLoyaltyPointsAccrued.Size = new System.Drawing.Size(144, 18);
            this.lblLoyaltyPointsAccrued.TabIndex = 7;
            this.lblLoyaltyPointsAccrued.Text = "Loyalty Points Accrued:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(7, 123);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 18);
            this.label1.TabIndex = 11;
            this.label1.Text = "Loyalty Points Used:";
            // 
            // lblLoyalCAVal
            // 
            this.lblLoyalCAVal.AutoSize = true;
            this.lblLoyalCAVal.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoyalCAVal.Location = new System.Drawing.Point(171, 28);
            this.lblLoyalCAVal.Name = "lblLoyalCAVal";
            this.lblLoyalCAVal.Size = new System.Drawing.Size(15, 18);
            this.lblLoyalCAVal.TabIndex = 6;
            this.lblLoyalCAVal.Text = "0";
            // 
            // lblLoyaltyPointsUsedVal
            // 
            this.lblLoyaltyPointsUsedVal.AutoSize = true;
            this.lblLoyaltyPointsUsedVal.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoyaltyPointsUsedVal.Location = new System.Drawing.Point(171, 123);
            this.lblLoyaltyPointsUsedVal.Name = "lblLoyaltyPointsUsedVal";
            this.lblLoyaltyPointsUsedVal.Size = new System.Drawing.Size(15, 18);
            this.lblLoyaltyPointsUsedVal.TabIndex = 12;
            this.lblLoyaltyPointsUsedVal.Text = "0";
            // 
            // lblLoyaltyPAVal
            // 
            this.lblLoyaltyPAVal.AutoSize = true;
            this.lblLoyaltyPAVal.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoyaltyPAVal.Location = new System.Drawing.Point(171, 73);
            this.lblLoyaltyPAVal.Name = "lblLoyaltyPAVal";
            this.lblLoyaltyPAVal.Size = new System.Drawing.Size(15, 18);
            this.lblLoyaltyPAVal.TabIndex = 8;
            this.lblLoyaltyPAVal.Text = "0";
            // 
            // appliedDiscountsGB
            // 
            this.appliedDiscountsGB.Controls.Add(this.appliedDiscountslistBox);
            this.appliedDiscountsGB.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appliedDiscountsGB.Location = new System.Drawing.Point(401, 16);
            this.appliedDiscountsGB.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.appliedDiscountsGB.Name = "appliedDiscountsGB";
            this.appliedDiscountsGB.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.appliedDiscountsGB.Size = new System.Drawing.Size(367, 174);
            this.appliedDiscountsGB.TabIndex = 25;
            this.appliedDiscountsGB.TabStop = false;
            this.appliedDiscountsGB.Text = "Applied Discounts";
            // 
            // appliedDiscountslistBox
            // 
            this.appliedDiscountslistBox.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appliedDiscountslistBox.FormattingEnabled = true;
            this.appliedDiscountslistBox.ItemHeight = 18;
            this.appliedDiscountslistBox.Location = new System.Drawing.Point(10, 27);
            this.appliedDiscountslistBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.appliedDiscountslistBox.Name = "appliedDiscountslistBox";
            this.appliedDiscountslistBox.ScrollAlwaysVisible = true;
            this.appliedDiscountslistBox.Size = new System.Drawing.Size(341, 130);
            this.appliedDiscountslistBox.TabIndex = 4;
            // 
            // appliedCouponsgroupBox
            // 
            this.appliedCouponsgroupBox.Controls.Add(this.appliedCouponslistBox);
            this.appliedCouponsgroupBox.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appliedCouponsgroupBox.Location = new System.Drawing.Point(14, 15);
            this.appliedCouponsgroupBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.appliedCouponsgroupBox.Name = "appliedCouponsgroupBox";
            this.appliedCouponsgroupBox.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.appliedCouponsgroupBox.Size = new System.Drawing.Size(367, 175);
            this.appliedCouponsgroupBox.TabIndex = 24;
            this.appliedCouponsgroupBox.TabStop = false;
            this.appliedCouponsgroupBox.Text = "Applied Coupons";
            // 
            // appliedCouponslistBox
            // 
            this.appliedCouponslistBox.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appliedCouponslistBox.FormattingEnabled = true;
            this.appliedCouponslistBox.ItemHeight = 18;
            this.appliedCouponslistBox.Location = new System.Drawing.Point(7, 27);
            this.appliedCouponslistBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.appliedCouponslistBox.Name = "appliedCouponslistBox";
            this.appliedCouponslistBox.ScrollAlwaysVisible = true;
            this.appliedCouponslistBox.Size = new System.Drawing.Size(345, 130);
            this.appliedCouponslistBox.TabIndex = 1;
            // 
            // okBtn
            // 
            this.okBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(160)))), ((int)(((byte)(218)))));
            this.okBtn.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okBtn.ForeColor = System.Drawing.Color.Snow;
            this.okBtn.Location = new System.Drawing.Point(401, 400);
            this.okBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(178, 58);
            this.okBtn.TabIndex = 23;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = false;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // calcelBtn
            // 
            this.calcelBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(160)))), ((int)(((byte)(218)))));
            this.calcelBtn.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.calcelBtn.ForeColor = System.Drawing.Color.Snow;
            this.calcelBtn.Location = new System.Drawing.Point(590, 400);
            this.calcelBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.calcelBtn.Name = "calcelBtn";
            this.calcelBtn.Size = new System.Drawing.Size(178, 58);
            this.calcelBtn.TabIndex = 28;
            this.calcelBtn.Text = "Cancel";
            this.calcelBtn.UseVisualStyleBackColor = false;
            this.calcelBtn.Click += new System.EventHandler(this.calcelBtn_Click);
            // 
            // frmbLoyalLoyaltySummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(789, 466);
            this.Controls.Add(this.calcelBtn);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.loyaltyDetialsGB);
            this.Controls.Add(this.appliedDiscountsGB);
            this.Controls.Add(this.appliedCouponsgroupBox);
            this.Controls.Add(this.okBtn);
            this.Font = new System.Drawing.Font("Roboto", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmbLoyalLoyaltySummary";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "lorlaVel Loyalty Summary";
            this.Load += new System.EventHandler(this.frmbLoyalLoyaltySummary_Load);
            this.groupBox1.ResumeLayout(false);
            this.loyaltyDetialsGB.ResumeLayout(false);
            this.loyaltyDetialsGB.PerformLayout();
            this.appliedDiscountsGB.ResumeLayout(false);
            this.appliedCouponsgroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListBox appliedPricesBox;
        private System.Windows.Forms.GroupBox loyaltyDetialsGB;
        private System.Windows.Forms.Label lblLoyaltyCurrencyAccrued;
        private System.Windows.Forms.Label lblLoyaltyPointsAccrued;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblLoyalCAVal;
        private System.Windows.Forms.Label lblLoyaltyPointsUsedVal;
        private System.Windows.Forms.Label lblLoyaltyPAVal;
        private System.Windows.Forms.GroupBox appliedDiscountsGB;
        private System.Windows.Forms.ListBox appliedDiscountslistBox;
        private System.Windows.Forms.GroupBox appliedCouponsgroupBox;
        private System.Windows.Forms.ListBox appliedCouponslistBox;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button calcelBtn;
    }
}
