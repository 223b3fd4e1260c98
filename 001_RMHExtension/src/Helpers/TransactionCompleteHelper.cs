/*
 * Sends a finished RMH POS transaction to the lorlaVel services and reverses it on returns. It
 * commits the calculated cart with its payments, checks and redeems loyalty and gift card tenders,
 * activates gift cards sold as items, and credits or reverses them on returns. Public methods
 * create a LoyaltyEngineServices or PaymentEngineConnector in instance fields, then walk the
 * transaction's tender or item collection line by line. Loyalty tenders find their customer
 * through ResolveTransactionCustomer, which tries the passed customer, then a loyalty number in
 * the reference number, then the RMH customer's email. Exceptions inside each public method are
 * caught and logged, then turned into a false result, a message string, LastRedeemFailure or a
 * cashier dialog. They are not rethrown.
 */
using System;
using System.Linq;
using lorlaVel;
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Exceptions;
using lorlaVel.Filtering;
using RMHExtension.PaymentEngine;
using lorlaVel.Utilities;
using lorlaVel.Web;
using RMHExtension.Provider;
using System.Collections.Generic;
using System.Windows;
using ITransaction = RetailHero.POS.Core.Shared.Contracts.Models.ITransaction;
using ISettleResult = RetailHero.POS.Core.Shared.Contracts.Models.ISettleResult;
using RetailHero.POS.Core.Shared.Contracts.Models;

namespace RMHExtension.Helpers
{
    /// <summary>
    /// Instance state is shared between calls. _services and _paymentEngine are overwritten by
    /// whichever method ran last, and LastRedeemFailure keeps the outcome of the last redeem call.
    /// </summary>
    public class TransactionCompleteHelper
    {
        #region Properties
        /// <summary>
        /// Taken from the shared singleton when the helper is built, so every method reads the same
        /// tender codes, gift card SKUs and login settings.
        /// </summary>
        ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;
        /// <summary>
        /// Created by TransactionCommit, CustomerLoyaltyCardRedeem and RefundbLoyalLoyaltyTender,
        /// or lazily by ResolveTransactionCustomer. AssignCartCommitmentSourceExternalId only reads
        /// it.
        /// </summary>
        LoyaltyEngineServices _services;
        /// <summary>
        /// Rebuilt from LOGIN_DOMAIN and ACCESS_KEY at the start of each method that talks to the
        /// payment engine. A connector from one call is never reused by the next method.
        /// </summary>
        PaymentEngineConnector _paymentEngine;

        #endregion Properties

        /// <summary>
        /// Returns null when there is no cart, when the cart Uid is empty, or when anything throws.
        /// Otherwise it returns whatever CommitAsync produced for a new command carrying the cart
        /// Uid and the transaction's non-zero tender lines.
        /// </summary>
        public CartCommitment TransactionCommit(CalculatedCart calculatedCart, ITransaction transaction)
        {
            CartCommitment commitment = null;
            try
            {
                // A calculated cart with an empty Uid is treated the same as no cart. Nothing is
                // sent and no services object is created.
                if (calculatedCart?.Cart == null || calculatedCart.Cart.Uid == Guid.Empty)
                {
                    return commitment;
                }
                // Stored in the field rather than a local so that a later
                // AssignCartCommitmentSourceExternalId call on this instance can reuse it.
                this._services = new LoyaltyEngineServices();
                CommitCartCommand commitCommand = new CommitCartCommand
                {
                    Uid = Guid.NewGuid(),
                    CartUid = calculatedCart.Cart.Uid,
                };
                // With no tender lines, Payments stays unset on the command and the cart is
                // committed without payments.
                if (transaction.TenderEntryCollection != null && transaction.TenderEntryCollection.Any())
                {
                    var payments = new List<CartPayment>();
                    foreach (var tend in transaction.TenderEntryCollection)
                    {
                        // Only zero lines are skipped, so negative amounts are sent as payments
                        // too. For example, cash 10.00 plus a 0.00 loyalty line yields one payment
                        // of 10.00.
                        if (tend.Amount != 0)
                        {
                            var assignedTenderCode = string.Empty;
                            // The two checks run in order, so a code that matches both loyalty and
                            // gift card ends up with GIFTCARDTENDERCODE. A code matching neither
                            // keeps the tender's own code.
                            if (TenderResolver.IsLoyaltyTender(tend.Tender.Code))
                            {
                                assignedTenderCode = _configurationHelper.TENDERCODE;
                            }
                            if (TenderResolver.IsGiftCardTender(tend.Tender.Code))
                            {
                                assignedTenderCode = _configurationHelper.GIFTCARDTENDERCODE;
                            }
                            // TransitNumber is where the redeem methods store lorlaVel's response,
                            // so it becomes the payment's TransactionCode here.
                            payments.Add(new CartPayment
                            {
                                Amount = tend.Amount,
                                TransactionCode = tend.TransitNumber,
                                TenderCode = !string.IsNullOrEmpty(assignedTenderCode) ? assignedTenderCode : tend.Tender.Code
                            });
                        }
                    }
                    commitCommand.Payments = payments;
                }

                // Blocks the calling thread until the async commit finishes.
                commitment = AsyncHelper.RunSync<CartCommitment>(() => this._services.CommitAsync(commitCommand));
            }
            catch (Exception e)
            {
                // After logging, commitment is still null unless CommitAsync itself returned, so
                // callers get null on failure.
                ReportLogHelper.Logger.LogErrorEx(e, "**** TransactionCompleteHelper - TransactionCommit FAILURE ****");
            }
            return commitment;
        }

