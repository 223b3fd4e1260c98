/*
 * Wraps a WCF payment web service for card operations on one configured store and device. The
 * constructor resolves a single endpoint URL and keeps the access key, store code and device code,
 * and every operation passes these as the first three arguments of its service call. Each
 * operation builds a fresh client through GetPaymentEngineService, fills one request object, makes
 * one call, and ends with Abort in a finally block unless Close already ran and cleared the client
 * variable. GetCardBalance and GiftCardActivate rethrow failures, while the other operations log
 * them and return null or an empty string. A ServiceRedirect ApiException in any operation sets
 * the shared ServiceURLHelper.IsbLoyalServiceUrlDown flag.
 */
using lorlaVel.Connectors;
using RMHExtension.Helpers;
using RMHExtension.PaymentEngine;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace RMHExtension.Provider
{

    public class PaymentEngineConnector
    {
        /// <summary>
        /// Sent as the first argument of every service call; only its first and last four
        /// characters can surface through DiagnosticTarget.
        /// </summary>
        private string _accessKey;
        /// <summary>
        /// Full endpoint address fixed once by the constructor; whether it contains "https:"
        /// decides if GetPaymentEngineService enables transport security.
        /// </summary>
        private string _webserviceUrl;
        /// <summary>
        /// Store and device codes are set only in the constructor and passed unchanged with the
        /// access key on every request.
        /// </summary>
        private string _storeCode;
        private string _deviceCode;

        ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;

        /// <summary>Describes the connector's configured webservice target for diagnostics.
        /// The access key is masked.</summary>
        public string DiagnosticTarget
        {
            get
            {
                // Masks the key by length: null or empty gives "<empty>", eight characters or
                // fewer gives "****", and a longer key such as "0123456789" gives "0123…6789", so
                // short keys are never partly shown.
                string keyDesc = string.IsNullOrEmpty(_accessKey)
                    ? "<empty>"
                    : _accessKey.Length <= 8 ? "****" : _accessKey.Substring(0, 4) + "…" + _accessKey.Substring(_accessKey.Length - 4);
                // The store and device codes are wrapped in quotes so an empty value still shows
                // up as '' instead of vanishing from the text.
                return $"url={_webserviceUrl}, accessKey={keyDesc}, storeCode='{_storeCode}', deviceCode='{_deviceCode}'";
            }
        }


        /// <summary>Constructor
        ///          
        /// Accepts either a raw loginDomain or a pre-resolved webservice URL. A configured
        /// payment API URL takes precedence over both.</summary>
        public PaymentEngineConnector(string loginDomain, string accessKey, string storeCode, string deviceCode, string customWebServiceUrl = null)
        {
            // Re-resolve the dynamic service URLs before wiring the URL.
            ServiceURLHelper.GetServiceURL();
            // A non-empty PaymentApiUrl from ServiceURLHelper replaces whatever
            // customWebServiceUrl the caller passed, so the configured URL wins over both
            // arguments.
            if (ServiceURLHelper.ServiceUrls != null && !string.IsNullOrEmpty(ServiceURLHelper.ServiceUrls.PaymentApiUrl))
            {
                customWebServiceUrl = ServiceURLHelper.ServiceUrls.PaymentApiUrl;                                
            }   

            string loginDomainUrl;
            // Any non-blank override is used as the base as given, with no scheme added;
            // loginDomain is only read when no override exists, and in that case a null
            // loginDomain throws from StartsWith.
            if (!string.IsNullOrWhiteSpace(customWebServiceUrl))
            {
                loginDomainUrl = customWebServiceUrl;
            }
            else if (loginDomain.StartsWith("localhost", StringComparison.InvariantCultureIgnoreCase))
            {
                loginDomainUrl = "http://" + loginDomain;
            }
            else if (loginDomain.StartsWith("127.0.0.1", StringComparison.InvariantCultureIgnoreCase))
            {
                // Same plain-http treatment for loginDomain values that begin with the loopback
                // address, including any port suffix.
                loginDomainUrl = "http://" + loginDomain;
            }
            else
            {
                // Any other loginDomain becomes a subdomain prefix with "-ws" appended under a
                // fixed host, always over https.
                loginDomainUrl = $"https://{loginDomain}-ws.lorlavel.com";
            }
                     
            _webserviceUrl = $"{loginDomainUrl}/ws35/PaymentEngine.svc";
            _accessKey = accessKey;
            _storeCode = storeCode;
            _deviceCode = deviceCode;
        }

        /// <summary>Get the PaymentEngine webservice client</summary>
        private PaymentEngine.PaymentEngineClient GetPaymentEngineService()
        {
            // ServicePointManager.SecurityProtocol is process-wide, so each client creation forces
            // TLS 1.2 for all outgoing connections in the process, not just this client.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            var endpoint = new EndpointAddress(_webserviceUrl);
            var binding = new BasicHttpBinding();

            // The check is a case-sensitive substring test; a URL written as "HTTPS:" keeps the
            // default binding with no transport security.
            if (_webserviceUrl.Contains("https:"))
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            }
            // A new client is built on each call and owned by the calling method, which must Close
            // or Abort it.
            return new PaymentEngineClient(binding, endpoint);
        }

        /// <summary>
        /// Looks up a card balance and returns the raw service response. Unlike most operations
        /// here, every failure is rethrown to the caller instead of being turned into a null
        /// result.
        /// </summary>
        public CardResponse GetCardBalance(string cardNumber, string tenderCode, Guid? customerUid = null, bool swiped = false)
        {
            var serviceClient = this.GetPaymentEngineService();

            try
            {
                CardBalanceRequest request = new CardBalanceRequest();
                // Sends no customer id when the helper reports the Guid as missing or empty;
                // otherwise it sends the Guid's string form.
                request.CustomerUid = lorlaVel.GuidExtensions.IsNullOrEmpty(customerUid) ? null : customerUid.ToString();
                request.TenderCode = tenderCode;
                request.CardNumber = cardNumber;
                // No PIN is ever sent; the card is identified only by number, tender code and the
                // swiped flag.
                request.CardPin = "";
                request.Swiped = swiped;

                CardResponse response = serviceClient.GetCardBalance(_accessKey, _storeCode, _deviceCode, request);

                List<string> lines = new List<string>();
                if (response.Status == CardEventStatusDto.Success)
                {
                    lines.Add($"CardBalance() succeeded.  Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");
                }
                else
                {
                    lines.Add($"CardBalance() FAILED.  Status={response.Status} ");
                    lines.Add($"    Message:{response.Message} ");
                }


                // Closing and then nulling the client on the success path stops the finally block
                // from also calling Abort on it.
                serviceClient.Close();
                serviceClient = null;

                return response;


            }
            catch (ApiException ex)
            {
                // Only a ServiceRedirect ApiException sets the down flag and is logged here; any
                // other ApiException is rethrown with no log entry, and the general Exception
                // handler below does not catch it.
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: GetCardBalance Exception Error={ex.Message}");
                    if (ex.InnerException != null)
                    {
                        ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: GetCardBalance InnerException Exception Error={ex.InnerException.Message}");
                    }
                }
                // Rethrowing with "throw ex" resets the exception's stack trace to this method.
                throw ex;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: GetCardBalance Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: GetCardBalance InnerException Exception Error={ex.InnerException.Message}");
                }
                throw ex;
            }
            finally
            {
                // Reached with a non-null client only when the call or Close threw, so Abort tears
                // down the faulted channel.
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }

        }

        /// <summary>
        /// Activates a gift card with the given amount and optional customer code; it follows the
        /// same close-on-success and rethrow-on-failure pattern as GetCardBalance.
        /// </summary>
        public CardResponse GiftCardActivate(string cardNumber, decimal amount, string customerCode = null)
        {
            var serviceClient = this.GetPaymentEngineService();

            CardResponse response = null;
            try
            {
                GiftCardActivateRequest request = new GiftCardActivateRequest() { CardNumber = cardNumber, Amount = amount, CustomerCode = customerCode };

                // A non-success Status is not treated as an error here; the response is returned
                // as is, and the caller has to check Status.
                response = serviceClient.GiftCardActivate(_accessKey, _storeCode, _deviceCode, request);

                List<string> lines = new List<string>();
                if (response.Status == CardEventStatusDto.Success)
                {
                    lines.Add($"GiftCardActivate() succeeded.  Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");

                }
                else
                {
                    lines.Add($"GiftCardActivate() FAILED.  Status={response.Status} ");
                    lines.Add($"    Message:{response.Message} ");
                }

                // Close and null come after the Status check, so a successful call skips Abort in
                // the finally block.
                serviceClient.Close();
                serviceClient = null;

                return response;

            }
            catch (ApiException ex)
            {
                // As in GetCardBalance, only ServiceRedirect failures are logged in this handler
                // before the rethrow.
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: GiftCardActivate Exception Error={ex.Message}");
                    if (ex.InnerException != null)
                    {
                        ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: GiftCardActivate InnerException Exception Error={ex.InnerException.Message}");
                    }
                }
                throw ex;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: GiftCardActivate Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: GiftCardActivate InnerException Exception Error={ex.InnerException.Message}");
                }
                throw ex;
            }
            finally
            {
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }

        }


        /// <summary>
        /// Places an authorization hold and returns the service response, or null if any exception
        /// occurred, because both handlers log and fall through instead of rethrowing.
        /// </summary>
        public CardResponse CardAuthorize(string cardNumber, string tenderCode, string transExternalId, decimal amount,
            string customerCode = null, Guid? customerUid = null, bool swiped = false)
        {
            var serviceClient = this.GetPaymentEngineService();

            CardResponse response = null;
            try
            {
                CardAuthorizeRequest request = new CardAuthorizeRequest();
                request.CardNumber = cardNumber;
                request.CustomerCode = customerCode;
                // The customer id is sent only when it has a value other than Guid.Empty;
                // otherwise it is sent as null.
                request.CustomerUid = customerUid.HasValue && customerUid.Value != Guid.Empty ? customerUid.Value.ToString() : null;
                request.CardPin = "";
                request.Swiped = swiped;
                request.Amount = amount;
                request.TenderCode = tenderCode;
                request.TransactionExternalId = transExternalId;

                // With no Close on this path, the finally block's Abort ends the client after
                // successful calls as well.
                response = serviceClient.CardAuthorize(_accessKey, _storeCode, _deviceCode, request);


                List<string> lines = new List<string>();
                if (response.Status == CardEventStatusDto.Success)
                {
                    lines.Add($"CardAuthorize() succeeded.  Authorization Code:{response.TransactionCode} ");
                    lines.Add($"    Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");
                }
                else
                {
                    lines.Add($"CardAuthorize() FAILED.  Status={response.Status} ");
                    lines.Add($"    Message:{response.Message} ");
                    lines.Add($"    Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");
                }


            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                }
                // Unlike the two rethrowing operations, every ApiException is logged here, whether
                // or not it set the down flag.
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardAuthorize Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardAuthorize InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardAuthorize Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardAuthorize InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            finally
            {
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }


            // Callers must treat null as a failed or unreachable call; a non-null response may
            // still carry a failed Status.
            return response;

        }


        /// <summary>Refunds a transaction and returns the refund transaction code,
        /// or an empty string when the refund did not succeed.</summary>
        public string CardRefund(string captureTransCode, string transExternalId, decimal amount)
        {
            // Starts empty and is replaced only by a successful response's TransactionCode, so the
            // empty string covers failed Status, exceptions and redirects alike.
            string authorizeTransCode = "";
            var serviceClient = this.GetPaymentEngineService();

            try
            {
                CardRefundRequest request = new CardRefundRequest();
                request.Amount = amount;
                request.TransactionCode = captureTransCode;
                request.TransactionExternalId = transExternalId;
                // The external transaction id is sent as both TransactionExternalId and
                // ReferenceNumber.
                request.ReferenceNumber = transExternalId;
                CardResponse response = serviceClient.CardRefund(_accessKey, _storeCode, _deviceCode, request);

                List<string> lines = new List<string>();
                if (response.Status == CardEventStatusDto.Success)
                {
                    // Only a Success status copies the code out; for any other status the
                    // service's Message is not returned to the caller.
                    authorizeTransCode = response.TransactionCode;
                    lines.Add($"CardRefund() succeeded.  Transaction Code:{response.TransactionCode}");
                    lines.Add($"    Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");

                }
                else
                {
                    lines.Add($"CardRefund() FAILED.  Status={response.Status} ");
                    lines.Add($"    Message:{response.Message} ");
                }
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                }
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardRefund Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardRefund InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardRefund Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardRefund InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            finally
            {
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }


            // An empty string is the only failure signal from this method, and callers cannot tell
            // a declined refund from a transport error.
            return authorizeTransCode;

        }

        /// <summary>
        /// Releases an earlier authorization identified by its transaction code. No Status check is
        /// made, so the response is returned as received, or null when an exception was logged.
        /// </summary>
        public CardResponse CardReleaseAuth(string authTransCode)
        {
            CardResponse response = null;

            var serviceClient = this.GetPaymentEngineService();

            try
            {
                CardReleaseRequest authRelease = new CardReleaseRequest()
                {
                    TransactionCode = authTransCode,
                };
                // The request carries only the transaction code; amount and external id are not
                // part of a release.
                response = serviceClient.CardRelease(_accessKey, _storeCode, _deviceCode, authRelease);

                // Close and null run only after the call returns, leaving Abort in finally for the
                // failure paths.
                serviceClient.Close();
                serviceClient = null;

            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                }
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardReleaseAuth Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardReleaseAuth InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardReleaseAuth Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardReleaseAuth InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            finally
            {
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }


            // A null result means an exception was caught and logged; otherwise the caller
            // inspects Status on the response.
            return response;

        }

        /// <summary>
        /// Captures an earlier authorization for the given amount and returns the response, or null
        /// when an exception was caught and logged.
        /// </summary>
        public CardResponse CardCapture(string authTransCode, string transExternalId, decimal amount)
        {


            var serviceClient = this.GetPaymentEngineService();

            CardResponse response = null;
            try
            {
                CardCaptureRequest request = new CardCaptureRequest();
                request.TransactionCode = authTransCode;
                request.Amount = amount;
                request.TransactionExternalId = transExternalId;
                // As in refunds, the external id fills both the external id and the reference
                // number fields.
                request.ReferenceNumber = transExternalId;
                response = serviceClient.CardCapture(_accessKey, _storeCode, _deviceCode, request);

                List<string> lines = new List<string>();
                if (response.Status == CardEventStatusDto.Success)
                {
                    lines.Add($"CardCapture() succeeded.  Transaction Code:{response.TransactionCode}");
                    lines.Add($"    Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");

                }
                else
                {
                    lines.Add($"CardCapture() FAILED.  Status={response.Status} ");
                    lines.Add($"    Message:{response.Message} ");
                }

            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                }
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardCapture Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardCapture InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardCapture Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardCapture InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            finally
            {
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }


            // Null only after a caught exception; a declined capture still returns the response
            // with its failed Status.
            return response;

        }


        /// <summary>
        /// Redeems value from a card in one step and returns the resulting transaction code, or an
        /// empty string on a failed Status or any caught exception.
        /// </summary>
        public string CardRedeem(string cardNumber, string tenderCode, 
            string transExternalId, decimal amount, Guid? customerUid = null, bool swiped = false)
        {
            string authorizeTransCode = "";

            var serviceClient = this.GetPaymentEngineService();

            try
            {
                CardRedeemRequest request = new CardRedeemRequest();
                request.CardNumber = cardNumber;
                // A missing customer id is sent as the text of Guid.Empty, not as null as in
                // CardAuthorize.
                request.CustomerUid = (customerUid ?? Guid.Empty).ToString();
                request.CardPin = "";
                request.Swiped = swiped;
                // The amount is always sent as positive, so a caller passing -25.00 redeems 25.00;
                // the sign carries no meaning for the service.
                request.Amount = Math.Abs(amount); 
                request.TenderCode = tenderCode;
                request.TransactionExternalId = transExternalId;
                request.ReferenceNumber = transExternalId;
                CardResponse response = serviceClient.CardRedeem(_accessKey, _storeCode, _deviceCode, request);

                List<string> lines = new List<string>();
                if (response.Status == CardEventStatusDto.Success)
                {
                    authorizeTransCode = response.TransactionCode;
                    lines.Add($"CardRedeem() succeeded.  Transaction Code:{response.TransactionCode}");
                    lines.Add($"    Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");

                }
                else
                {
                    lines.Add($"CardRedeem() FAILED.  Status={response.Status} ");
                    lines.Add($"    Message:{response.Message} ");

                }

            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                }
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardRedeem Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardRedeem InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardRedeem Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardRedeem InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            finally
            {
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }


            // Same contract as CardRefund: the transaction code on success, an empty string
            // otherwise.
            return authorizeTransCode;

        }


        /// <summary>
        /// Adds value to a card and returns the transaction code on success, or an empty string
        /// after a failed Status or a caught exception.
        /// </summary>
        public string CardCredit(string cardNumber, string tenderCode,
            string transExternalId, decimal amount,
            Guid? customerUid = null, bool swiped = false)
        {
            string authorizeTransCode = "";

            var serviceClient = this.GetPaymentEngineService();

            try
            {
                CardCreditRequest request = new CardCreditRequest();
                request.CardNumber = cardNumber;
                // A missing customer id is sent as the text of Guid.Empty, matching CardRedeem; no
                // CardPin field is set on this request.
                request.CustomerUid = (customerUid ?? Guid.Empty).ToString();    
                request.Swiped = swiped;
                // Unlike CardRedeem, the amount is passed through unchanged, so its sign reaches
                // the service as given.
                request.Amount = amount;
                request.TenderCode = tenderCode;
                request.TransactionExternalId = transExternalId;
                request.ReferenceNumber = transExternalId;
                CardResponse response = serviceClient.CardCredit(_accessKey, _storeCode, _deviceCode, request);

                List<string> lines = new List<string>();
                if (response.Status == CardEventStatusDto.Success)
                {
                    authorizeTransCode = response.TransactionCode;
                    lines.Add($"CardCredit() succeeded.  Transaction Code:{response.TransactionCode}");
                    lines.Add($"    Current Balance={response.CurrentBalance}, Available Balance={response.AvailableBalance} ");

                }
                else
                {
                    lines.Add($"CardCredit() FAILED.  Status={response.Status} ");
                    lines.Add($"    Message:{response.Message} ");

                }

                // Close and null happen after the status handling, so Abort in finally runs only
                // when the call or Close threw.
                serviceClient.Close();
                serviceClient = null;
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                }
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardCredit Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardCredit InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError($"**** PaymentEngine  FAILURE: CardCredit Exception Error={ex.Message}");
                if (ex.InnerException != null)
                {
                    ReportLogHelper.Logger.LogError($"**** PaymentEngine FAILURE: CardCredit InnerException Exception Error={ex.InnerException.Message}");
                }
            }
            finally
            {
                if (serviceClient != null)
                    serviceClient.Abort(); // Always call Abort() in a finally
            }


            // An empty string is the only sign of failure; the code is filled only when the status
            // was Success.
            return authorizeTransCode;

        }


    }
}
