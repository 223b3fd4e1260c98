/*
 * Connects RMH POS transactions to lorlaVel. It commits a calculated cart together with the
 * transaction's tenders and links that cart to the POS transaction number. It also pre-checks
 * lorlaVel tender balances, redeems and refunds loyalty and gift card tenders, and activates or
 * reverses gift cards sold as items. The fields _services and _paymentEngine are shared between
 * methods: most public methods recreate them, and AssignCartCommitmentSourceExternalId needs
 * _services already set by an earlier call on the same instance. Failures are logged and turned
 * into null, false, an empty string or a warning dialog rather than thrown. Gift card sale lines
 * are recognised by the configured SKUs plus a "GC:" comment that carries the card number.
 */
using System;
using System.Windows;
using lorlaVel;
using lorlaVel.Connectors.Grid;
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Utilities;
using RetailHero.POS.Core.Shared.Contracts.Models;
using System.Collections.Generic;
using System.Linq;
using RMHExtension.PaymentEngine;

namespace RMHExtension.Helpers
{
    /// <summary>This class will assist with RMH POS Handler transactions</summary>
    public class TransactionCompleteHelper
    {
        #region Private Properties
        /// <summary>
        /// Loyalty service client. TransactionCommit, CustomerLoyaltyCardRedeem and
        /// RefundbLoyalLoyaltyTender replace it, ResolveTransactionCustomer creates it only when it
        /// is null, and AssignCartCommitmentSourceExternalId reads it without creating it.
        /// </summary>
        private Provider.LoyaltyEngineServices _services;
        /// <summary>
        /// Payment engine connector. Each method that uses it first builds a fresh one from
        /// LOGIN_DOMAIN and ACCESS_KEY, so no connector state carries from one method to the next.
        /// </summary>
        private Provider.PaymentEngineConnector _paymentEngine;
        /// <summary>
        /// Configuration singleton that supplies the credentials, the loyalty and gift card tender
        /// codes and the gift card SKU list.
        /// </summary>
        private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;
        #endregion Private Properties

