/*
 * Starts the plugin once and checks what start-up leaves behind. The engine URL comes from the
 * cloud store's base URL, and SSL3 is left out of the process-wide protocols. The device profile
 * and info panel are set, and the store's database gets the custom buttons, reason codes, gift
 * card tender and ORDDISC item.
 */
using System.Linq;
using LorlaVel.Tests.Support;
using RMHExtension.Helpers;
using Xunit;

namespace LorlaVel.Tests.Plugin
{
    [Collection(SettingsFile.Collection)]
    public class StartTests
    {
        [Fact]
        public void The_plugin_starts_finds_its_services_and_provisions_the_store()
        {
            using (var register = new Register())
            {
                register.Start();

                Assert.Equal(register.Cloud.Store.BaseUrl, ServiceURLHelper.ServiceUrls.LoyaltyEngineApiUrl);
                Assert.False(System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Ssl3));
                Assert.Contains("QuickSignup", DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities);
                Assert.Equal("lorlaVel", register.Panels.SelectedInfoPanelTitle);
                // Scalar returns object. Convert.ToInt64 lets the count be compared with a long
                // literal whatever integer type the database returns.
                Assert.Equal(12L, System.Convert.ToInt64(register.Db.Scalar("SELECT COUNT(*) FROM CustomButtons WHERE Caption LIKE 'lorlaVel %'")));
                Assert.Equal(4L, System.Convert.ToInt64(register.Db.Scalar("SELECT COUNT(*) FROM ReasonCode WHERE Type = 4")));
                Assert.Equal("lorlaVel Gift Card", register.Db.Scalar("SELECT Description FROM Tender WHERE Code = 'GC'"));
                Assert.Equal(7L, System.Convert.ToInt64(register.Db.Scalar("SELECT ItemType FROM Item WHERE ItemLookupCode = 'ORDDISC'")));
            }
        }
    }
}
