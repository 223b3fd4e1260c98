/*
 * Fills a settings file with every element the Master Settings form writes, in its template's
 * order. It then checks that ConfigSampleApp's ConfigurationHelper exposes each value after
 * construction, with encrypted entries decrypted.
 */
using ConfigSampleApp;
using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.ConfigSampleApp
{
    [Collection(SettingsFile.Collection)]
    public class ConfigurationHelperTests
    {
        [Fact]
        public void Reads_every_setting_of_a_file_as_Master_Settings_writes_it()
        {
            // The elements and order of frmConfiguration's template, filled as its Save fills them.
            SettingsFile.Write(
                ("SNIPPET_URL", "http://snippets"), ("LOGIN_DOMAIN", "store1"),
                ("ACCESS_KEY", CryptoGraphy.EncryptPlainTextToCipherText("access")), ("API_KEY", "API-KEY-1"),
                ("DATABASE_CONNECTION_STR", CryptoGraphy.EncryptPlainTextToCipherText("Data Source=db")),
                ("DATASOURCE", "db"), ("DBNAME", "store"), ("USERID", "sa"),
                ("PASSWORD", CryptoGraphy.EncryptPlainTextToCipherText("pw")),
                ("LoyaltyTenderCode", "LOY"), ("GiftCardTenderCode", "GC"), ("GiftCardSkus", "GIFT10,GIFT20"),
                ("EnablebLoyal", "true"), ("DomainUrl", "http://domain"), ("IsWindowsAuthentication", "true"),
                ("ISTestLorlaVelConnection", "true"), ("ISTestDatabaseConnection", "true"));

            var settings = new ConfigurationHelper();

            // The two arrays pair up by position. SNIPPET_URL and SNIPPETURL both come from the
            // single SNIPPET_URL element, and DOMAIN_URL and DOMAINURL both come from DomainUrl.
            // TENDERCODE comes from LoyaltyTenderCode and GIFTCARDSKU from GiftCardSkus.
            // ACCESS_KEY and PASSWORD come back decrypted. ENABLE_lorlaVel stays the string
            // "true", while the last three flags are compared as the bool true.
            Assert.Equal(
                new object[] { "http://snippets", "http://snippets", "store1", "access", "API-KEY-1", "Data Source=db", "db", "store", "sa", "pw", "LOY", "GC", "GIFT10,GIFT20", "true", "http://domain", "http://domain", true, true, true },
                new object[] { settings.SNIPPET_URL, settings.SNIPPETURL, settings.LOGIN_DOMAIN, settings.ACCESS_KEY, settings.API_KEY, settings.DATABASE_CONNECTION_STR, settings.DATASOURCE, settings.DBNAME, settings.USERID, settings.PASSWORD, settings.TENDERCODE, settings.GIFTCARDTENDERCODE, settings.GIFTCARDSKU, settings.ENABLE_lorlaVel, settings.DOMAIN_URL, settings.DOMAINURL, settings.IS_WINDOWS_AUTH, settings.IS_Test_LorlaVel_Connection, settings.IS_Test_Database_Connection });
        }
    }
}
