/*
 * Sends card operations (balance, activation, authorize, capture, release, redeem, credit, refund)
 * to a PaymentEngine web service over a WCF basic HTTP binding, building one fresh client per
 * attempt. The constructor fixes the endpoint once. The access key, store code and device code are
 * passed unchanged on every request. Each public operation follows the same shape: build a client,
 * clear LastFailure, fill a request object and call the service. A non-Success or missing answer
 * then goes to RecordNotApproved, and a thrown exception goes to RecordException. GetCardBalance
 * and GiftCardActivate rethrow after logging; the other operations swallow the exception and
 * return null or an empty string, leaving LastFailure as the only sign of why.
 */
using System;
using lorlaVel;
using RMHExtension.PaymentEngine;
using RMHExtension.Helpers;

namespace RMHExtension.Provider
{
    /// <summary>
    /// Wraps the lorlaVel PaymentEngine service. Each call builds its own client, clears LastFailure,
    /// and logs answers that are not approved with masked card data. Callers read LastFailure for
    /// the reason.
    /// </summary>
    public class PaymentEngineConnector
    {
        /// <summary>
        /// These three values are set once by the constructor and sent as the first three arguments
        /// of every service call. _webserviceUrl is the full endpoint, including the
        /// /ws35/PaymentEngine.svc path.
        /// </summary>
        private string _accessKey;
        private string _webserviceUrl;
        private string _storeCode;
        private string _deviceCode;

        /// <summary>
        /// Non-secret description of the service target and credential identity, for the failure
        /// log.  Logs only the first and last 4 characters of the access key, never the key itself.
        /// </summary>
        public string DiagnosticTarget
        {
            get
            {
                // Keys of 8 characters or fewer are hidden entirely as ****. Longer keys show 4
                // characters at each end, so a 10-character key ABCDEFGHIJ prints as ABCD…GHIJ.
                string keyPrint = string.IsNullOrEmpty(_accessKey) ? "<empty>"
                    : (_accessKey.Length <= 8 ? "****" : _accessKey.Substring(0, 4) + "…" + _accessKey.Substring(_accessKey.Length - 4));
                return "url=" + _webserviceUrl + ", accessKey=" + keyPrint + ", storeCode='" + _storeCode + "', deviceCode='" + _deviceCode + "'";
            }
        }

        private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;

        public PaymentEngineConnector(string loginDomain, string accessKey, string storeCode, string deviceCode, string customWebServiceUrl = null)
        {
            // This runs before ServiceUrls is read. When it yields a non-empty PaymentApiUrl, that
            // value replaces whatever customWebServiceUrl the caller passed.
            ServiceURLHelper.GetServiceURL();

            if (ServiceURLHelper.ServiceUrls != null && !string.IsNullOrEmpty(ServiceURLHelper.ServiceUrls.PaymentApiUrl))
            {
                customWebServiceUrl = ServiceURLHelper.ServiceUrls.PaymentApiUrl;
            }
            string url;

            // A whitespace-only custom URL counts as absent. In that case loginDomain must be
            // non-null, because the branches below call StartsWith on it and a null would throw
            // NullReferenceException.
            if (!string.IsNullOrWhiteSpace(customWebServiceUrl))
            {
                url = customWebServiceUrl;
            }
            else if (loginDomain.StartsWith("localhost", StringComparison.InvariantCultureIgnoreCase))
            {
                // Local hosts get plain http, so GetPaymentEngineService also leaves transport
                // security off for them.
                url = "http://" + loginDomain;
            }
            else if (loginDomain.StartsWith("127.0.0.1", StringComparison.InvariantCultureIgnoreCase))
            {
                url = "http://" + loginDomain;
            }
            else
            {
                url = $"https://{loginDomain}-ws.lorlavel.com";
            }

            // The service path is appended to whichever base was chosen, so a custom URL is
            // expected as a base without the .svc path.
            _webserviceUrl = $"{url}/ws35/PaymentEngine.svc";

            _accessKey = accessKey;
            _storeCode = storeCode;
            _deviceCode = deviceCode;
        }