        #region Public methods  
        /// <summary>Sends commitCommand request to lorlaVel</summary>
        /// <param name="calculatedCart">calculated Cart Response</param>
        /// <param name="transaction">RetailHero transaction</param>
        /// <returns>Cart Commitment Response</returns>
        public CartCommitment TransactionCommit(CalculatedCart calculatedCart, ITransaction transaction)
        {
CommitCartCommand commitCommand;
CartCommitment response = null;
try
{
    // With no cart uid there is nothing to commit, so the method returns null. A thrown exception
    // also returns null, so callers cannot tell the two cases apart.
    if (calculatedCart?.Cart == null || calculatedCart.Cart.Uid == Guid.Empty)
    {
        return response;
    }

    _services = new Provider.LoyaltyEngineServices();
    // Each commit gets a new command uid, and CartUid ties the commit to the calculated cart.
    commitCommand = new CommitCartCommand
    {
        Uid = Guid.NewGuid(),
        CartUid = calculatedCart.Cart.Uid
    };

    // Payments are attached only when the transaction has tenders; otherwise the command is sent
    // with Payments left at its default.
    if (transaction.TenderEntryCollection != null && transaction.TenderEntryCollection.Any())
    {
        List<CartPayment> payments = new List<CartPayment>();
        foreach (ITenderEntry tender in transaction.TenderEntryCollection)
        {
            // Only zero lines are skipped, so negative refund lines are reported with their
            // negative amounts.
            if (tender.Amount != decimal.Zero)
            {
                string tenderCode = string.Empty;
                // Loyalty and gift card tenders are reported under the configured codes instead of
                // the POS code. The gift card check runs second, so if a code matched both, the
                // gift card code wins. If the configured code is empty, the POS tender code is
                // used.
                if (TenderResolver.IsLoyaltyTender(tender.Tender.Code))
                    tenderCode = _configurationHelper.TENDERCODE;
                if (TenderResolver.IsGiftCardTender(tender.Tender.Code))
                    tenderCode =  _configurationHelper.GIFTCARDTENDERCODE;
                // TransactionCode takes TransitNumber, which CustomerLoyaltyCardRedeem and
                // GiftCardRedeem overwrite with the payment engine reference. Running those
                // redeems before the commit lets the commit carry that reference.
                payments.Add(new CartPayment()
                {
                    Amount = tender.Amount,
                    TransactionCode = tender.TransitNumber,
                    TenderCode = !string.IsNullOrEmpty(tenderCode) ? tenderCode : tender.Tender.Code
                });
            }
        }

        commitCommand.Payments = payments;
    }

    // Blocks the calling thread until lorlaVel answers.
    response = AsyncHelper.RunSync(() => _services.CommitAsync(commitCommand));
}
catch (Exception ex)
{
    // Errors are logged and swallowed, so the caller gets null.
    ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - TransactionCommit FAILURE ****");
}
return response;

        }
        /// <summary>Sends command to associate the lorlaVel cartuid to the RetailHero Transaction Id</summary>
        /// <param name="cartUid"> This is the CartCommitment response cartUID information</param>
        /// <param name="transaction">RetailHero transaction</param>
        public void AssignCartCommitmentSourceExternalId(Guid cartUid, ITransaction transaction)
        {
            AssignCartExternalIdCommand command;
            try
            {
                // The POS transaction number is sent as both the cart's external id and its
                // reference number. RefundbLoyalLoyaltyTender later looks customers up by this
                // external id.
                string transactionNumber = transaction.Transaction_Number.ToString();

                command = new AssignCartExternalIdCommand
                {
                    Uid = Guid.NewGuid(),
                    CartUid = cartUid,
                    CartSourceExternalId = transactionNumber,
                    ReferenceNumber = transactionNumber
                };

                // _services must already be set by an earlier call on this instance, such as
                // TransactionCommit. The command's result is not used, and any exception is only
                // logged, so the caller never sees a failure.
                AsyncHelper.RunSync(() => _services.AssignCartCommitmentSourceExternalIdCommitAsync(command));
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - SetCartCommitmentSourceExternalId FAILURE ****");
            }
        }
        /// <summary>Sends command to redeem CustomerLoyaltyCard to lorlaVel via local Payment Engine</summary> 
        /// <return>It return and "approved" status true/false</return>
        public bool CustomerLoyaltyCardRedeem(ITransaction transaction, int transactionNumber, Customer customer)
        {
// The result starts true, so it stays true when there is no loyalty tender or when no customer can
// be resolved for a tender. Only an empty engine reference or an exception turns it false.
bool isApproved = true;
try
{
    _services = new Provider.LoyaltyEngineServices();
    // Each loyalty tender found is redeemed.
    var tenderEntryCollection = new List<ITenderEntry>(transaction.TenderEntryCollection);

    foreach (ITenderEntry tender in tenderEntryCollection.FindAll(t => TenderResolver.IsLoyaltyTender(t.Tender.Code)))
    if (tender != null && tender.Amount > decimal.Zero)
    {
        // The customer is resolved inside the loop, once for each loyalty tender. When the passed
        // customer has no uid, the lookups can repeat for every tender.
        Customer transactionCustomer = ResolveTransactionCustomer(transaction, customer);

        // A tender whose customer cannot be resolved is skipped without clearing isApproved.
        if (transactionCustomer != null && (transactionCustomer?.Uid != Guid.Empty))
        {
            _paymentEngine = new Provider.PaymentEngineConnector(
                _configurationHelper.LOGIN_DOMAIN,
                _configurationHelper.ACCESS_KEY,
                string.Empty, string.Empty, null);

            // The card number is empty because the customer uid identifies the loyalty account.
            // The returned string is the engine's reference, and an empty one means the redeem was
            // not approved.
            string response = _paymentEngine.CardRedeem(
                string.Empty,
                TenderResolver.CodeToSend(tender.Tender?.Code),
                transactionNumber.ToString(),
                tender.Amount,
                transactionCustomer?.Uid);

            // The reference is saved even when empty, which overwrites any earlier TransitNumber
            // on the tender.
            tender.TransitNumber = response;
            transaction.TenderEntry_Save(tender);

            // After a failure the loop still redeems the remaining loyalty tenders.
            if (string.IsNullOrEmpty(response))
            {
                isApproved = false;
            }
        }
    }
}
catch (Exception ex)
{
    ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - CustomerLoyaltyCardRedeem FAILURE ****");
    isApproved = false;
}
return isApproved;

        }