        /// <summary>
        /// Tags the committed cart with the RMH transaction number, used both as the source
        /// external id and as the reference number. This method does not create _services, so an
        /// earlier call on the same instance, such as TransactionCommit, must have done so.
        /// Otherwise the resulting exception is caught and logged here.
        /// </summary>
        public void AssignCartCommitmentSourceExternalId(Guid cartUid, ITransaction transaction)
        {
            try
            {
                string value = transaction.Transaction_Number.ToString();
                var command = new AssignCartExternalIdCommand
                {
                    Uid = Guid.NewGuid(),
                    CartUid = cartUid,
                    CartSourceExternalId = value,
                    ReferenceNumber = value
                };
                // The response is discarded. Success and failure are only visible in the error
                // log.
                AsyncHelper.RunSync<AssignCartExternalIdResponse>(()=> this._services.AssignCartCommitmentSourceExternalIdCommitAsync(command));
            }
            catch (Exception e)
            {
                ReportLogHelper.Logger.LogErrorEx(e, "**** TransactionCompleteHelper - SetCartCommitmentSourceExternalId FAILURE ****");
            }
        }

        /// <summary>
        /// Redeems every loyalty tender line with a positive amount against the resolved lorlaVel
        /// customer. It returns false if any line could not be resolved or was refused, or if an
        /// exception came before approval. Lines are processed in order and a failed line does not
        /// stop later ones. LastRedeemFailure holds the message of the last failing line. Example:
        /// lines of 5.00 and 3.00 are redeemed as two separate CardRedeem calls against the same
        /// customer.
        /// </summary>
        public bool CustomerLoyaltyCardRedeem(ITransaction transaction, int transactionNumber, Customer customer)
        {
            var result = true;
            bool alreadyApproved = false;
            // Cleared first so a message from an earlier call on this instance is not reported for
            // this one.
            LastRedeemFailure = null;
            try
            {
                this._services = new LoyaltyEngineServices();
                // Copied into a List so FindAll can be used on the collection.
                var listTenders = new List<ITenderEntry>(transaction.TenderEntryCollection);
                // Each loyalty tender line is redeemed. A zero or negative amount redeems nothing
                // and leaves the result true.
                foreach (var loyaltyCard in listTenders.FindAll(t => TenderResolver.IsLoyaltyTender(t.Tender.Code)))
                {
                    // Reset for each line, so the catch judges only the line in progress.
                    alreadyApproved = false;
                    if (loyaltyCard != null && loyaltyCard.Amount > 0)
                    {
                        // Resolved again for every line. When the passed customer has no usable
                        // Uid, each line repeats the lookups.
                        var localCustomer = ResolveTransactionCustomer(transaction, customer);

                        // A resolved customer with an empty Uid is treated as not found.
                        if (localCustomer != null && localCustomer != null && localCustomer.Uid != Guid.Empty)
                        {
                            // A fresh connector per line. Its LastFailure therefore describes only
                            // this line's redeem.
                            _paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                            // No card number is sent. The account is identified by the customer
                            // Uid, and the RMH transaction number goes as the reference. An empty
                            // or null response means the redeem was not approved.
                            string response = _paymentEngine.CardRedeem(string.Empty, TenderResolver.CodeToSend(loyaltyCard.Tender?.Code), transactionNumber.ToString(), loyaltyCard.Amount, localCustomer.Uid, retryOnError: true);
                            // Set before the save on purpose. If TenderEntry_Save throws after lorlaVel
                            // has approved the redeem, the catch below sees this flag and leaves the
                            // result true, so a charged redeem is never reported to the cashier as a
                            // failure.
                            alreadyApproved = !string.IsNullOrEmpty(response);
                            // Whatever lorlaVel returned, including empty, becomes the line's
                            // TransitNumber. TransactionCommit later sends that value as the
                            // payment's TransactionCode.
                            loyaltyCard.TransitNumber = response;

                            // Saved before the response is checked, so a failed line is persisted
                            // with an empty TransitNumber.
                            transaction.TenderEntry_Save(loyaltyCard);

                            if (string.IsNullOrEmpty(response))
                            {
                                result = false;
                                LastRedeemFailure = _paymentEngine.LastFailure;
                            }
                        }
                        else
                        {
                            // A positive loyalty amount with no identifiable customer fails the
                            // whole redeem. Later lines are still attempted.
                            result = false;
                            LastRedeemFailure = "Unable to identify the loyalty customer for this transaction.";
                            ReportLogHelper.Logger.LogError($"**** TransactionCompleteHelper - CustomerLoyaltyCardRedeem FAILURE: no lorlaVel customer for transaction {transactionNumber}, tender '{loyaltyCard.Tender?.Code}' {loyaltyCard.Amount:C} not redeemed.  Reference='{transaction.Transaction_ReferenceNumber}', RMH customer email='{transaction.Customer?.EmailAddress}'");

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The log records whether the current line had been approved, which tells whether
                // money was taken before the exception.
                ReportLogHelper.Logger.LogErrorEx(e, $"**** TransactionCompleteHelper - CustomerLoyaltyCardRedeem FAILURE (transaction {transactionNumber}, redeem {(alreadyApproved ? "already approved" : "not approved")}) ****");
                // The sale only fails if the exception came before lorlaVel approved the redeem.
                // After approval the money is taken, so the exception is only logged.
                if (!alreadyApproved)
                {
                    result = false;
                    LastRedeemFailure = e.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Null after a call in which nothing failed. CustomerLoyaltyCardRedeem keeps the last
        /// line's failure message, while GiftCardRedeem keeps the first one.
        /// </summary>
        public string LastRedeemFailure { get; private set; }

        /// <summary>
        /// Returns the passed customer unchanged when it has a non-empty Uid. Otherwise it searches
        /// lorlaVel by loyalty card number, then by email, and may return null.
        /// </summary>
        private Customer ResolveTransactionCustomer(ITransaction transaction, Customer customer)
        {
            var localCustomer = customer;
            if (localCustomer != null && !localCustomer.Uid.IsEmpty())
            {
                return localCustomer;
            }
            localCustomer = null;

            // Needed because PreflightLorlaVelTenders calls this without creating services itself.
            if (this._services == null)
            {
                this._services = new LoyaltyEngineServices();
            }
            var searchCustomer = new Customer();
            // RMH carries the loyalty card as LoyaltyNumber=<cardnumber> in the reference number.
            if (!string.IsNullOrEmpty(transaction.Transaction_ReferenceNumber) && transaction.Transaction_ReferenceNumber.StartsWith("LoyaltyNumber="))
            {
                // Replace removes every occurrence, not only the prefix. For example,
                // "LoyaltyNumber=12345" gives "12345".
                string cardNumber = transaction.Transaction_ReferenceNumber.Replace("LoyaltyNumber=", string.Empty);
                searchCustomer.LoyaltyCardNumber = cardNumber;
                localCustomer = AsyncHelper.RunSync(() => this._services.ResolveCustomer(searchCustomer));
            }
            // Fall back to the RMH customer attached to the transaction.
            if (localCustomer == null && transaction.Customer != null && !string.IsNullOrEmpty(transaction.Customer.EmailAddress))
            {
                // Cleared so the second search is by email alone, because the same search object
                // is reused.
                searchCustomer.LoyaltyCardNumber = null;
                searchCustomer.EmailAddress = transaction.Customer.EmailAddress;
                localCustomer = AsyncHelper.RunSync(() => this._services.ResolveCustomer(searchCustomer));
            }
            return localCustomer;
        }

        /// <summary>
        /// Pre-flight balance check for the lorlaVel-backed tenders used by this transaction:
        /// Loyalty is checked against the resolved customer, gift cards grouped by card number.
        /// Returns a customer facing failure message, or null when all balances check out.
        /// </summary>
        public string PreflightLorlaVelTenders(ITransaction transaction, Customer customer)
        {
            try
            {
                // Only lines with a tender and a positive amount are checked. Refund or zero lines
                // never block a sale here.
                var lorlaVelTenders = new List<ITenderEntry>(transaction.TenderEntryCollection)
                    .Where(t => t.Tender != null && TenderResolver.IsLorlaVelTender(t.Tender.Code) && t.Amount > 0).ToList();
                // With no lorlaVel tenders there is no network call at all.
                if (lorlaVelTenders.Count == 0)
                {
                    return null;
                }

                // The connector is created only once at least one tender needs checking, and it is
                // shared by all the balance calls below.
                _paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);

                // Gift card tenders are checked per card, combining any split lines against the same card.
                var giftCardTenders = lorlaVelTenders.Where(t => TenderResolver.IsGiftCardTender(t.Tender.Code));
                // The key is the trimmed card number compared without case, and a missing number
                // groups under the empty key. Example: lines of 20.00 on " ab12" and 15.00 on
                // "AB12" form one group needing 35.00. The group key keeps the first line's
                // spelling.
                foreach (var card in giftCardTenders.GroupBy(t => (t.CreditCardNumber ?? string.Empty).Trim(), StringComparer.OrdinalIgnoreCase))
                {
                    decimal neededAmount = card.Sum(t => t.Amount);
                    // The code is taken from the group's first line. Mixed tender codes on one
                    // card are sent with that single code.
                    string tenderCode = TenderResolver.CodeToSend(card.First().Tender?.Code, true);
                    string what = "Gift Card " + card.Key;
                    // Gift cards are checked before loyalty. The first failing card returns its
                    // message at once and stops every remaining check.
                    string response = EvaluateTenderBalance(_paymentEngine.GetCardBalance(card.Key, tenderCode), what, tenderCode, neededAmount);
                    if (response != null)
                    {
                        return response;
                    }
                }

                // Loyalty is checked against the resolved customer.
                foreach (var loyaltyTender in lorlaVelTenders.Where(t => !TenderResolver.IsGiftCardTender(t.Tender.Code)))
                {
                    string tenderCode = TenderResolver.CodeToSend(loyaltyTender.Tender?.Code, false);
                    var localCustomer = ResolveTransactionCustomer(transaction, customer);
                    if (localCustomer == null || localCustomer.Uid == Guid.Empty)
                    {
                        // Returned before any balance call, so no loyalty tender is taken for an
                        // unidentified customer.
                        return "Unable to identify the loyalty customer for this transaction. The loyalty tender cannot be completed.";
                    }
                    string response = EvaluateTenderBalance(_paymentEngine.GetCardBalance(string.Empty, tenderCode, localCustomer.Uid), "Loyalty", tenderCode, loyaltyTender.Amount);
                    if (response != null)
                    {
                        return response;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                ReportLogHelper.Logger.LogErrorEx(e, "**** TransactionCompleteHelper - PreflightLorlaVelTenders FAILURE ****");
                // Any exception, including one from customer resolution, becomes a cashier message
                // instead of letting the sale proceed unchecked.
                return "Unable to confirm lorlaVel tender balances: " + e.Message + Environment.NewLine + Environment.NewLine + "No lorlaVel tender has been taken.";
            }
        }

        /// <summary>
        /// Returns null when the tender may proceed, otherwise a cashier-facing message. Checks run
        /// in order: no response, then status other than Approved, then too little balance.
        /// </summary>
        private string EvaluateTenderBalance(CardResponse response, string what, string tenderCode, decimal amount)
        {
            // Built before the checks so the success and failure logs carry identical details. A
            // missing response logs an available balance of 0.
            var trace = $"Preflight {what}: tenderCode='{tenderCode}', amount={amount}, status={(response == null ? "no response" : response.Status.ToString())}, available={(response == null ? 0m : response.AvailableBalance)}, message='{response?.Message}'";
            string failure = null;
            if (response == null)
            {
                failure = $"Unable to reach lorlaVel to confirm the balance for {what}. No lorlaVel tender has been taken - please retry or use another tender.";
            }
            else if (response.Status != CardRequestStatus.Approved)
            {
                // lorlaVel's own message is shown when present. The status name is the fallback.
                failure = $"{what} cannot be used: {(string.IsNullOrWhiteSpace(response.Message) ? response.Status.ToString() : response.Message)}{Environment.NewLine}{Environment.NewLine}No lorlaVel tender has been taken.";
            }
            else if (response.AvailableBalance < amount)
            {
                failure = $"{what} no longer has enough balance. Applied {amount:C} but only {response.AvailableBalance:C} is available.{Environment.NewLine}{Environment.NewLine}No lorlaVel tender has been taken.";
            }

            // Trace healthy balance checks locally only, they are pure noise on a healthy till.
            // Failures go to the error log.
            if (failure == null)
            {
                ReportLogHelper.LogLocal(trace);
            }
            else
            {
                ReportLogHelper.Logger.LogError("**** TransactionCompleteHelper - PreflightLorlaVelTenders FAILURE: " + trace);
            }

            return failure;
        }

        /// <summary>
        /// Redeems every non-zero gift card tender line against its card number, including negative
        /// lines. Failed cards do not stop the loop. The result is false if any card returned
        /// nothing or an exception occurred. Only the first failure message is kept in
        /// LastRedeemFailure.
        /// </summary>
        public bool GiftCardRedeem(ITransaction transaction, int transactionNumber)
        {
            var result = true;
            int alreadyRedeemed = 0;
            LastRedeemFailure = null;
            try
            {
                var listTenders = new List<ITenderEntry>(transaction.TenderEntryCollection);
                // Evaluated lazily inside the foreach below, after the connector has been created.
                var giftCards = listTenders.Where(t => TenderResolver.IsGiftCardTender(t.Tender.Code) && t.Amount != 0);
                _paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                foreach (var giftCard in giftCards)
                {
                    // Unlike the loyalty redeem, no retry flag is passed here.
                    string response = _paymentEngine.CardRedeem(giftCard.CreditCardNumber, TenderResolver.CodeToSend(giftCard.Tender?.Code, true), transactionNumber.ToString(), giftCard.Amount);
                    // The response, empty on failure, is stored and saved for every line, as in
                    // the loyalty redeem.
                    giftCard.TransitNumber = response;

                    transaction.TenderEntry_Save(giftCard);

                    if (string.IsNullOrEmpty(response))
                    {
                        result = false;
                        if (LastRedeemFailure == null)
                        {
                            LastRedeemFailure = _paymentEngine.LastFailure;
                        }
                    }
                    else
                    {
                        // This count only feeds the exception log, showing how many cards lorlaVel
                        // had already redeemed before the error.
                        alreadyRedeemed++;
                    }
                }
            }
            catch (Exception e)
            {
                ReportLogHelper.Logger.LogErrorEx(e, $"**** TransactionCompleteHelper - GiftCardRedeem FAILURE (transaction {transactionNumber}, {alreadyRedeemed} card(s) already redeemed) ****");
                // Any exception fails the whole redeem, even when earlier cards were approved.
                result = false;
                if (LastRedeemFailure == null)
                {
                    LastRedeemFailure = e.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks whether a gift card number can be loaded. It returns lorlaVel's message only when
        /// the balance call comes back Declined. Every other outcome gives an empty string: the
        /// feature not configured, an accepted balance message, no response, any other status, or
        /// an exception.
        /// </summary>
        public string CheckLoadGiftCard(string giftCardNumber)
        {
            try
            {
                // Gift card handling is off unless both a tender code and at least one gift card
                // SKU are configured.
                if (string.IsNullOrEmpty(_configurationHelper.GIFTCARDTENDERCODE) || _configurationHelper.GIFTCARDSKUS.Count == 0)
                {
                    return string.Empty;
                }
                _paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                var balanceResponse = _paymentEngine.GetCardBalance(giftCardNumber, _configurationHelper.GIFTCARDTENDERCODE);
                if (balanceResponse != null)
                {
                    if (balanceResponse.Status == CardRequestStatus.Approved && !string.IsNullOrEmpty(balanceResponse.Message))
                    {
                        // Approved responses starting with either text are accepted early. Any
                        // other Approved message still ends as an empty string, because only
                        // Declined returns a message.
                        if (balanceResponse.Message.StartsWith("Current balance is") || balanceResponse.Message.StartsWith("Gift card is not provisioned - number is auto provisioned enabled"))
                        {
                            return string.Empty;
                        }
                    }
                    if (balanceResponse.Status == CardRequestStatus.Declined)
                    {
                        return balanceResponse.Message;
                    }
                }
            }
            catch (Exception e)
            {
                ReportLogHelper.Logger.LogErrorEx(e, "**** TransactionCompleteHelper - CheckLoadGiftCard FAILURE ****");
            }
            return string.Empty;
        }

        /// <summary>
        /// Activates each gift card sold as an item, using the card number carried in the item's
        /// "GC:" comment and the item price as the amount. A card whose balance check or activation
        /// fails is reported in a dialog, and the loop moves on to the next card. An exception
        /// stops the remaining cards.
        /// </summary>
        public void LoadLorlavelGiftCardBalance(ITransaction transaction, int transactionNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(_configurationHelper.GIFTCARDTENDERCODE) || _configurationHelper.GIFTCARDSKUS.Count == 0)
                {
                    return;
                }
                var itemsPurchased = new List<ITransactionItem>(transaction.TransactionItemCollection);
                if (itemsPurchased == null || itemsPurchased.Count == 0)
                {
                    return;
                }
                // The SKU test runs first, so the no-number warning in CheckGiftCardForComment
                // appears only for gift card items.
                var listGiftCardItems = itemsPurchased.Where(t => this.IsGiftCardItem(t.ItemLookupCode) && this.CheckGiftCardForComment(t)).ToList();
                if (listGiftCardItems.Count == 0)
                {
                    return;
                }
                _paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                foreach (var giftCardItem in listGiftCardItems)
                {
                    // Strips the "GC:" marker to leave the card number.
                    string giftCardNumber = giftCardItem.Comment.Replace("GC:", string.Empty);
                    // The balance call decides whether the card may be activated. A card not yet
                    // provisioned but with auto provisioning is accepted too.
                    var giftCardBalBeforeLoad = _paymentEngine.GetCardBalance(giftCardNumber, _configurationHelper.GIFTCARDTENDERCODE);
                    if (giftCardBalBeforeLoad == null)
                    {
                        ReportLogHelper.Logger.LogError($"**** TransactionCompleteHelper - LoadLorlavelGiftCardBalance FAILURE: no balance response, gift card not created.  card='{giftCardNumber}', amount={giftCardItem.Price}, transaction={transactionNumber}");
                        MessageBox.Show("Unable to get Card Balance for GiftCard: " + giftCardNumber, "lorlaVel RMH POS Connector");
                    }
                    else
                    {
                        // Activation needs an Approved status plus a message starting with one of
                        // three texts. Any other status or message means no activation.
                        bool willActivate = giftCardBalBeforeLoad.Status == CardRequestStatus.Approved
                                            && !string.IsNullOrEmpty(giftCardBalBeforeLoad.Message)
                                            && (giftCardBalBeforeLoad.Message.StartsWith("Current balance is")
                                                || giftCardBalBeforeLoad.Message.StartsWith("Approved:")
                                                || giftCardBalBeforeLoad.Message.StartsWith("Gift card is not provisioned - number is auto provisioned enabled"));
                        ReportLogHelper.LogLocal($"LoadLorlavelGiftCardBalance: card='{giftCardNumber}', amount={giftCardItem.Price}, "
                            + $"tenderCode='{_configurationHelper.GIFTCARDTENDERCODE}', balanceStatus={giftCardBalBeforeLoad.Status}, "
                            + $"balanceMessage='{giftCardBalBeforeLoad.Message}', willActivate={willActivate}");
                        if (willActivate)
                        {
                            decimal amount = giftCardItem.Price;
                            // The RMH customer account number is passed when present, otherwise
                            // null.
                            CardResponse activateResponse = _paymentEngine.GiftCardActivate(giftCardNumber, amount, transaction?.Customer?.AccountNumber);
                            CheckGiftCardResponse(activateResponse, giftCardNumber);
                        }
                        else
                        {
                            ReportLogHelper.Logger.LogError($"**** TransactionCompleteHelper - LoadLorlavelGiftCardBalance FAILURE: gift card not created.  card='{giftCardNumber}', amount={giftCardItem.Price}, transaction={transactionNumber}, tenderCode='{_configurationHelper.GIFTCARDTENDERCODE}', balanceStatus={giftCardBalBeforeLoad.Status}, balanceMessage='{giftCardBalBeforeLoad.Message}'");
                            frmWarning frmWarning = new frmWarning("GiftCard " + giftCardNumber + " was not created." + Environment.NewLine + Environment.NewLine
                                + $"Balance check returned: {giftCardBalBeforeLoad.Status}" + Environment.NewLine + giftCardBalBeforeLoad.Message
                                + Environment.NewLine + Environment.NewLine + "Tender code used: " + _configurationHelper.GIFTCARDTENDERCODE);
                            frmWarning.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - LoadLorlavelGiftCardBalance FAILURE ****");
                frmWarning frmWarning = new frmWarning("Unable to Activate GiftCard(s). Exception: " + ex.Message);
                frmWarning.ShowDialog();
            }
        }

        /// <summary>
        /// Returns true when the item comment starts with "GC:". Otherwise it logs, warns the
        /// cashier that the card will not be created, and returns false. The price is shown rounded
        /// to two places away from zero, so 12.345 appears as 12.35.
        /// </summary>
        private bool CheckGiftCardForComment(ITransactionItem item)
        {
            ReportLogHelper.LogLocal($"CheckGiftCardForComment: item='{item.ItemLookupCode}', comment='{item.Comment}'");
            if (item.Comment?.StartsWith("GC:") == true)
            {
                return true;
            }

            frmWarning frmWarning = new frmWarning("New Gift Card with Amount: " + Math.Round(item.Price, 2, MidpointRounding.AwayFromZero) + " does not have a lorlaVel Gift Card Number and will not be created.");
            frmWarning.ShowDialog();
            return false;
        }

        /// <summary>
        /// Silent for an Approved activation. A missing response or any other status is logged and
        /// shown in a dialog, with status and message blank when there was no response.
        /// </summary>
        private void CheckGiftCardResponse(CardResponse activateResponse, string giftCardNumber)
        {
            if (activateResponse == null || activateResponse.Status != CardRequestStatus.Approved)
            {
                ReportLogHelper.Logger.LogError($"**** TransactionCompleteHelper - GiftCardActivate FAILURE: card='{giftCardNumber}', status={activateResponse?.Status.ToString() ?? "no response"}, message='{activateResponse?.Message}'");
                frmWarning frmWarning = new frmWarning("Unable to Activate GiftCard: " + giftCardNumber + ". Response Status: " + activateResponse?.Status + " Response Message: " + activateResponse?.Message);
                frmWarning.ShowDialog();
            }
        }

        /// <summary>
        /// Reverses a gift card load on a return. It redeems the negated item price against each
        /// card named by a "GC:" comment. Items without that comment are skipped with no warning,
        /// unlike the load path.
        /// </summary>
        public void RefundLoadGiftCard(ITransaction transaction, int transactionNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(_configurationHelper.GIFTCARDTENDERCODE) || _configurationHelper.GIFTCARDSKUS.Count == 0)
                {
                    return;
                }
                var itemsPurchased = new List<ITransactionItem>(transaction.TransactionItemCollection);
                if (itemsPurchased == null || itemsPurchased.Count == 0)
                {
                    return;
                }
                var listGiftCardItems = itemsPurchased.Where(t => this.IsGiftCardItem(t.ItemLookupCode) && t.Comment?.StartsWith("GC:") == true).ToList();
                if (listGiftCardItems.Count == 0)
                {
                    return;
                }
                _paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                foreach (var giftCardItem in listGiftCardItems)
                {
                    string giftCardNumber = giftCardItem.Comment.Replace("GC:", string.Empty);
                    var giftCardBalanceResponse = _paymentEngine.GetCardBalance(giftCardNumber, _configurationHelper.GIFTCARDTENDERCODE);
                    if (giftCardBalanceResponse == null)
                    {
                        ReportLogHelper.Logger.LogError($"**** TransactionCompleteHelper - RefundLoadGiftCard FAILURE: no balance response, load not reversed.  card='{giftCardNumber}', amount={giftCardItem.Price}, transaction={transactionNumber}");
                        MessageBox.Show("Unable to get Gift Card Balance for Return of GiftCard: " + giftCardNumber, "lorlaVel RMH POS Connector");
                        // A missing balance response skips only this card. The other cards are
                        // still reversed.
                        continue;
                    }
                    // The same three accepted message prefixes as the load path decide whether the
                    // reversal is attempted.
                    if (giftCardBalanceResponse.Status == CardRequestStatus.Approved
                            && !string.IsNullOrEmpty(giftCardBalanceResponse.Message)
                            && (giftCardBalanceResponse.Message.StartsWith("Current balance is")
                                || giftCardBalanceResponse.Message.StartsWith("Approved:")
                                || giftCardBalanceResponse.Message.StartsWith("Gift card is not provisioned - number is auto provisioned enabled")))
                    {
                        decimal amount = giftCardItem.Price;
                        // The reversal is a redeem of the negated price, for example -25.00 for a
                        // 25.00 load. An empty or whitespace response counts as failure.
                        if (string.IsNullOrWhiteSpace(_paymentEngine.CardRedeem(giftCardNumber, _configurationHelper.GIFTCARDTENDERCODE, transactionNumber.ToString(), -amount)))
                        {
                            // lorlaVel's failure text is appended only when the connector recorded
                            // one.
                            frmWarning frmWarning = new frmWarning("Unable to refund loaded Gift Card: " + giftCardNumber + ". Please check lorlaVel Director Account to verify balance and make adjustments." + (string.IsNullOrWhiteSpace(_paymentEngine.LastFailure) ? string.Empty : Environment.NewLine + Environment.NewLine + "lorlaVel said: " + _paymentEngine.LastFailure));
                            frmWarning.ShowDialog();
                        }
                    }
                    else
                    {
                        ReportLogHelper.Logger.LogError($"**** TransactionCompleteHelper - RefundLoadGiftCard FAILURE: balance check did not allow the reversal.  card='{giftCardNumber}', amount={giftCardItem.Price}, transaction={transactionNumber}, balanceStatus={giftCardBalanceResponse.Status}, balanceMessage='{giftCardBalanceResponse.Message}'");
                        frmWarning frmWarning = new frmWarning("Unable to refund loaded Gift Card: " + giftCardNumber + ". Please check lorlaVel Director Account to verify balance and make adjustments." + Environment.NewLine + Environment.NewLine + $"Balance check returned: {giftCardBalanceResponse.Status}" + Environment.NewLine + giftCardBalanceResponse.Message);
                        frmWarning.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - RefundLoadGiftCard FAILURE ****");
                frmWarning frmWarning = new frmWarning("Unable to refund loaded Gift Cards.");
                frmWarning.ShowDialog();
            }
        }

        /// <summary>
        /// Case-insensitive match of the item lookup code against the configured gift card SKUs. It
        /// reads the singleton directly, which is the same object as the field.
        /// </summary>
        private bool IsGiftCardItem(string productCode)
        {
            foreach (var giftCardPLU in ConfigurationHelper.Instance.GIFTCARDSKUS)
            {
                if (giftCardPLU.Equals(productCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Credits back each non-zero gift card tender line by its absolute amount, so a -15.00
        /// line credits 15.00. The result is false if any credit returned nothing, and later cards
        /// are still credited. LastRedeemFailure is not touched.
        /// </summary>
        public bool RefundbLoyalGiftCardTender(ITransaction transaction, int transactionNumber)
        {
            bool result = true;
            try
            {
                var listTenders = new List<ITenderEntry>(transaction.TenderEntryCollection).Where(t => TenderResolver.IsGiftCardTender(t.Tender.Code) && t.Amount != 0).ToList();
                if (listTenders.Count == 0)
                {
                    return result;
                }
                _paymentEngine = new PaymentEngineConnector(_configurationHelper.LOGIN_DOMAIN, _configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                foreach (var giftCard in listTenders)
                {
                    // Holds the card number until the CardCredit call replaces it with lorlaVel's
                    // response.
                    string response = giftCard.CreditCardNumber;
                    // Math.Abs makes the credit positive whatever the sign of the return line.
                    Decimal amount = Math.Abs(giftCard.Amount);
                    response = _paymentEngine.CardCredit(response, TenderResolver.CodeToSend(giftCard.Tender?.Code, true), transactionNumber.ToString(), amount);
                    if (string.IsNullOrEmpty(response))
                    {
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - RefundbLoyalGiftCardTender FAILURE ****");
                // This path also shows the exception to the cashier in a message box, besides
                // logging it.
                MessageBox.Show("RefundbLoyalGiftCardTender - Ex: " + ex.Message, "lorlaVel RMH POS Connector");
            }
            return result;
        }

        /// <summary>
        /// Credits the loyalty amount back to the customer on a return. Only the first loyalty
        /// tender line found is used. Zero amounts or no loyalty line return true without any call.
        /// It returns false when no customer can be found, when the credit response is empty, or
        /// when an exception occurs.
        /// </summary>
        public bool RefundbLoyalLoyaltyTender(ITransaction transaction, int transactionNumber)
        {
            var result = true;
            try
            {
                this._services = new LoyaltyEngineServices();
                // Without a recall transaction the number is 0, and the recall-based lookup below
                // is skipped.
                int recallTransactionNumber = transaction.RecallTransaction?.TransactionNumber ?? 0;
                var listTenders = new List<ITenderEntry>(transaction.TenderEntryCollection);
                var loyaltyCard = listTenders.Find(t => TenderResolver.IsLoyaltyTender(t.Tender.Code));
                if (loyaltyCard == null || loyaltyCard.Amount == 0)
                {
                    return result;
                }
                this._paymentEngine = new PaymentEngineConnector(this._configurationHelper.LOGIN_DOMAIN, this._configurationHelper.ACCESS_KEY, string.Empty, string.Empty);
                // Example: a loyalty line of -12.50 credits 12.50.
                decimal creditAmount = Math.Abs(loyaltyCard.Amount);
                Customer customer = null;

                // The redeem keyed the lorlaVel transaction to the RMH recall transaction's number,
                // so rewind to that first, then to this return transaction's own number, and
                // finally to the loyalty card and the customer's email.
                if (recallTransactionNumber > 0)
                {
                    customer = AsyncHelper.RunSync(() => this._services.GetCustomerBySourceExternalIdAsync(recallTransactionNumber.ToString()));
                }
                if (customer == null || customer.Uid == Guid.Empty)
                {
                    // Tried when the recall lookup was skipped or found no customer with a Uid.
                    customer = AsyncHelper.RunSync(() => this._services.GetCustomerBySourceExternalIdAsync(transactionNumber.ToString()));
                }
                if (customer == null || customer.Uid == Guid.Empty)
                {
                    var searchCustomer = new Customer();
                    // RMH carries the loyalty card as LoyaltyNumber=<cardnumber> in the reference number.
                    if (!string.IsNullOrEmpty(transaction.Transaction_ReferenceNumber) && transaction.Transaction_ReferenceNumber.StartsWith("LoyaltyNumber="))
                    {
                        searchCustomer.LoyaltyCardNumber = transaction.Transaction_ReferenceNumber.Replace("LoyaltyNumber=", string.Empty);
                        customer = AsyncHelper.RunSync(() => this._services.ResolveCustomer(searchCustomer));
                    }
                    if ((customer == null || customer.Uid == Guid.Empty)
                            && transaction.Customer != null && !string.IsNullOrEmpty(transaction.Customer.EmailAddress))
                    {
                        // Cleared so the email search is not narrowed by a card number left from
                        // the previous attempt.
                        searchCustomer.LoyaltyCardNumber = null;
                        searchCustomer.EmailAddress = transaction.Customer.EmailAddress;
                        customer = AsyncHelper.RunSync(() => this._services.ResolveCustomer(searchCustomer));
                    }
                }
                if (customer != null && customer.Uid != Guid.Empty)
                {
                    // The credit is keyed to the customer Uid with no card number, and this
                    // return's own transaction number is the reference. A non-empty response means
                    // success.
                    result = !string.IsNullOrEmpty(this._paymentEngine.CardCredit(
                        string.Empty, TenderResolver.CodeToSend(loyaltyCard.Tender?.Code, false), transactionNumber.ToString(), creditAmount, customer.Uid));
                }
                else
                {
                    result = false;
                    ReportLogHelper.Logger.LogError("**** RefundbLoyalLoyaltyTender: could not resolve customer from recall txn, return txn, loyalty card, or email.");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** TransactionCompleteHelper - RefundbLoyalLoyaltyTender FAILURE ****");
                result = false;
            }
            return result;
        }
    }
}