        private PaymentEngineClient GetPaymentEngineService()
        {
            // Sets the process-wide ServicePointManager protocol to TLS 1.2 each time a client is
            // built, replacing the previous setting for every other HTTP connection in the same
            // process.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;            
            var endpointAddress = new System.ServiceModel.EndpointAddress(_webserviceUrl);
            var basicHttpBinding = new System.ServiceModel.BasicHttpBinding();

            // Transport security is switched on only when the endpoint string contains https:, so
            // http endpoints run without it.
            if (_webserviceUrl.Contains("https:"))
                basicHttpBinding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;

            // Returns a new client for every call, and each caller is responsible for closing or
            // aborting it.
            return new PaymentEngineClient(basicHttpBinding, endpointAddress);
        }

        /// <summary>
        /// Why the most recent operation did not succeed - the lorlaVel CardResponse.Message, or the
        /// exception message for a transport/timeout failure.  Cleared at the start of each call.
        /// </summary>
        public string LastFailure { get; private set; }

        /// <summary>
        /// Records a non-approved (or empty) response to the standard log.
        /// </summary>
        private void RecordNotApproved(string operation, CardResponse response, string requestInfo)
        {
            // A null answer gets a fixed message because there is no Status or Message to report.
            // When Message is blank, LastFailure falls back to the Status enum name, so a non-null
            // response still leaves a reason.
            if (response == null)
            {
                LastFailure = "No response from lorlaVel.";
                ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: {operation} returned no response.  {requestInfo}, target={DiagnosticTarget}");
                return;
            }

            // Message is the human-readable answer (insufficient funds, wrong PIN, expired card...).
            LastFailure = string.IsNullOrWhiteSpace(response.Message) ? response.Status.ToString() : response.Message;
            // Balances are logged alongside Status and Message. Card details in requestInfo were
            // already masked by DescribeRequest.
            ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: {operation} not approved.  Status={response.Status}, Message='{response.Message}', CurrentBalance={response.CurrentBalance}, AvailableBalance={response.AvailableBalance}, {requestInfo}, target={DiagnosticTarget}");
        }

        /// <summary>
        /// Records a call that failed at the transport layer - the service never answered.
        /// </summary>
        private void RecordException(string operation, Exception ex, string requestInfo)
        {
            // The as-cast yields null for any exception that is not an ApiException, and then the
            // exception type name is logged in place of a code.
            var apiException = ex as lorlaVel.Connectors.ApiException;

            // Only the ServiceRedirect code flips the shared
            // ServiceURLHelper.IsbLoyalServiceUrlDown flag. Other codes and other exception types
            // just set LastFailure and log.
            if (apiException != null && apiException.Code == "ServiceRedirect")
                ServiceURLHelper.IsbLoyalServiceUrlDown = true;

            // LastFailure carries the raw exception text, such as a timeout message, rather than
            // an answer from the service.
            LastFailure = ex.Message;
            ReportLogHelper.Logger.LogErrorEx(ex, $"**** PaymentEngine FAILURE: {operation} {(apiException != null ? "ApiException Code=" + apiException.Code : ex.GetType().Name)}, Error={ex.Message}, {requestInfo}, target={DiagnosticTarget}");
        }

        private static string DescribeRequest(string cardNumber, string tenderCode, string transExternalId, decimal? amount, Guid? customerUid)
        {
            // A null amount prints as empty and a null customerUid prints as Guid.Empty, so every
            // log line has the same fields whichever operation built it.
            return $"tenderCode='{tenderCode}', amount={amount}, transExternalId='{transExternalId}', card='{MaskCardNumber(cardNumber)}', customerUid={customerUid ?? Guid.Empty}";
        }