        /// <summary>
        /// Resolves the lorlaVel customer for the current transaction. Prefers the customer already resolved,
        /// then searches lorlaVel by the loyalty card number in the transaction reference ("LoyaltyNumber="),
        /// then by the transaction customer's email.
        /// </summary>
        private Customer ResolveTransactionCustomer(ITransaction transaction, Customer customer)
        {
            // A passed customer that already has a uid is returned without any lookup.
            Customer resolved = customer;

            if (resolved != null && !resolved.Uid.IsEmpty())
            {
                return resolved;
            }
            // Reset so that a customer without a uid is never returned; if neither lookup runs,
            // the result is null.
            resolved = null;

            // Created only when missing, so callers such as PreflightLorlaVelTenders, which do not
            // set _services, can still resolve a customer.
            if (_services == null)
            {
                _services = new Provider.LoyaltyEngineServices();
            }

            // One search object serves both lookups; the email step clears its card number before
            // reusing it.
            Customer searchCustomer = new Customer();

            if (!string.IsNullOrEmpty(transaction.Transaction_ReferenceNumber)
                && transaction.Transaction_ReferenceNumber.StartsWith("LoyaltyNumber="))
            {
                // For example, "LoyaltyNumber=12345" yields "12345". Replace removes every
                // occurrence of the text, not only the leading one.
                string value = transaction.Transaction_ReferenceNumber.Replace("LoyaltyNumber=", string.Empty);

                searchCustomer.LoyaltyCardNumber = value;
                resolved = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
            }

            // Runs only when the card lookup found nothing or was skipped. The card number is
            // cleared so this search uses email alone.
            if (resolved == null && transaction.Customer != null && !string.IsNullOrEmpty(transaction.Customer.EmailAddress))
            {
                searchCustomer.LoyaltyCardNumber = null;
                searchCustomer.EmailAddress = transaction.Customer.EmailAddress;
                resolved = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
            }

            // Null when neither the card lookup nor the email lookup found a customer.
            return resolved;
        }

        /// <summary>
        /// Confirms, before anything is committed to lorlaVel, that every lorlaVel tender on the transaction
        /// is currently spendable.
        ///
        /// Gift card tenders sharing one card number are checked together against that card's balance.
        /// Loyalty tenders are checked against the resolved customer's balance.
        /// </summary>
        /// <returns>
        /// A message describing why the tender cannot be completed, or null when everything checks out.
        /// </returns>
        public string PreflightLorlaVelTenders(ITransaction transaction, Customer customer)
        {
            // Any exception becomes a blocking message, so a probe that throws never counts as a
            // pass.
            try
            {
                // Only lorlaVel tenders with a positive amount are probed; refund lines and zero
                // lines are ignored.
                List<ITenderEntry> entries = new List<ITenderEntry>(transaction.TenderEntryCollection)
                    .Where(t => t.Tender != null && TenderResolver.IsLorlaVelTender(t.Tender.Code) && t.Amount > decimal.Zero)
                    .ToList();

                // Null means no lorlaVel tender needs checking, the same result as a passing check.
                if (entries.Count == 0)
                {
                    return null;
                }

                // The connector is built only after at least one lorlaVel tender needs probing.
                _paymentEngine = new Provider.PaymentEngineConnector(
                    _configurationHelper.LOGIN_DOMAIN,
                    _configurationHelper.ACCESS_KEY,
                    string.Empty, string.Empty, null);

                // Tenders sharing one card number are checked together against that card's balance.
                foreach (var group in entries
                    .Where(t => TenderResolver.IsGiftCardTender(t.Tender.Code))
                    .GroupBy(t => (t.CreditCardNumber ?? string.Empty).Trim(), StringComparer.OrdinalIgnoreCase))
                {
                    decimal requested = group.Sum(t => t.Amount);
                    // The tender code comes from the group's first entry only, with the gift card
                    // flag set as in every gift card call here.
                    string giftCode = TenderResolver.CodeToSend(group.First().Tender?.Code, true);

                    // The first failing card returns at once, so later cards and all loyalty
                    // tenders go unprobed.
                    string failure = EvaluateTenderBalance(
                        _paymentEngine.GetCardBalance(group.Key, giftCode, null),
                        "Gift Card " + group.Key, giftCode, requested);

                    if (failure != null)
                    {
                        return failure;
                    }
                }

                // Non-gift-card lorlaVel tenders are each checked on their own against the
                // customer's balance, not summed.
                foreach (ITenderEntry entry in entries.Where(t => !TenderResolver.IsGiftCardTender(t.Tender.Code)))
                {
                    string tenderCode = TenderResolver.CodeToSend(entry.Tender?.Code);
                    // The customer is resolved again for each loyalty entry.
                    Customer transactionCustomer = ResolveTransactionCustomer(transaction, customer);

                    // Without a customer uid the balance cannot be probed, so the tender is
                    // blocked.
                    if (transactionCustomer == null || transactionCustomer.Uid == Guid.Empty)
                    {
                        return "Unable to identify the loyalty customer for this transaction. " +
                               "The loyalty tender cannot be completed.";
                    }

                    string failure = EvaluateTenderBalance(
                        _paymentEngine.GetCardBalance(string.Empty, tenderCode, transactionCustomer.Uid),
                        "Loyalty", tenderCode, entry.Amount);

                    if (failure != null)
                    {
                        return failure;
                    }
                }

                // Null here means every probed card and loyalty tender passed.
                return null;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - PreflightLorlaVelTenders FAILURE ****");

                // The exception text is shown to the operator together with the note that no
                // tender was taken.
                return "Unable to confirm lorlaVel tender balances: " + ex.Message + Environment.NewLine +
                       Environment.NewLine + "No lorlaVel tender has been taken.";
            }
        }

