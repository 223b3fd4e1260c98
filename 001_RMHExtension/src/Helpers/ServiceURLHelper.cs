/*
 * Fetches the lorlaVel service URL set, caches it in a shared static field, and sends every
 * request through one static HttpClient. The parameterless GetServiceURL fetches once with the
 * configured login domain and domain URL, but only when both connection test flags pass. The
 * overload takes the domain values from its caller and skips that check, and UpdateServiceURL
 * always refetches. Each fetch that completes clears IsbLoyalServiceUrlDown, and each failure is
 * logged and returns null.
 */
using System;
using System.Net.Http;
using System.Windows;
using lorlaVel.Connectors;
using lorlaVel.Connectors.LoyaltyEngine;
using Microsoft.Win32;

namespace RMHExtension.Helpers
{
    public static class ServiceURLHelper
    {
        /// <summary>
        /// Shared by all fetches, so requests reuse one client rather than creating one per call.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        private static ConfigurationHelper _configurationHelper;
        public static ServiceUrls ServiceUrls;
        public static bool IsbLoyalServiceUrlDown;
        public static DeviceProfile DeviceProfile;
        public static string PosSnippetURL;

        public static ServiceUrls GetServiceURL()
        {
            try
            {
                _configurationHelper = ConfigurationHelper.Instance;
                // Returns null while either test flag is false, even when URLs were cached
                // earlier.
                if (!_configurationHelper.IS_Test_LorlaVel_Connection ||
                    !_configurationHelper.IS_Test_Database_Connection) return null;
                if (ServiceUrls == null && _configurationHelper.ENABLE_lorlaVel != null &&
                    _configurationHelper.ENABLE_lorlaVel.Equals("true"))
                {
                    ServiceUrls = lorlaVel.Utilities.AsyncHelper.RunSync(() =>
                        lorlaVelService.GetServiceUrlsAsync(_httpClient,_configurationHelper.LOGIN_DOMAIN, _configurationHelper.DOMAIN_URL));
                    // Reached only after a fetch that did not throw; nothing in this class sets
                    // the flag to true.
                    IsbLoyalServiceUrlDown = false;
                }

                return ServiceUrls;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** ServiceURLHelper in GetServiceURL FAILURE:");
            }

            return null;
        }
        
        /// <summary>
        /// Gets service URLs for the given login domain and domain URL.
        /// </summary>
        /// <param name="loginDomain">Login domain</param>
        /// <param name="domainURL">Domain URL</param>
        public static ServiceUrls GetServiceURL(string loginDomain, string domainURL)
        {
            try
            {
                _configurationHelper = ConfigurationHelper.Instance;
                // Only a call made while no URLs are cached uses the passed domains; later calls
                // return the cache whatever arguments they get.
                if (ServiceUrls == null && _configurationHelper.ENABLE_lorlaVel != null &&
                    _configurationHelper.ENABLE_lorlaVel.Equals("true"))
                {
                    ServiceUrls = lorlaVel.Utilities.AsyncHelper.RunSync(() =>
                        lorlaVelService.GetServiceUrlsAsync(_httpClient, loginDomain, domainURL));
                    IsbLoyalServiceUrlDown = false;
                }

                return ServiceUrls;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** ServiceURLHelper in GetServiceURL FAILURE:");
            }

            return null;
        }

        /// <summary>
        /// Always refetches when lorlaVel is enabled, replacing the cached URLs; returns null when
        /// disabled or on error.
        /// </summary>
        public static ServiceUrls UpdateServiceURL()
        {
            try
            {
                _configurationHelper = ConfigurationHelper.Instance;

                if (_configurationHelper.ENABLE_lorlaVel != null &&
                    _configurationHelper.ENABLE_lorlaVel.Equals("true"))
                {
                    // Replaces the cache even when URLs were already loaded; if the call throws,
                    // the previous cache is kept and null is returned.
                    ServiceUrls =lorlaVel.Utilities.AsyncHelper.RunSync(() =>
                        lorlaVelService.GetServiceUrlsAsync(_httpClient,_configurationHelper.LOGIN_DOMAIN, _configurationHelper.DOMAIN_URL));
                    IsbLoyalServiceUrlDown = false;
                    return ServiceUrls;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** ServiceURLHelper in UpdateServiceURL FAILURE:");
            }
            return null;
        }
    }
}
