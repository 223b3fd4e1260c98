/*
 * Writes a settings file holding an encrypted connection string and password, then checks that
 * ConfigurationHelper decrypts those values and passes plain values such as DBNAME through as
 * written.
 */
using CustomApplication;
using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.ClearDataApp
{
    [Collection(SettingsFile.Collection)]
    public class SettingsFileTests
    {
        [Fact]
        public void ConfigurationHelper_decrypts_the_encrypted_settings()
        {
            SettingsFile.Write(
                ("DATABASE_CONNECTION_STR", CryptoGraphy.EncryptPlainTextToCipherText("Data Source=db;User ID=u;Password=p")),
                ("DATASOURCE", "db"), ("DBNAME", "store"), ("USERID", "u"),
                ("PASSWORD", CryptoGraphy.EncryptPlainTextToCipherText("secret")));

            // Construction alone loads and decrypts the file; no other call is needed before the
            // properties are read.
            var settings = new ConfigurationHelper();

            Assert.Equal("Data Source=db;User ID=u;Password=p", settings.DATABASE_CONNECTION_STR);
            Assert.Equal("store", settings.DBNAME);
            Assert.Equal("secret", settings.PASSWORD);
        }
    }
}