        /// <summary>
        /// Decides whether a balance probe allows a tender to be charged.
        /// </summary>
        private string EvaluateTenderBalance(CardResponse response, string what, string tenderCode, decimal amount)
        {
            // The probe is logged before any decision, with placeholders when there is no
            // response, so blocked tenders can be traced.
            ReportLogHelper.LogLocal(string.Format(
                "Preflight {0}: tenderCode='{1}', amount={2}, status={3}, available={4}, message='{5}'",
                what, tenderCode, amount,
                response == null ? "no response" : response.Status.ToString(),
                response == null ? decimal.Zero : response.AvailableBalance,
                response == null ? string.Empty : response.Message));

            // A missing response is treated as unreachable and blocks the tender.
            if (response == null)
            {
                return string.Format("Unable to reach lorlaVel to confirm the balance for {0}. " +
                                     "No lorlaVel tender has been taken - please retry or use another tender.", what);
            }

            // Any status other than Approved blocks the tender; the lorlaVel message is shown when
            // present, otherwise the status name.
            if (response.Status != CardRequestStatus.Approved)
            {
                return string.Format("{0} cannot be used: {1}{2}{2}No lorlaVel tender has been taken.",
                    what, string.IsNullOrWhiteSpace(response.Message) ? response.Status.ToString() : response.Message,
                    Environment.NewLine);
            }

            // A balance equal to the amount passes. For example, available 20.00 against applied
            // 25.00 blocks with "Applied $25.00 but only $20.00", where {1:C} follows the current
            // culture's currency format.
            if (response.AvailableBalance < amount)
            {
                return string.Format("{0} no longer has enough balance. Applied {1:C} but only {2:C} is available.{3}{3}No lorlaVel tender has been taken.",
                    what, amount, response.AvailableBalance, Environment.NewLine);
            }

            // Null tells PreflightLorlaVelTenders that this tender may be charged.
            return null;
        }
        /// <summary>Sends command to redeem GiftCard to lorlaVel via local Payment Engine</summary> 
        /// <return>It return and "approved" status true/false</return>
        public bool GiftCardRedeem(ITransaction transaction, int transactionNumber)
        {
// The result starts true, so a transaction with no gift card tender reports approved.
bool isApproved = true;
try
{
    List<ITenderEntry> tenderEntryCollection = new List<ITenderEntry>(transaction.TenderEntryCollection);
    // Nonzero amounts of either sign are kept, so a negative gift card line goes to CardRedeem
    // with its negative amount. The query runs lazily when the loop enumerates the copied list.
    var tenders = tenderEntryCollection.Where(t => TenderResolver.IsGiftCardTender(t.Tender.Code) && t.Amount != decimal.Zero);
    _paymentEngine = new Provider.PaymentEngineConnector(
        _configurationHelper.LOGIN_DOMAIN,
        _configurationHelper.ACCESS_KEY,
        string.Empty, string.Empty, null);

    foreach (ITenderEntry tender in tenders)
    {
        // Each tender is redeemed separately against its own card number, not grouped by card as
        // PreflightLorlaVelTenders groups them.
        string response = _paymentEngine.CardRedeem(
            tender.CreditCardNumber,
            TenderResolver.CodeToSend(tender.Tender?.Code, true),
            transactionNumber.ToString(),
            tender.Amount);

        // The engine reference is saved on the tender, including an empty one, and
        // TransactionCommit later sends it as the payment's TransactionCode.
        tender.TransitNumber = response;
        transaction.TenderEntry_Save(tender);

        // After a failure the remaining gift card tenders are still redeemed.
        if (string.IsNullOrEmpty(response))
        {
            isApproved = false;
        }
    }
}
catch (Exception ex)
{
    ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - GiftCardRedeem FAILURE ****");
    isApproved = false;
}
return isApproved;

        }
        /// <summary>Checks the Gift Card Number for balance</summary> 
        public string CheckLoadGiftCard(string giftCardNumber)
        {
            try
            {
                // Gift card support counts as off without a tender code or SKUs, and the empty
                // result means no objection.
                if (string.IsNullOrEmpty(_configurationHelper.GIFTCARDTENDERCODE)
                    || _configurationHelper.GIFTCARDSKUS.Count == 0)
                {
                    return string.Empty;
                }

                _paymentEngine = new Provider.PaymentEngineConnector(
                   _configurationHelper.LOGIN_DOMAIN,
                   _configurationHelper.ACCESS_KEY,
                   string.Empty, string.Empty, null);

                // The balance is probed with the configured gift card tender code and no customer.
                CardResponse response = _paymentEngine.GetCardBalance(giftCardNumber, _configurationHelper.GIFTCARDTENDERCODE);

                if (response != null)
                {
                    if (response.Status == CardRequestStatus.Approved && !string.IsNullOrEmpty(response.Message))
                    {
                        // An approved status whose message starts with either text counts as
                        // usable: an existing balance, or an unprovisioned number that will be
                        // provisioned automatically.
                        if (response.Message.StartsWith("Current balance is") || response.Message.StartsWith("Gift card is not provisioned - number is auto provisioned enabled"))
                        {
                            return string.Empty;
                        }
                    }

                    // Only a Declined status returns text. Any other status, or an approved status
                    // with some other message, falls through to the empty string, so callers see a
                    // message only on a decline.
                    if (response.Status == CardRequestStatus.Declined)
                    {
                        return response.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and also end in the empty string.
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - CheckLoadGiftCard FAILURE ****");
            }

            return string.Empty;
        }

        /// <summary>Sends command to check balance to load GiftCard to lorlaVel via local Payment Engine</summary>
        public void LoadLorlavelGiftCardBalance(ITransaction transaction, int transactionNumber)
        {
            try
            {
                // With gift card support off, no item is examined.
                if (string.IsNullOrEmpty(_configurationHelper.GIFTCARDTENDERCODE)
                    || _configurationHelper.GIFTCARDSKUS.Count == 0)
                {
                    return;
                }

                List<ITransactionItem> items = new List<ITransactionItem>(transaction.TransactionItemCollection);

                if (items == null || items.Count == 0)
                {
                    return;
                }

                // The filter calls CheckGiftCardForComment, which shows a dialog for each gift
                // card line that lacks a "GC:" comment. Because ToList runs the filter at once,
                // all those dialogs appear before any card is activated.
                List<ITransactionItem> giftCardItems = items.Where(t => IsGiftCardItem(t.ItemLookupCode) && CheckGiftCardForComment(t)).ToList();

                if (giftCardItems.Count == 0)
                {
                    return;
                }

                _paymentEngine = new Provider.PaymentEngineConnector(
                    _configurationHelper.LOGIN_DOMAIN,
                    _configurationHelper.ACCESS_KEY,
                    string.Empty, string.Empty, null);

                foreach(ITransactionItem giftcard in giftCardItems)
                {
                    // For example, the comment "GC:1234" gives the card number "1234".
                    string comment = giftcard.Comment.Replace("GC:", string.Empty);

                    // Check current balance
                    CardResponse balanceResponse = _paymentEngine.GetCardBalance(comment, _configurationHelper.GIFTCARDTENDERCODE);

                    // Without a balance response the card is skipped after a message box, and the
                    // loop continues with the next card.
                    if (balanceResponse == null)
                    {
                        MessageBox.Show("Unable to get Card Balance for GiftCard: " + comment, "lorlaVel RMH POS Connector");
                        continue;
                    }

                    bool messageBalance = balanceResponse.Status == CardRequestStatus.Approved
                                         && !string.IsNullOrEmpty(balanceResponse.Message);

                    // Activation is allowed only for an approved status whose message starts with
                    // one of these three texts. This list also accepts "Approved:", which
                    // CheckLoadGiftCard does not.
                    bool isNew = messageBalance
                                 && (balanceResponse.Message.StartsWith("Current balance is") || balanceResponse.Message.StartsWith("Approved:")
                                     || balanceResponse.Message.StartsWith("Gift card is not provisioned - number is auto provisioned enabled"));

                    ReportLogHelper.LogLocal(string.Format("LoadLorlavelGiftCardBalance: card='{0}', amount={1}, ", comment, giftcard.Price)
                        + string.Format("tenderCode='{0}', balanceStatus={1}, ", _configurationHelper.GIFTCARDTENDERCODE, balanceResponse.Status)
                        + string.Format("balanceMessage='{0}', willActivate={1}", balanceResponse.Message, isNew));

                    // Any other balance result skips the card after a warning that shows the
                    // status, the message and the tender code used.
                    if (!isNew)
                    {
                        frmWarning warning = new frmWarning("GiftCard " + comment + " was not created." + Environment.NewLine + Environment.NewLine +
                                    string.Format("Balance check returned: {0}", balanceResponse.Status) + Environment.NewLine +
                                    balanceResponse.Message + Environment.NewLine + Environment.NewLine +
                                    "Tender code used: " + _configurationHelper.GIFTCARDTENDERCODE);
                        warning.ShowDialog();
                        continue;
                    }

                    // The line's Price is the activation amount. For example, a line priced 25.00
                    // activates the card with 25.00.
                    decimal balance = giftcard.Price;

                    // The transaction customer's account number is passed when there is one,
                    // otherwise null.
                    CardResponse balanceCreditResponse = _paymentEngine.GiftCardActivate(comment, balance, transaction?.Customer?.AccountNumber);

                    CheckGiftCardResponse(balanceCreditResponse, comment);
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - LoadLorlavelGiftCardBalance FAILURE ****");

                // An exception stops activation of every card still in the loop, so the warning
                // speaks of GiftCard(s).
                frmWarning warning = new frmWarning("Unable to Activate GiftCard(s). Exception: " + ex.Message);
                warning.ShowDialog();
            }
        }

        /// <summary>
        /// Filter used by LoadLorlavelGiftCardBalance that logs each line and accepts only a
        /// comment starting with "GC:"; a null comment is rejected. A rejected line shows a modal
        /// warning with its price rounded away from zero to two places, for example 10.005 becomes
        /// 10.01.
        /// </summary>
        private bool CheckGiftCardForComment(ITransactionItem item)
        {
            ReportLogHelper.LogLocal("CheckGiftCardForComment: item='" + item.ItemLookupCode + "', comment='" + item.Comment + "'");

            if (item.Comment?.StartsWith("GC:") ?? false)
            {
                return true;
            }

            frmWarning warning = new frmWarning(string.Format("New Gift Card with Amount: {0} does not have a lorlaVel Gift Card Number and will not be created.", Math.Round(item.Price, 2, MidpointRounding.AwayFromZero)));
            warning.ShowDialog();

            return false;
        }

        /// <summary>
        /// Shows a warning unless activation returned Approved. With a null response, the status
        /// and message parts print as blank.
        /// </summary>
        private void CheckGiftCardResponse(CardResponse activateResponse, string giftCardNumber)
        {
            if (activateResponse != null
                && activateResponse.Status == CardRequestStatus.Approved)
            {
                return;
            }

            frmWarning warning = new frmWarning("Unable to Activate GiftCard: " + giftCardNumber + ". Response Status: " + activateResponse?.Status + " Response Message: " + activateResponse?.Message);
            warning.ShowDialog();
        }

        /// <summary>Sends command to check balance to refund the gift card to lorlaVel via local Payment Engine</summary>
        public void RefundLoadGiftCard(ITransaction transaction, int transactionNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(_configurationHelper.GIFTCARDTENDERCODE)
                    || _configurationHelper.GIFTCARDSKUS.Count == 0)
                {
                    return;
                }
                List<ITransactionItem> items = new List<ITransactionItem>(transaction.TransactionItemCollection);

                if (items == null || items.Count == 0)
                {
                    return;
                }

                // Unlike the load path, lines without a "GC:" comment are skipped here without any
                // warning.
                List<ITransactionItem> giftCardItems = items.Where(t => IsGiftCardItem(t.ItemLookupCode) && (t.Comment?.StartsWith("GC:") ?? false)).ToList();

                if (giftCardItems.Count == 0)
                {
                    return;
                }
                _paymentEngine = new Provider.PaymentEngineConnector(
                    _configurationHelper.LOGIN_DOMAIN,
                    _configurationHelper.ACCESS_KEY,
                    string.Empty, string.Empty, null);

                foreach (ITransactionItem giftcard in giftCardItems)
                {
                    string comment = giftcard.Comment.Replace("GC:", string.Empty);

                    // Check current balance
                    CardResponse balanceResponse = _paymentEngine.GetCardBalance(comment, _configurationHelper.GIFTCARDTENDERCODE);

                    // Without a balance response the card gets a message box and no reversal, and
                    // the loop moves on.
                    if (balanceResponse == null)
                        MessageBox.Show("Unable to get Gift Card Balance for Return of GiftCard: " + comment, "lorlaVel RMH POS Connector");
                    else
                    {
                        bool messageBalance = balanceResponse.Status == CardRequestStatus.Approved && !string.IsNullOrEmpty(balanceResponse.Message);
                        // Uses the same three accepted message prefixes as the load path; any
                        // other result skips the card without a message.
                        if (messageBalance && (balanceResponse.Message.StartsWith("Current balance is") || balanceResponse.Message.StartsWith("Approved:") ||
                                               balanceResponse.Message.StartsWith("Gift card is not provisioned - number is auto provisioned enabled")))
                        {
                            decimal balance = giftcard.Price;

                            // The reversal is a redeem of the negative price. For example, a line
                            // priced 25.00 sends an amount of -25.00.
                            string response = _paymentEngine.CardRedeem(
                                                cardNumber: comment,
                                                tenderCode: _configurationHelper.GIFTCARDTENDERCODE,
                                                transactionNumber: transactionNumber.ToString(),
                                                amount: -balance);

                            // Only an empty or whitespace reference warns the operator, and the
                            // remaining cards are still processed.
                            if (string.IsNullOrWhiteSpace(response))
                            {
                                frmWarning warning = new frmWarning("Unable to refund loaded Gift Card: " + comment + ". Please check lorlaVel Director Account to verify balance and make adjustments.");
                                warning.ShowDialog();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - LoadLorlavelGiftCardBalance FAILURE ****");

                frmWarning warning = new frmWarning("Unable to refund loaded Gift Cards.");
                warning.ShowDialog();
            }
        }

        /// <summary>
        /// Returns true only when the code exactly matches a configured SKU, ignoring case. A null
        /// code matches nothing.
        /// </summary>
        private bool IsGiftCardItem(string productCode)
        {
            foreach (string sku in ConfigurationHelper.Instance.GIFTCARDSKUS)
            {
                if (sku.Equals(productCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Sends command to credit GiftCard to lorlaVel via local Payment Engine</summary> 
        /// <return>It return and "approved" status true/false</return>
        public bool RefundbLoyalGiftCardTender(ITransaction transaction, int transactionNumber)
        {
            bool isApproved = true;
            try
            {
                List<ITenderEntry> tenderEntryCollection = new List<ITenderEntry>(transaction.TenderEntryCollection);
                // ToList makes the empty check possible, and both negative and positive nonzero
                // lines are kept.
                var tenders = tenderEntryCollection.Where(t => TenderResolver.IsGiftCardTender(t.Tender.Code) && t.Amount != decimal.Zero).ToList();

                if (tenders.Count == 0)
                {
                    // Without gift card tenders there is nothing to credit, so the result is
                    // approved.
                    return isApproved;
                }

                _paymentEngine = new Provider.PaymentEngineConnector(
                    _configurationHelper.LOGIN_DOMAIN,
                    _configurationHelper.ACCESS_KEY,
                    string.Empty, string.Empty, null);

                foreach (ITenderEntry tender in tenders)
                {
                    string cardNumber = tender.CreditCardNumber;
                    // Refund lines carry negative amounts, so the credit always goes out positive.
                    // For example, -15.00 is credited as 15.00.
                    decimal amount = Math.Abs(tender.Amount);

                    // Refunds use CardCredit against the tender's card number rather than a
                    // negative redeem.
                    string response = _paymentEngine.CardCredit(
                        cardNumber,
                        TenderResolver.CodeToSend(tender.Tender?.Code, true),
                        transactionNumber.ToString(),
                        amount);

                    // One empty reference makes the result false, while later tenders are still
                    // credited.
                    isApproved = isApproved && !string.IsNullOrEmpty(response);
                }
            }
            catch (Exception ex)
            {
                isApproved = false;
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - RefundbLoyalGiftCardTender FAILURE ****");
                // Besides being logged, the exception text is shown to the operator.
                MessageBox.Show("RefundbLoyalGiftCardTender - Ex: " + ex.Message, "lorlaVel RMH POS Connector");
            }
            return isApproved;
        }
        /// <summary>Sends command to credit loyalty Card to lorlaVel via local Payment Engine</summary> 
        /// <return>It return and "approved" status true/false</return>
        public bool RefundbLoyalLoyaltyTender(ITransaction transaction, int transactionNumber)
        {
            bool isApproved = true;
            try
            {
                _services = new Provider.LoyaltyEngineServices();
                // Zero means the return has no recalled original transaction, so the first lookup
                // is skipped.
                int recallTransactionNumber = transaction.RecallTransaction?.TransactionNumber ?? 0;
                List<ITenderEntry> tenderEntryCollection = new List<ITenderEntry>(transaction.TenderEntryCollection);

                // Find returns only the first loyalty tender, so only that tender is credited.
                ITenderEntry tender = tenderEntryCollection.Find(t => TenderResolver.IsLoyaltyTender(t.Tender.Code));

                // With no loyalty tender, or a zero one, there is nothing to credit and the result
                // is approved.
                if (tender == null || tender.Amount == decimal.Zero)
                {
                    return isApproved;
                }

                _paymentEngine = new Provider.PaymentEngineConnector(
                    _configurationHelper.LOGIN_DOMAIN,
                    _configurationHelper.ACCESS_KEY,
                    string.Empty, string.Empty, null);

                // The loyalty refund is likewise credited as a positive amount.
                decimal amount = Math.Abs(tender.Amount);
                Customer customer = null;
                // Customer lookup order: the cart linked to the recalled original transaction
                // number, then this transaction's number, then the "LoyaltyNumber=" reference,
                // then the customer email. The lookups stop at the first customer with a uid.
                if (recallTransactionNumber > 0)
                {
                    customer = AsyncHelper.RunSync(() => _services.GetCustomerBySourceExternalIdAsync(recallTransactionNumber.ToString()));
                }

                if (customer == null || customer.Uid == Guid.Empty)
                {
                    customer = AsyncHelper.RunSync(() => _services.GetCustomerBySourceExternalIdAsync(transactionNumber.ToString()));
                }

                if (customer == null || customer.Uid == Guid.Empty)
                {
                    // These two steps repeat ResolveTransactionCustomer's card and email lookups,
                    // without a passed-in customer.
                    Customer searchCustomer = new Customer();

                    if (!string.IsNullOrEmpty(transaction.Transaction_ReferenceNumber)
                        && transaction.Transaction_ReferenceNumber.StartsWith("LoyaltyNumber="))
                    {
                        string value = transaction.Transaction_ReferenceNumber.Replace("LoyaltyNumber=", string.Empty);
                        searchCustomer.LoyaltyCardNumber = value;
                        customer = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
                    }

                    if ((customer == null || customer.Uid == Guid.Empty)
                        && transaction.Customer != null
                        && !string.IsNullOrEmpty(transaction.Customer.EmailAddress))
                    {
                        searchCustomer.LoyaltyCardNumber = null;
                        searchCustomer.EmailAddress = transaction.Customer.EmailAddress;
                        customer = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
                    }
                }

                // The credit uses an empty card number and the customer uid, mirroring how
                // CustomerLoyaltyCardRedeem redeems loyalty tenders.
                if (customer != null && customer.Uid != Guid.Empty)
                {
                    string response = _paymentEngine.CardCredit(
                        string.Empty,
                        TenderResolver.CodeToSend(tender.Tender?.Code),
                        transactionNumber.ToString(),
                        amount,
                        customer.Uid);

                    // The result depends only on whether the engine returned a non-empty
                    // reference.
                    isApproved = !string.IsNullOrEmpty(response);
                }
                else
                {
                    // No credit is attempted without a customer; the refund reports false and the
                    // log names every lookup that was tried.
                    isApproved = false;
                    ReportLogHelper.Logger.LogError("**** RefundbLoyalLoyaltyTender: could not resolve customer from recall txn, return txn, loyalty card, or email.");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - RefundbLoyalLoyaltyTender FAILURE ****");
                isApproved = false;
            }
            return isApproved;
        }
        #endregion public methods
    }

    }
