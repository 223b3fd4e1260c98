/*
 * Shows the loyalty result of a calculated cart (coupons, discounts, prices and loyalty totals)
 * and lets the cashier accept or back out of it. The constructor stores the cart, transaction and
 * calculator, which Load reads to fill the lists and labels. OK writes the cart's discounts into
 * the transaction, approves the cart, shows any alert snippets, and records the cart id as
 * "CalculatedCurrent" in the shared TransactionDictionary. Cancel puts back the items passed in as
 * removed. SnippetServiceHelper.IsbLoyalSnippetOpen is set true while the form is open and cleared
 * when it closes.
 */
using lorlaVel.Connectors.LoyaltyEngine;
using RMHExtension.Helpers;
using RMHExtension.Provider;
using RetailHero.POS.Core.Shared.Contracts.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RMHExtension
{
    public partial class frmbLoyalLoyaltySummary : Form
    {
        /// <summary>
        /// A new service instance is created per form; it is used only for cart approval.
        /// </summary>
        private LoyaltyEngineServices _services = new LoyaltyEngineServices();
        private CalculatedCart _calculatedCart;
        private ITransaction _transaction;
        /// <summary>
        /// Set from the constructor's isNoPreviewDiscount argument; when false, Load hides OK and
        /// UpdateTransaction skips approval.
        /// </summary>
        private bool _isPreviewDiscount;
        private CalculateTransaction _calTransaction;
        /// <summary>
        /// Optional; null or empty makes Cancel a plain close.
        /// </summary>
        private List<ITransactionItem> _removeItems;
        /// <summary>
        /// Leaves every field null, so Load shows empty lists and OK takes the no-cart path.
        /// </summary>
        public frmbLoyalLoyaltySummary()
        {
            InitializeComponent();
        }
        public frmbLoyalLoyaltySummary(CalculateTransaction calTransaction, CalculatedCart calculatedCart, ITransaction transaction, bool isNoPreviewDiscount, List<ITransactionItem> removeItem = null)
        {
            InitializeComponent();
            _calculatedCart = calculatedCart;
            _transaction = transaction;
            _calTransaction = calTransaction;
            _isPreviewDiscount = isNoPreviewDiscount;
            _removeItems = removeItem;
        }

        void Ticks(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// A 300000 ms (five minute) timer closes the form through Ticks; FormClosed disposes it so
        /// it cannot fire after the form is gone.
        /// </summary>
        private void frmbLoyalLoyaltySummary_Load(object sender, EventArgs e)
        {
            Timer closeTimer = new Timer();
            closeTimer.Interval = 300000;
            closeTimer.Start();
            closeTimer.Tick += Ticks;
            FormClosed += (_, _) => closeTimer.Dispose();
            // With no OK button, the renamed Close button answers both Enter and Esc.
            if (!_isPreviewDiscount)
            {
                okBtn.Visible = false;
                calcelBtn.Text = "Close";
                this.AcceptButton = calcelBtn;
                this.CancelButton = calcelBtn;
            }
            SnippetServiceHelper.IsbLoyalSnippetOpen = true;
            // A null cart or summary leaves the labels at their designer value of 0.
            if (_calculatedCart != null && _calculatedCart.LoyaltySummary != null)
            {
                if (_calculatedCart.LoyaltySummary.AppliedCoupons != null && _calculatedCart.LoyaltySummary.AppliedCoupons.Count > 0)
                {
                    foreach (var item in _calculatedCart.LoyaltySummary.AppliedCoupons)
                    {
                        appliedCouponslistBox.Items.Add(item.Name + "(" + item.Code + ")");
                    }
                }
                if (_calculatedCart.LoyaltySummary.AppliedDiscounts != null && _calculatedCart.LoyaltySummary.AppliedDiscounts.Count > 0)
                {
                    foreach (var item in _calculatedCart.LoyaltySummary.AppliedDiscounts)
                    {
                        appliedDiscountslistBox.Items.Add(item.Name);
                    }

                }
                if (_calculatedCart.LoyaltySummary.AppliedPrices != null && _calculatedCart.LoyaltySummary.AppliedPrices.Count > 0)
                {
                    foreach (var item in _calculatedCart.LoyaltySummary.AppliedPrices)
                    {
                        appliedPricesBox.Items.Add(item.Name);
                    }
                }
                // Math.Round keeps two decimals with the default midpoint rule, which sends an
                // exact halfway value to the even digit.
                lblLoyalCAVal.Text = "$" + Math.Round(_calculatedCart.LoyaltySummary.LoyaltyCurrencyAccrued, 2).ToString();
                lblLoyaltyPAVal.Text = _calculatedCart.LoyaltySummary.LoyaltyPointsAccrued.ToString();
                // Flips the sign of the points used, so 25 shows as -25 and -25 shows as 25; zero
                // stays 0.
                lblLoyaltyPointsUsedVal.Text = (_calculatedCart.LoyaltySummary.LoyaltyPointsUsed != 0 ?
                    -1 * _calculatedCart.LoyaltySummary.LoyaltyPointsUsed : 0).ToString();
            }
            // Attached at the end of Load, so closing before Load finishes does not clear the open
            // flag here.
            this.FormClosing += frmbLoyalLoyaltySummary_FormClosing;
        }

        /// <summary>
        /// If approval throws inside UpdateTransaction, the dictionary is not updated; the catch
        /// logs, shows the message, and the form still closes at the end.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (_calculatedCart != null)
                {
                    _calTransaction.SetCalculatedCartDiscounts(_transaction, _calculatedCart);
                    UpdateTransaction();
                    // Three cases end the same way: the dictionary is created, the key is added,
                    // or an existing value is overwritten, always leaving "CalculatedCurrent"
                    // under TransactionCartId.
                    if (TransactionDictionary.Dictionary == null)
                    {
                        TransactionDictionary.Dictionary = new Dictionary<string, string>();
                        TransactionDictionary.Dictionary.Add(TransactionDictionary.TransactionCartId, "CalculatedCurrent");
                    }
                    else if (TransactionDictionary.Dictionary != null && !TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId))
                    {
                        TransactionDictionary.Dictionary.Add(TransactionDictionary.TransactionCartId, "CalculatedCurrent");
                    }
                    else if (TransactionDictionary.Dictionary != null && TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId))
                    {
                        TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] = "CalculatedCurrent";
                    }
                }
                else
                {
                    // Hidden first so the warning dialog is not shown on top of this form.
                    this.Hide();
                    if (ServiceURLHelper.IsbLoyalServiceUrlDown)
                    {
                        MessageBox.Show(string.Format("lorlaVel service is not currently available. Please try again later."));
                    }
                    else
                    {
                        frmServerOfflineWarning frmServerOfflineWarning = new frmServerOfflineWarning(_transaction);
                        frmServerOfflineWarning.ShowDialog();
                    }
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** frmbLoyalLoyaltySummary okBtn_Click FAILURE ***");
                MessageBox.Show("Unable to apply the lorlaVel discounts: " + ex.Message);
            }
            this.Close();
        }
        private void frmbLoyalLoyaltySummary_FormClosing(object sender, FormClosingEventArgs e)
        {
            SnippetServiceHelper.IsbLoyalSnippetOpen = false;
        }

        /// <summary>
        /// For each removed item, the first transaction line with the same lookup code is used to
        /// add one unit with a 100% discount under the item's reason code (null when it has none).
        /// Then one unit is taken off the first line with that code whose effective price is above
        /// zero. An exception stops the loop, and changes already made stay in the transaction.
        /// </summary>
        private void calcelBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (_removeItems != null && _removeItems.Count > 0)
                {
                    foreach (var item in _removeItems)
                    {
                        if (this._transaction.TransactionItemCollection != null && this._transaction.TransactionItemCollection.Count > 0)
                        {
                            // A snapshot is searched, and only the first line with a matching
                            // lookup code is used.
                            ITransactionItem tranItem = this._transaction.TransactionItemCollection.ToList().Find(t => t.ItemLookupCode.Equals(item.ItemLookupCode));
                            if (tranItem != null)
                            {
                                IItem itemToAdd = this._transaction.Item_GetByID(tranItem.ID);
                                itemToAdd.ItemType = RetailHero.POS.Core.Shared.Enumerations.ItemType.Retail;
                                ITransactionItem newTransactionItem = this._transaction.TransactionItem_Add(itemToAdd, 1, false, true);
                                _transaction.TransactionItem_SetDiscount(newTransactionItem, RetailHero.POS.Core.Shared.Enumerations.DiscountItemMethod.Percent, 100, item.DiscountReasonCode?.Code);
                                // Copied after the add so the search sees the new line; a line
                                // whose effective price is zero is skipped by the price test.
                                List<ITransactionItem> transactionItems = new List<ITransactionItem>(_transaction.TransactionItemCollection);
                                ITransactionItem chosenItem = transactionItems.Find(t => t.ItemLookupCode.Equals(tranItem.ItemLookupCode) && t.EffectivePrice > 0);
                                if (chosenItem != null)
                                {
                                    this._transaction.TransactionItem_DecrementQuantity(chosenItem);
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** frmbLoyalLoyaltySummary calcelBtn_Click FAILURE ***");
                MessageBox.Show("Unable to put back the removed discounted items: " + ex.Message);
            }
            this.Close();
            // Cleared here as well as in FormClosing.
            SnippetServiceHelper.IsbLoyalSnippetOpen = false;
        }
        private void UpdateTransaction()
        {
            try
            {
                // OK is shown only when this flag is true, so the cart is approved then.
                if (_isPreviewDiscount)
                {
                    if (_calculatedCart != null && _calculatedCart.Cart != null)
                    {
                        ApproveCartCommand approveCartCommand = new ApproveCartCommand()
                        {
                            CartUid = this._calculatedCart.Cart.Uid
                        };
                        CartApproval cartApproval = null;
                        cartApproval = lorlaVel.Utilities.AsyncHelper.RunSync(() => _services.ApproveCartAsync(approveCartCommand));
                        // Return transactions get the approval but no alert snippets.
                        if (!_transaction.Transaction_IsReturn)
                        {
                            ShowAlerts(cartApproval, approveCartCommand);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed approval reaches okBtn_Click, so the cart is not marked calculated.
                throw;
            }
        }
        /// <summary>
        /// Repeats approval until no unseen alert is left. Example: the first approval returns A
        /// and B, and both are shown; if the next approval returns A and B again, nothing new is
        /// shown and the method returns. Each round that shows a new alert triggers another
        /// approval, up to five. The log line is written after the fifth re-approval, whose alerts
        /// are not examined.
        /// </summary>
        private void ShowAlerts(CartApproval cartApproval, ApproveCartCommand approveCartCommand)
        {
            var shownUids = new System.Collections.Generic.HashSet<Guid>();
            const int maxRounds = 5; //cap on approval round-trips

            for (int round = 0; round < maxRounds; round++)
            {
                if (cartApproval?.Alerts == null || cartApproval.Alerts.Count == 0)
                {
                    return;
                }

                bool shownAny = false;
                foreach (var alert in cartApproval.Alerts)
                {
                    // Alerts with an empty Uid or no snippet URL are never shown; HashSet.Add
                    // returns false for a Uid already shown, so each alert appears at most once.
                    if (alert.Uid == Guid.Empty || string.IsNullOrEmpty(alert.SnippetUrl) ||
                        !shownUids.Add(alert.Uid))
                    {
                        continue;
                    }

                    shownAny = true;
                    // Shown modally, one at a time, and disposed after it closes.
                    using (var snippet = new frmAlerts(alert.SnippetUrl))
                    {
                        snippet.ShowDialog();
                    }
                }

                if (!shownAny)
                {
                    return;
                }
                cartApproval = lorlaVel.Utilities.AsyncHelper.RunSync(() => _services.ApproveCartAsync(approveCartCommand));
            }

            ReportLogHelper.LogLocal($"frmbLoyalLoyaltySummary: alert rounds capped at {maxRounds} - the cart still reports alerts the " +
                "cashier has already been shown.");
        }
    }
}
