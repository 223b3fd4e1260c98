/*
 * Wraps a lorlaVel LoyaltyService client so the RMH extension can register the device, open a
 * session, and create, calculate, approve, commit and query carts, coupons, shipments and
 * customers. The constructor builds the client once per instance over a shared static HttpClient.
 * It uses the loyalty URL from ServiceURLHelper and the access key inherited from the
 * ConfigurationHelper base. Most public methods forward one call to a CartResource,
 * CustomerResource or SystemResource endpoint and turn any failure into a null, empty or silent
 * result. An ApiException coded "ServiceRedirect" also sets the shared
 * ServiceURLHelper.IsbLoyalServiceUrlDown flag and records an APIExceptions in apiException, which
 * callers can read to tell a redirect from an ordinary failure.
 */
using lorlaVel.Connectors.LoyaltyEngine;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using lorlaVel.Connectors;
using Newtonsoft.Json;
using RMHExtension.Helpers;
using System;


namespace RMHExtension.Provider
{
    /// <summary>
    /// ACCESS_KEY and SNIPPET_URL come from the ConfigurationHelper base, and this class reads both
    /// only in the constructor.
    /// </summary>
    public class LoyaltyEngineServices : ConfigurationHelper
    {
        /// <summary>
        /// Static, so every instance of this class, and every LoyaltyService those instances build,
        /// shares one HttpClient and its connection pool.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Stays null when ServiceUrls is null or the constructor throws before the assignment. Any
        /// later method call then throws a NullReferenceException on first use, which that method's
        /// general catch logs before returning its default result.
        /// </summary>
        private LoyaltyService service;
        /// <summary>
        /// Set only in the ServiceRedirect branches below and never reset by this class, so it
        /// holds the most recent redirect error until a caller replaces or clears it.
        /// </summary>
        public APIExceptions apiException { get; set; }
        /// <summary>
        /// Construction never throws: every failure is logged and swallowed, so callers cannot tell
        /// from the constructor alone whether the client was created.
        /// </summary>
        public LoyaltyEngineServices()
        {
            try
            {
                // Must come first, because assembly loads triggered by the URL lookup or by
                // building LoyaltyService can only be redirected once the AssemblyResolve handler
                // is attached.
                SetupResolver();

                // Get service URLs
                ServiceURLHelper.GetServiceURL();
                // GetServiceURL fills the static ServiceUrls. If it leaves that value null, no
                // client is created and nothing is logged here, so the failure only shows up when
                // a method is called later.
                if (ServiceURLHelper.ServiceUrls != null)
                {
                    // Each instance gets its own LoyaltyService, but all of them sit on the same
                    // static HttpClient and send the inherited ACCESS_KEY to the loyalty engine
                    // URL.
                    service = new LoyaltyService(_httpClient, ServiceURLHelper.ServiceUrls.LoyaltyEngineApiUrl, ACCESS_KEY);

                    // A non-empty configured SNIPPET_URL overrides the service-supplied snippet
                    // URL. When SNIPPET_URL is null or an empty string, POSSnippetsUrl from
                    // ServiceUrls is written into the static PosSnippetURL instead.
                    ServiceURLHelper.PosSnippetURL = !string.IsNullOrEmpty(SNIPPET_URL) ? SNIPPET_URL : ServiceURLHelper.ServiceUrls.POSSnippetsUrl; 
                }
            }
            catch (Exception ex)
            {
                // Catches failures from resolver setup, the URL lookup and client construction
                // alike. If the throw happens before the assignment above, the instance is left
                // with a null service.
                ReportLogHelper.Logger.LogErrorEx(ex, "**** LoyaltyEngineServices FAILURE: the loyalty service client was not created ****");
            }
            
        }
        /// <summary>
        /// Static, and called from every constructor, so it can run many times in one AppDomain.
        /// </summary>
        private static void SetupResolver()
        {
            // Removing the handler first keeps exactly one subscription however many instances are
            // constructed. Removing a handler that is not attached does nothing, and without this
            // step each constructor call would add another copy of the handler.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomainOnAssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
        }
        /// <summary>
        /// The runtime calls this only when normal binding fails to find an assembly. args.Name is
        /// the full display name, including Version, Culture and PublicKeyToken.
        /// </summary>
        private static Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // StartsWith matches any requested Newtonsoft.Json version. For example, a request for
            // a version other than the one loaded is answered with the assembly that holds
            // JsonSerializer, which is the one this class was built against.
            if (args.Name.StartsWith("Newtonsoft.Json")) return typeof(JsonSerializer).Assembly;
            // Returning null leaves the request to any other resolve handlers, or lets the load
            // fail as usual.
            return null;
        }
        /// <summary>
        /// Method to Get the Device Profile
        /// </summary>
        /// <returns></returns>
        public async Task<DeviceProfile> GetDeviceProfileAsync()
        {
            try
            {
                // Registers this machine by its name and by the version string from GetVersion,
                // which can be null when the assembly reports no version.
                var registerDeviceCommand = new RegisterDeviceCommand()
                {
                    MachineName = System.Environment.MachineName,
                    Version = GetVersion()
                };


                // Each call sends a new registration request, and the device profile returned by
                // RegisterDeviceAsync is handed back unchanged.
                var response = await service.SystemResource.RegisterDeviceAsync(registerDeviceCommand);

                return response;
            }
            catch (ApiException ex)
            {
                // Only the ServiceRedirect code is handled. It marks the loyalty URL as down for
                // all instances through the static flag and stores a user-facing message naming
                // the failing API. An ApiException with any other code is not logged and falls
                // through to return null.
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    // This flag is static and shared, and this class only ever sets it to true,
                    // never back to false.
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    // A new APIExceptions replaces whatever an earlier call stored, so only the
                    // latest redirect survives.
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetDeviceProfileAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: SystemResource.GetDeviceProfileAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: SystemResource.GetDeviceProfileAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
                // Null is the failure signal for both redirect and non-redirect API errors.
                // apiException is what separates them, and only when it was set by this call.
                return null;
            }
            catch (Exception ex)
            {
                // Errors that are not ApiException, such as the NullReferenceException from a
                // missing client, are logged with the outer message and, when present, the inner
                // message.
                Helpers.ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetDeviceProfileAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    Helpers.ReportLogHelper.Logger.LogError("****  LoyaltyEngineServices FAILURE: GetDeviceProfileAsync InnerException Error  = " + ex.InnerException.Message);
                return null;
            }
           


        }
        /// <summary>
        /// Method to Get Device Session
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetSessionAsync()
        {
            try
            {
                // The session's Key is turned into a string. If the response is null, the member
                // access throws and the general catch below returns null.
                String sessionId = (await service.SystemResource.GetSessionAsync()).Key.ToString();

                return sessionId;
            }
            catch (ApiException ex)
            {
                // Same ServiceRedirect handling as in GetDeviceProfileAsync; other ApiException
                // codes return null without logging.
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetSessionAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: SystemResource.GetSessionAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: SystemResource.GetSessionAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
                // Null here means the session could not be obtained for an API reason.
                return null;
            }
            catch (Exception ex)
            {
                // The log text names GetDeviceSessionKey, so searches in the log should use that
                // name for this method's non-API failures.
                Helpers.ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetDeviceSessionKey Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    Helpers.ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetDeviceSessionKey InnerException Error = " + ex.InnerException.Message);
                return null;
            }
        }
        /// <summary>
        /// Method to Create Cart
        /// </summary>
        /// <returns></returns>
        public async Task<string> CreateCart()
        {
            try
            {
                // Two separate fresh GUIDs are used: one identifies the calculate command and the
                // other identifies the new empty cart sent for calculation.
                var calculateCartCommand = new CalculateCartCommand()
                {
                    Uid = Guid.NewGuid(),
                    Cart = new Cart
                    {
                        Uid = Guid.NewGuid()
                    }
                };
                // CalculateCartAsync logs and absorbs its own failures and returns null, so a
                // failed calculation arrives here as a null result rather than an exception.
                var result = await CalculateCartAsync(calculateCartCommand);
                // Both the result and its Cart must be present; otherwise control moves on to the
                // final empty-string return.
                if (result != null && result.Cart != null)
                {
                    // The cart Uid comes from the calculated result rather than the GUID created
                    // above, and is formatted in the default hyphenated form of 32 hex digits.
                    return result.Cart.Uid.ToString();
                }
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "CreateCartUid"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CreateCart Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE:CreateCart InnerException Exception Error={0}", ex.InnerException.Message));
                }
                // The ApiException path returns null, while the other failure paths return an
                // empty string, so callers should treat both as "no cart".
                return null;
            }
            catch (Exception ex)
            {
                Helpers.ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CreateCartUid Exception Error= " + ex.Message);
                if(ex.InnerException != null)
                    Helpers.ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CreateCartUid InnerException Error  = " + ex.InnerException.Message);
            }
            // Reached when the result or its Cart is null, or after a non-API exception has been
            // logged.
            return string.Empty;


        }

        /// <summary>
        /// Method to Create Cart by Source Exernal ID
        /// </summary>
        /// <returns></returns>
        public async Task<CalculatedCart> CreateCartbySourceExternalId(string CartSourceExternalId)
        {
            try
            {
                // Only SourceExternalId is set on the cart. Unlike CreateCart, no cart Uid is
                // assigned here.
                var cart = new Cart
                {
                    SourceExternalId = CartSourceExternalId
                };

                // The command still gets its own fresh Uid, so each call is a separate calculate
                // request even for the same source external id.
                var calculateCartCommand = new CalculateCartCommand()
                {
                    Cart = cart,
                    Uid = Guid.NewGuid()
                };
                // Whatever CalculateCartAsync returns is passed straight back, including the null
                // it returns after logging its own failures.
                return await CalculateCartAsync(calculateCartCommand);
            }
            catch (Exception ex)
            {
                Helpers.ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CreateCartbySourceExternalId Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    Helpers.ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CreateCartbySourceExternalId InnerException Error  = " + ex.InnerException.Message);
            }

            // Reached only after the catch above has logged an exception.
            return null;
        }

        /// <summary>
        /// Method to get the cart by Source External Id
        /// </summary>
        /// <returns></returns>
        public async Task<CalculatedCart> GetBySourceExternalIdAsync(string cartSourceExternalId)
        {
            try
            {
                // Looks the cart up by the POS-side source external id rather than by its Uid; the
                // response is returned unchanged.
                var response = await service.CartResource.GetBySourceExternalIdAsync(cartSourceExternalId);

                return response;
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetBySourceExternalIdAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: GetBySourceExternalIdAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE:GetBySourceExternalIdAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
                
                // Null is returned for every ApiException, but the static flag and apiException
                // are set only for ServiceRedirect.
                return null;
            }
            catch (Exception ex)
            {
                // Unlike most methods here, only the outer exception message is logged on this
                // path.
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetBySourceExternalIdAsync Exception Error= " + ex.Message);
                return null;
            }

        }
        /// <summary>
        /// Method to get the cart by Source External Id
        /// </summary>
        /// <returns></returns>
        public async Task<CalculatedCart> GetCartBySourceExternalId(string cartSourceExternalId)
        {
            try
            {
                // Calls the same CartResource endpoint as GetBySourceExternalIdAsync. Here the
                // ApiException catch does not return, and control falls through to the final
                // return null instead.
                var response = await service.CartResource.GetBySourceExternalIdAsync(cartSourceExternalId);

                return response;
            }
            catch (ApiException ex)
            {
                    // The stored ErrorApi is "GetBySourceExternalIdAsync", so a redirect raised
                    // here is recorded under that name.
                    if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                    {
                        ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                        apiException = new APIExceptions
                        {
                            ErrorCode = ex.Code,
                            ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                            ErrorApi = "GetBySourceExternalIdAsync"
                        };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: GetBySourceExternalIdAsync Exception Error={0}", ex.Message));
                        if (ex.InnerException != null)
                            ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: GetBySourceExternalIdAsync InnerException Exception Error={0}", ex.InnerException.Message));
                    }
                                
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCartBySourceExternalId Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCartBySourceExternalId InnerException Error  = " + ex.InnerException.Message);
                return null;
            }
            // Exit for the ApiException path, which gives the same null as the other failures.
            return null;
        }

        /// <summary>
        /// method to get the customer by Id
        /// </summary>
        /// <returns></returns>
        public async Task<Customer> GetCustomerByExternalIdAsync(string cartExternalId)
        {
            try
            {
                // Returns the customer the service associates with the cart identified by this
                // external id.
                return await service.CartResource.GetCustomerByExternalIdAsync(cartExternalId);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetCustomerByExternalIdAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: GetCustomerByExternalIdAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: GetCustomerByExternalIdAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
              
                // Null means an ApiException occurred, whatever its code.
                return null;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomerByExternalIdAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomerByExternalIdAsync InnerException Error  = " + ex.InnerException.Message);
                return null;
            }
          


        }


        /// <summary>
        /// method to get the customer by cart Source External Id
        /// </summary>
        /// <returns></returns>
        public async Task<Customer> GetCustomerBySourceExternalIdAsync(string cartSourceExternalId)
        {
            try
            {
                // Same as GetCustomerByExternalIdAsync, except the cart is identified by its
                // source external id.
                return await service.CartResource.GetCustomerBySourceExternalIdAsync(cartSourceExternalId); 
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetCustomerBySourceExternalIdAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: GetCustomerBySourceExternalIdAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: GetCustomerBySourceExternalIdAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }

                // Null covers every ApiException; only ServiceRedirect leaves a trace in
                // apiException.
                return null;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomerBySourceExternalId Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomerBySourceExternalId InnerException Error= " + ex.InnerException.Message);
                return null;
            }

        }
        /// <summary>
        /// method to clear all coupons associated with the cart by source External Id
        /// </summary>
        /// <returns></returns>
        public async Task ClearCouponsBySourceExternalIdAsync(string cartSourceExternalId)
        {

            try
            {
                // Returns nothing, so callers learn of a failure only through apiException or
                // IsbLoyalServiceUrlDown, and only when the error was a ServiceRedirect.
                await service.CartResource.ClearCouponsBySourceExternalIdAsync(cartSourceExternalId);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "ClearCouponsBySourceExternalIdAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: ClearCouponsBySourceExternalIdAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: ClearCouponsBySourceExternalIdAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                // Non-API failures are only logged; the caller sees a task that completes
                // normally.
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ClearCouponsBySourceExternalIdAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ClearCouponsBySourceExternalIdAsync InnerException Error  = " + ex.InnerException.Message);
            }
        }
        /// <summary>
        /// method to clear all coupons associated with the cart by cart uid
        /// </summary>
        /// <returns></returns>
        public async Task ClearCouponsByCartUidAsync(string cartUid)
        {
            try
            {
                // new Guid throws FormatException for text not in a GUID format and
                // ArgumentNullException for null. Both reach the general catch and are logged, and
                // the service is never called.
                await service.CartResource.ClearCouponsAsync(new Guid(cartUid));
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    // The stored ErrorApi reads "ClearCouponsBySourceExternalIdAsync" even though
                    // this method clears coupons by cart Uid.
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "ClearCouponsBySourceExternalIdAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: ClearCouponsByCartUidAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: ClearCouponsByCartUidAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
                
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ClearCouponsByCartUidAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ClearCouponsByCartUidAsync InnerException Error  = " + ex.InnerException.Message);
            }
        }

        /// <summary>
        /// Method to Deleting the Cart Shipment based on the Source External ID
        /// </summary>
        /// <returns></returns>
        public async Task DeleteShipmentAsync(DeleteCartShipmentCommand command)
        {
            try
            {
                // The command is passed through as is, so which shipment is removed depends
                // entirely on what the caller put into it.
                await service.CartResource.DeleteShipmentAsync(command);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    // The ErrorApi label is the coupon-clearing name, so a redirect here is
                    // recorded under that name rather than DeleteShipmentAsync.
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "ClearCouponsBySourceExternalIdAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: DeleteShipmentAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: DeleteShipmentAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: DeleteShipmentAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: DeleteShipmentAsync InnerException Error  = " + ex.InnerException.Message);
            }
        }
        /// <summary>
        /// This method is to calculate the cart
        /// </summary>
        /// <param name="calculateCartCommand"></param>
        /// <returns></returns>
        public async Task<CalculatedCart> CalculateCart(CalculateCartCommand calculateCartCommand)
        {
            try
            {

                // Sends the same CalculateAsync request as CalculateCartAsync; the two methods
                // differ only in their log text.
                return await service.CartResource.CalculateAsync(calculateCartCommand);

            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "CalculateAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CalculateAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: CalculateAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CalculateCart Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CalculateCart InnerException Error  = " + ex.InnerException.Message);
            }
            // Shared null exit for both kinds of failure. Unlike GetCartBySourceExternalId, the
            // ApiException catch here also falls through to it.
            return null;
        }

        /// <summary>
        /// Method to Approve the cart
        /// </summary>
        /// <returns></returns>
        public async Task<CartApproval> ApproveCartAsync(ApproveCartCommand approveCommand)
        {
            try
            {
                // Uses the same ApproveAsync endpoint as ApproveCart and handles errors the same
                // way.
                return await service.CartResource.ApproveAsync(approveCommand);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "ApproveAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: ApproveAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: ApproveAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ApproveCartAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ApproveCartAsync InnerException Error  = " + ex.InnerException.Message);
            }
            // Null means the approval was not obtained; callers cannot tell an API error from
            // another error without checking apiException.
            return null;
        }

        /// <summary>
        /// Method to Calculate the cart
        /// </summary>
        /// <returns></returns>
        public async Task<CalculatedCart> CalculateCartAsync(CalculateCartCommand calculateCartCommand)
        {
            try
            {
                // Both CreateCart and CreateCartbySourceExternalId route through this method, so
                // its catch blocks do the logging for those flows.
                return await service.CartResource.CalculateAsync(calculateCartCommand);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "CalculateAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CalculateAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: CalculateAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CalculateAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CalculateAsync InnerException Error=  = " + ex.InnerException.Message);
            }
            // Both catch blocks fall through to this null.
            return null;
        }

        /// <summary>
        /// Method to Get the cart by uid
        /// </summary>
        /// <returns></returns>
        public async Task<CalculatedCart> GetCart(Guid cartUid)
        {
            try
            {
                // Fetches the cart by its Uid; CreateCart returns that Uid as a string, so callers
                // must parse it back into a Guid first.
                var response = await service.CartResource.GetAsync(cartUid);

                return response;
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CartResource.GetAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: CartResource.GetAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCart Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCart InnerException Error  = " + ex.InnerException.Message);
            }
            return null;
        }

        /// <summary>
        /// Method to Approve the Cart
        /// </summary>
        /// <returns></returns>
        public async Task<CartApproval> ApproveCart(ApproveCartCommand approveCommand)
        {
            try
            {
                // Same endpoint and handling as ApproveCartAsync, apart from the log text in the
                // general catch.
                return await service.CartResource.ApproveAsync(approveCommand);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "ApproveAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: ApproveAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: ApproveAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ApproveCart Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ApproveCart InnerException Error=  = " + ex.InnerException.Message);
            }
            return null;
        }
        /// <summary>
        /// Method to Commit the Cart
        /// </summary>
        /// <returns></returns>
        public async Task<CartCommitment> CommitAsync(CommitCartCommand commitCommand)
        {
            try
            {
                // Commits the cart described by commitCommand and returns the CartCommitment from
                // the service unchanged.
                return await service.CartResource.CommitAsync(commitCommand);
            }
            catch (ApiException ex)
            {
                // Only ServiceRedirect sets the flag and apiException, as in the other methods.
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "CommitAsync"
                    };
                }
                // Unlike the other methods, logging here sits outside the ServiceRedirect check,
                // so every ApiException code is written to the log, not just redirects.
                ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CommitAsync Exception Error={0}", ex.Message));
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: CommitAsync InnerException Exception Error={0}", ex.InnerException.Message));
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CommitAsync Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: CommitAsync InnerException Error=  = " + ex.InnerException.Message);
            }
            return null;
        }
        /// <summary>
        /// Method to Commit Cart with the Cart Source External ID
        /// </summary>
        /// <returns></returns>
        public async Task<AssignCartExternalIdResponse> AssignCartCommitmentSourceExternalIdCommitAsync(AssignCartExternalIdCommand commitCommand)
        {
            try
            {
                // Sends AssignExternalIdAsync with the caller's command and returns its response
                // unchanged.
                return await service.CartResource.AssignExternalIdAsync(commitCommand);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    // ErrorApi is set to the response type's name rather than to the method's
                    // name.
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "AssignCartExternalIdResponse"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: AssignCartExternalIdResponse Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: AssignCartExternalIdResponse InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: AssignCartExternalIdResponse Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: AssignCartExternalIdResponse InnerException Error=  = " + ex.InnerException.Message);
            }
            return null;
        }
        /// <summary>
        /// Method to save the Customer
        /// </summary>
        /// <returns></returns>
        public async Task<SaveCustomerResponse> SaveCustomer(SaveCustomerCommand customer)
        {
            try
            {
                // Saves the customer in the command through CustomerResource and returns the
                // service's SaveCustomerResponse as is.
                var response = await service.CustomerResource.SaveAsync(customer);

                return response;
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "SaveAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CustomerResource.SaveAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: CustomerResource.SaveAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: SaveCustomer Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: SaveCustomer InnerException Error=   = " + ex.InnerException.Message);
            }
            return null;
        }
        /// <summary>
        /// Method to Get Customer by their Id
        /// </summary>
        /// <returns></returns>
        public async Task<Customer> GetCustomerbyId(Guid customerUid)
        {
            try
            {
                // Uses CustomerResource.GetAsync, which takes a customer Uid, not
                // CartResource.GetAsync, which takes a cart Uid; passing the wrong kind of Guid
                // goes to the wrong resource.
                var response = await service.CustomerResource.GetAsync(customerUid);

                return response;
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CustomerResource.GetAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: CustomerResource.GetAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomerbyId Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomerbyId InnerException Error=  = " + ex.InnerException.Message);
            }
            return null;
        }
        /// <summary>
        /// Method to Get the Customer using Cart UID
        /// </summary>
        /// <returns></returns>
        public async Task<Customer> GetCustomer(Guid cartUid)
        {
            try
            {
                // Reads the customer attached to a cart, so cartUid must be a cart Uid, not a
                // customer Uid.
                var response = await service.CartResource.GetCustomerAsync(cartUid);

                return response;
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetCustomerAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: CartResource.GetCustomerAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: CartResource.GetCustomerAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomer Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: GetCustomer InnerException Error=   = " + ex.InnerException.Message);
            }
            return null;
        }
        /// <summary>
        /// Method to Search the Customer
        /// </summary>
        /// <returns></returns>
        public async Task<Customer> ResolveCustomer(Customer searchCustomer)
        {
            try
            {
                // Sends searchCustomer to ResolveAsync and returns the Customer the service
                // resolves from the fields set on it.
                return await service.CustomerResource.ResolveAsync(searchCustomer);

            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "ResolveAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: ResolveAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE: ResolveAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ResolveCustomer Exception Error= " + ex.Message);
                if (ex.InnerException != null)
                    ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ResolveCustomer InnerException Error=  = " + ex.InnerException.Message);
            }
            return null;
        }
        /// <summary>
        /// Method to Clear the Customer attached to the Cart by Cart UID
        /// </summary>
        /// <returns></returns>
        public async Task ClearCartCustomerAsync(Guid cartUid)
        {
            try
            {
                // Detaches the customer from the cart; nothing is returned on success.
                await service.CartResource.ClearCustomerAsync(cartUid);
            }
            catch (ApiException ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Code) && ex.Code == "ServiceRedirect")
                {
                    ServiceURLHelper.IsbLoyalServiceUrlDown = true;
                    // The redirect is recorded with ErrorApi "GetBySourceExternalIdAsync", not
                    // this method's name.
                    apiException = new APIExceptions
                    {
                        ErrorCode = ex.Code,
                        ErrorDescription = "A lorlaVel error occurred. Please restart your RMH POS and try again.",
                        ErrorApi = "GetBySourceExternalIdAsync"
                    };
                    ReportLogHelper.Logger.LogError(string.Format("****  FAILURE: ClearCartCustomerAsync Exception Error={0}", ex.Message));
                    if (ex.InnerException != null)
                        ReportLogHelper.Logger.LogError(string.Format("**** FAILURE:ClearCartCustomerAsync InnerException Exception Error={0}", ex.InnerException.Message));
                }

            }
            catch (Exception ex)
            {
                // Only the outer message is logged on this path, and the caller sees a task that
                // completes normally.
                ReportLogHelper.Logger.LogError("**** LoyaltyEngineServices FAILURE: ClearCartCustomerAsync Exception Error= " + ex.Message);
            }
        }

        /// <summary>
        /// Get the version of the executing assembly
        /// </summary>
        /// <returns></returns>
        private static string GetVersion()
        {
            // GetExecutingAssembly is the assembly containing this class, so the version reported
            // at device registration is this extension's own assembly version.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;

            if (version != null)
            {

                return version.ToString();
            }
            else
            {

                // The null is passed on as RegisterDeviceCommand.Version without any substitute
                // value.
                return null;
            }

        }
    }

}