        /// <summary>
        /// Logs only the masked card number (last 4 digits) so full account numbers never appear
        /// in the log file.
        /// </summary>
        private static string MaskCardNumber(string cardNumber)
        {
            // Null or empty input stays empty, and values of 4 characters or fewer come back
            // unchanged. A longer value such as 1234567890 becomes ****7890.
            if (string.IsNullOrEmpty(cardNumber))
                return string.Empty;

            return cardNumber.Length > 4
                ? "****" + cardNumber.Substring(cardNumber.Length - 4)
                : cardNumber;
        }

        public RMHExtension.PaymentEngine.CardResponse GetCardBalance(string cardNumber, string tenderCode, Guid? customerUid = null, bool swiped = false)
        {
            // The client is created before the try block, so a failure while building it is
            // neither recorded nor caught here.
            var paymentEngine = GetPaymentEngineService();
            // LastFailure is reset so that a reason left by an earlier call is not mistaken for
            // this call's reason.
            LastFailure = null;
            var requestInfo = DescribeRequest(cardNumber, tenderCode, null, null, customerUid);
            try
            {
                var request = new RMHExtension.PaymentEngine.CardBalanceRequest();
                // CustomerUid is sent as null when IsNullOrEmpty reports true, and otherwise as
                // the Guid string.
                request.CustomerUid = customerUid.IsNullOrEmpty() ? null : customerUid.ToString();
                request.TenderCode = tenderCode;
                request.CardNumber = cardNumber;
                request.CardPin = "";
                request.Swiped = swiped;

                var result = paymentEngine.GetCardBalance(_accessKey, _storeCode, _deviceCode, request);

                // A non-Success answer is still returned after logging, so callers must check
                // Status themselves rather than test for null.
                if (result == null || result.Status != CardRequestStatus.Success)
                {
                    RecordNotApproved("GetCardBalance", result, requestInfo);
                }

                // Closing and nulling the client on the normal path stops the finally block from
                // aborting it. After an exception the reference is still set, so Abort runs
                // instead.
                paymentEngine.Close();
                paymentEngine = null;
                return result;
            }
            catch (Exception ex)
            {
                RecordException("GetCardBalance", ex, requestInfo);
                // Unlike most operations here, a transport failure during a balance lookup is
                // rethrown after logging.
                throw;
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }
        }

        /// <summary>
        /// Sends cardNumber, amount and an optional customerCode for activation, and returns the
        /// raw response for the caller to check Status.
        /// </summary>
        public RMHExtension.PaymentEngine.CardResponse GiftCardActivate(string cardNumber, decimal amount, string customerCode = null)
        {
            var paymentEngine = GetPaymentEngineService();
            LastFailure = null;
            // Activation has no tender code or external id, so those fields show as empty in the
            // log text, and customerCode is appended.
            var requestInfo = DescribeRequest(cardNumber, null, null, amount, null) + $", customerCode='{customerCode}'";
            try
            {
                var request = new GiftCardActivateRequest()
                {
                    CardNumber = cardNumber,
                    Amount = amount,
                    CustomerCode = customerCode
                };

                var result = paymentEngine.GiftCardActivate(_accessKey, _storeCode, _deviceCode, request);

                if (result == null || result.Status != CardRequestStatus.Success)
                {
                    RecordNotApproved("GiftCardActivate", result, requestInfo);
                }

                paymentEngine.Close();
                paymentEngine = null;
                return result;
            }
            catch (Exception ex)
            {
                RecordException("GiftCardActivate", ex, requestInfo);
                // Rethrown like GetCardBalance, so activation callers see transport failures as
                // exceptions.
                throw;
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }

        }

