using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace RMHExtension.Helpers
{
    /// <summary>
    /// The Windows Forms browser renders pages as Internet Explorer 7 unless the program is listed
    /// under FEATURE_BROWSER_EMULATION; the snippet pages need IE 11.
    /// </summary>
    public static class WebBrowserHelper
    {
        private const string EmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
        private const int InternetExplorer11 = 11001;

        /// <summary>For this process.</summary>
        public static void FixBrowserVersion()
        {
            FixBrowserVersion(Process.GetCurrentProcess().ProcessName);
        }

        /// <summary>For the named program (without ".exe").</summary>
        public static void FixBrowserVersion(string appName)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(EmulationKey))
                {
                    key.SetValue(appName + ".exe", InternetExplorer11, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** WebBrowserHelper - FixBrowserVersion FAILURE ****");
            }
        }
    }
}
