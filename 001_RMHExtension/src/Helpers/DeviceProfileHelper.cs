/*
 * Caches the loyalty engine's device profile in a shared static field and exposes the order
 * discount allocation code from it. GetDeviceProfile fetches once and then reuses the cache,
 * GetOrderDiscountCode triggers that fetch on demand, and UpdateDeviceProfile always refetches and
 * replaces the cache. Each fetch runs the async service call through AsyncHelper.RunSync, so the
 * caller blocks until it completes.
 */
using System;
using System.Windows;
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Utilities;
using RMHExtension.Provider;

namespace RMHExtension.Helpers
{
    public static class DeviceProfileHelper
    {
        // Cached device profile.
        public static DeviceProfile _deviceProfile = null;

        public static DeviceProfile GetDeviceProfile()
        {
            try
            {
                var configurationHelper = ConfigurationHelper.Instance;
                // Returns null while either connection test flag is false, even when a profile was
                // cached by an earlier call.
                if (!configurationHelper.IS_Test_LorlaVel_Connection ||
                    !configurationHelper.IS_Test_Database_Connection) return null;
                // Only fetch when no profile is cached yet.
                if (_deviceProfile == null && configurationHelper.ENABLE_lorlaVel != null &&
                    configurationHelper.ENABLE_lorlaVel.Equals("true"))
                {
                    // ENABLE_lorlaVel must equal "true" exactly, since string.Equals is ordinal
                    // and case-sensitive; a new service instance is created for each fetch.
                    var leServices = new LoyaltyEngineServices();
                    _deviceProfile = AsyncHelper.RunSync(() => leServices.GetDeviceProfileAsync());
                }
                return _deviceProfile;
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** DeviceProfileHelper in GetDeviceProfile FAILURE:");
                // The error is logged and shown in a message box that blocks this thread until
                // dismissed; because the assignment never ran, the cache keeps its previous value.
                MessageBox.Show("GetDeviceProfile: " + ex.Message);
                return null;
            }
        }

        public static string GetOrderDiscountCode()
        {
            // If fetching fails or is skipped, _deviceProfile stays null and there is no code.
            if (_deviceProfile == null)
            {
                GetDeviceProfile();
            }
            return _deviceProfile?.OrderDiscountAllocationCode;
        }
        
        /// <summary>
        /// Updates the deviceProfile, Typically In PostPayload Response e.g. From LE Service Been Called
        /// </summary>
        /// <returns>DeviceProfile</returns>
        public static DeviceProfile UpdateDeviceProfile()
        {
            try
            {
                var configurationHelper = ConfigurationHelper.Instance;
                if (configurationHelper.ENABLE_lorlaVel != null && configurationHelper.ENABLE_lorlaVel.Equals("true"))
                {
                    var leServices = new LoyaltyEngineServices();
                    // Unlike GetDeviceProfile, this checks neither the connection test flags nor
                    // the cache, so every enabled call refetches.
                    _deviceProfile = AsyncHelper.RunSync(() => leServices.GetDeviceProfileAsync());
                    return _deviceProfile;
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** DeviceProfileHelper in UpdateDeviceProfile FAILURE:");
            }
            // Reached when lorlaVel is disabled or the fetch threw; after a failed refetch the
            // earlier cached profile stays in place even though null is returned.
            return null;
        }
    }
}