        /// <summary>
        /// Places an AUTH hold for amount. The client is never closed on success; the finally block
        /// always aborts it. When the call throws, this returns null and LastFailure holds the
        /// exception message.
        /// </summary>
        public RMHExtension.PaymentEngine.CardResponse CardAuthorize(string cardNumber, string tenderCode, string transExternalId, decimal amount,
                                                                     string customerCode = null, Guid? customerUid = null, bool swiped = false)
        {
            PaymentEngineClient paymentEngine = GetPaymentEngineService();
            CardResponse result = null;
            LastFailure = null;
            var requestInfo = DescribeRequest(cardNumber, tenderCode, transExternalId, amount, customerUid);
            try
            {
                // CustomerUid is null for both a missing value and Guid.Empty.
                // TransactionExternalId ties the hold to the caller's transaction.
                var request = new CardAuthorizeRequest
                {
                    CardNumber = cardNumber,
                    CustomerCode = customerCode,
                    CustomerUid = customerUid.HasValue && customerUid.Value != Guid.Empty ? customerUid.Value.ToString() : null,
                    CardPin = "",
                    Swiped = swiped,
                    Amount = amount,
                    TenderCode = tenderCode,
                    TransactionExternalId = transExternalId
                };

                result = paymentEngine.CardAuthorize(_accessKey, _storeCode, _deviceCode, request);

                if (result == null || result.Status != CardRequestStatus.Success)
                {
                    RecordNotApproved("CardAuthorize", result, requestInfo);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a null return means either no response
                // or a transport failure, and only the text of LastFailure tells them apart.
                RecordException("CardAuthorize", ex, requestInfo);
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }

            return result;
        }

        /// <summary>
        /// Refunds against a captured transaction and returns the new refund transaction code. It
        /// returns an empty string for any failure: not approved, no response, or an exception.
        /// </summary>
        public string CardRefund(string captureTransCode, string transExternalId, decimal amount)
        {
            string refundTransactionCode = "";
            RMHExtension.PaymentEngine.PaymentEngineClient paymentEngine = GetPaymentEngineService();
            LastFailure = null;
            var requestInfo = DescribeRequest(null, null, transExternalId, amount, null) + $", captureTransCode='{captureTransCode}'";
            try
            {
                var request = new CardRefundRequest();
                request.Amount = amount;
                request.TransactionCode = captureTransCode;
                request.TransactionExternalId = transExternalId;
                // transExternalId is sent both as the external id and as the reference number, as
                // CardCapture, CardRedeem and CardCredit also do.
                request.ReferenceNumber = transExternalId;
                var refundResult = paymentEngine.CardRefund(_accessKey, _storeCode, _deviceCode, request);
                // Only a non-null Success answer yields a code. Everything else goes through
                // RecordNotApproved, which handles the null case itself.
                if (refundResult != null && refundResult.Status == CardRequestStatus.Success)
                {
                    refundTransactionCode = refundResult.TransactionCode;
                }
                else
                {
                    RecordNotApproved("CardRefund", refundResult, requestInfo);
                }
            }
            catch (Exception ex)
            {
                RecordException("CardRefund", ex, requestInfo);
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }
            return refundTransactionCode;
        }

        // Releases an existing AUTH hold at lorlaVel's PaymentEngine.
        public RMHExtension.PaymentEngine.CardResponse CardReleaseAuth(string authTransCode)
        {
            // release stays null if the call throws, and that null is what the caller receives.
            RMHExtension.PaymentEngine.CardResponse release = null;
            RMHExtension.PaymentEngine.PaymentEngineClient paymentEngine = GetPaymentEngineService();
            LastFailure = null;
            var requestInfo = $"authTransCode='{authTransCode}'";
            try
            {
                var request = new RMHExtension.PaymentEngine.CardReleaseRequest();
                request.TransactionCode = authTransCode;

                release = paymentEngine.CardRelease(_accessKey, _storeCode, _deviceCode, request);

                if (release == null || release.Status != CardRequestStatus.Success)
                {
                    RecordNotApproved("CardReleaseAuth", release, requestInfo);
                }

                // Closed on success like GetCardBalance, but exceptions here are swallowed rather
                // than rethrown.
                paymentEngine.Close();
                paymentEngine = null;
            }
            catch (Exception ex)
            {
                RecordException("CardReleaseAuth", ex, requestInfo);
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }

            return release;
        }

        /// <summary>
        /// Captures <paramref name="amount"/> against the AUTH hold identified by
        /// <paramref name="authTransCode"/> and tags the resulting transaction with
        /// <paramref name="transExternalId"/>. Returns the CardResponse so the caller can inspect
        /// the new TransactionCode.
        /// </summary>
        public RMHExtension.PaymentEngine.CardResponse CardCapture(string authTransCode, string transExternalId, decimal amount)
        {
            PaymentEngineClient paymentEngine = GetPaymentEngineService();
            CardResponse result = null;
            LastFailure = null;
            var requestInfo = DescribeRequest(null, null, transExternalId, amount, null) + $", authTransCode='{authTransCode}'";
            try
            {
                // The hold's code goes in TransactionCode. Nothing here compares amount to the
                // authorized amount.
                var request = new CardCaptureRequest
                {
                    TransactionCode = authTransCode,
                    Amount = amount,
                    TransactionExternalId = transExternalId,
                    ReferenceNumber = transExternalId
                };

                result = paymentEngine.CardCapture(_accessKey, _storeCode, _deviceCode, request);

                if (result == null || result.Status != CardRequestStatus.Success)
                {
                    RecordNotApproved("CardCapture", result, requestInfo);
                }
            }
            catch (Exception ex)
            {
                // Swallowed like CardAuthorize, so a null return with LastFailure set means the
                // service was not reached or threw.
                RecordException("CardCapture", ex, requestInfo);
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }
            return result;
        }

        /// <summary>
        /// Redeems amount from the card and returns the transaction code, or an empty string when
        /// no attempt succeeds.
        /// </summary>
        public string CardRedeem(string cardNumber, string tenderCode, string transExternalId, decimal amount, Guid? customerUid = null, bool swiped = false, bool retryOnError = false)
        {
            // One command id for the whole request, including any retry.
            var commandUid = Guid.NewGuid().ToString();

            // status holds the service's answer, or null when no response came back or the call
            // threw. The retry test below depends on that difference.
            CardRequestStatus? status;
            var transCode = CardRedeemAttempt(cardNumber, tenderCode, transExternalId, amount, customerUid, swiped, commandUid, out status);

            // When the caller allows it, an Error answer is retried once with the same request.
            if (retryOnError && string.IsNullOrEmpty(transCode) && status == CardRequestStatus.Error)
            {
                // LastFailure here still holds the first attempt's reason. The second attempt
                // clears and overwrites it.
                ReportLogHelper.Logger.LogWarning($"**** PaymentEngine CardRedeem answered Error ('{LastFailure}'); retrying once with CommandUid={commandUid}.  transExternalId='{transExternalId}'");

                // Waits 1.5 seconds on the calling thread before retrying. A thrown exception or a
                // null response leaves status null and is not retried. A Success with an empty
                // transaction code is not retried either.
                System.Threading.Thread.Sleep(1500);
                // Reusing commandUid sends both attempts under one command id, and status is
                // overwritten with the second answer.
                transCode = CardRedeemAttempt(cardNumber, tenderCode, transExternalId, amount, customerUid, swiped, commandUid, out status);

                if (!string.IsNullOrEmpty(transCode))
                    ReportLogHelper.Logger.LogWarning($"**** PaymentEngine CardRedeem retry succeeded.  Transaction Code={transCode}, CommandUid={commandUid}, transExternalId='{transExternalId}'");
            }

            return transCode;
        }

        /// <summary>
        /// Performs a single redeem call and reports the answer's status through the out parameter,
        /// so CardRedeem can decide whether to retry.
        /// </summary>
        private string CardRedeemAttempt(string cardNumber, string tenderCode, string transExternalId, decimal amount, Guid? customerUid, bool swiped, string commandUid, out CardRequestStatus? status)
        {
            string retVal = "";
            RMHExtension.PaymentEngine.PaymentEngineClient paymentEngine = GetPaymentEngineService();
            LastFailure = null;
            status = null;
            var requestInfo = DescribeRequest(cardNumber, tenderCode, transExternalId, amount, customerUid) + $", commandUid={commandUid}";
            try
            {
                var request = new CardRedeemRequest();
                request.CardNumber = cardNumber;
                // A missing customer is sent as the string of Guid.Empty rather than null, unlike
                // GetCardBalance and CardAuthorize.
                request.CustomerUid = (customerUid ?? Guid.Empty).ToString();
                request.CardPin = "";
                request.Swiped = swiped;
                // The amount is always sent as positive, so -12.50 goes out as 12.50.
                request.Amount = Math.Abs(amount);
                request.TenderCode = tenderCode;
                request.TransactionExternalId = transExternalId;
                request.ReferenceNumber = transExternalId;
                // CommandUid comes from CardRedeem and is identical on both attempts.
                request.CommandUid = commandUid;

                var redeemResult = paymentEngine.CardRedeem(_accessKey, _storeCode, _deviceCode, request);

                // Captured before the checks so it is set even for non-Success answers. A null
                // response leaves it null.
                status = redeemResult?.Status;

                if (redeemResult != null && redeemResult.Status == CardRequestStatus.Success)
                {
                    retVal = redeemResult.TransactionCode;
                }
                else
                {
                    RecordNotApproved("CardRedeem", redeemResult, requestInfo);
                }

                // A Success that carries no transaction code is recorded as a failure.
                if (redeemResult != null && redeemResult.Status == CardRequestStatus.Success && string.IsNullOrEmpty(retVal))
                {
                    // A Success leaves LastFailure null, so it is set here. This way an empty
                    // return still comes with a reason to read.
                    LastFailure = "lorlaVel approved the redeem but returned no transaction code.";
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardRedeem approved with no transaction code.  Message='{redeemResult.Message}', {requestInfo}, target={DiagnosticTarget}");
                }
            }
            catch (Exception ex)
            {
                // Swallowed, and status stays null, which keeps CardRedeem from retrying.
                RecordException("CardRedeem", ex, requestInfo);
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }
            return retVal;
        }

        /// <summary>
        /// Credits amount to the card and returns the transaction code, or an empty string on any
        /// failure. Unlike CardRedeemAttempt, the amount is sent as given without Math.Abs, and no
        /// PIN field is set.
        /// </summary>
        public string CardCredit(string cardNumber, string tenderCode, string transExternalId, decimal amount, Guid? customerUid = null, bool swiped = false)
        {
            string retVal = "";
            RMHExtension.PaymentEngine.PaymentEngineClient paymentEngine = GetPaymentEngineService();
            LastFailure = null;
            var requestInfo = DescribeRequest(cardNumber, tenderCode, transExternalId, amount, customerUid);
            try
            {
                var request = new CardCreditRequest();
                request.CardNumber = cardNumber;
                request.CustomerUid = (customerUid ?? Guid.Empty).ToString();
                request.Swiped = swiped;
                request.Amount = amount;
                request.TenderCode = tenderCode;
                request.TransactionExternalId = transExternalId;
                request.ReferenceNumber = transExternalId;

                var creditResult = paymentEngine.CardCredit(_accessKey, _storeCode, _deviceCode, request);

                if (creditResult != null && creditResult.Status == CardRequestStatus.Success)
                {
                    retVal = creditResult.TransactionCode;
                }
                else
                {
                    RecordNotApproved("CardCredit", creditResult, requestInfo);
                }

                // Closed on the success path, so Abort in the finally block runs only after an
                // exception.
                paymentEngine.Close();
                paymentEngine = null;
            }
            catch (Exception ex)
            {
                RecordException("CardCredit", ex, requestInfo);
            }
            finally
            {
                if (paymentEngine != null)
                    paymentEngine.Abort();
            }
            return retVal;
        }
    }
}
