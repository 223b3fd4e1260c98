/*
 * Runs the ClearDataApp executable under Mono against the fixture's SQL Server database and checks
 * which custom button rows it removes. It then runs the executable again without a settings file
 * and reads the complaint it logs. Both runs use the shared settings file, so the class joins
 * SettingsFile's collection to keep other tests from rewriting that file mid-run. A separate test
 * checks that the fixture's Scalar passes SQL errors on as SqlException.
 */
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using CustomApplication;
using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.ClearDataApp
{
    [Collection(SettingsFile.Collection)]
    public class ClearDataAppTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _db;

        public ClearDataAppTests(SqlServerFixture db)
        {
            _db = db;
        }

        [Fact]
        public void Deletes_the_plugin_buttons_and_leaves_the_others()
        {
            // The assertions below expect Find Customer, Master Settings and GiftCard Balance to
            // be deleted, while Exclude Discount stays despite the prefix. Every row shares Number
            // 1 and Style 4, so only the caption tells them apart.
            foreach (var caption in new[] { "lorlaVel Find Customer", "lorlaVel Master Settings", "lorlaVel GiftCard Balance", "lorlaVel Exclude Discount", "Void" })
                _db.Scalar("INSERT INTO CustomButtons (Number, Caption, Command, Description, Style) VALUES (1, @Caption, '', '', 4)", ("@Caption", caption));
            // The connection string and password are written encrypted because the app reads them
            // back through the same CryptoGraphy.
            SettingsFile.Write(
                ("DATABASE_CONNECTION_STR", CryptoGraphy.EncryptPlainTextToCipherText(_db.ConnectionString)),
                ("DATASOURCE", "127.0.0.1"), ("DBNAME", "store"), ("USERID", "sa"),
                ("PASSWORD", CryptoGraphy.EncryptPlainTextToCipherText("pw")));

            // The executable is looked up in the test assembly's own folder.
            var exe = Path.Combine(Path.GetDirectoryName(typeof(SettingsFileTests).Assembly.Location), "ClearDataApp.exe");
            using (var run = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardError = true }))
            {
                // WaitForExit returns false after 60 seconds, which fails the test instead of
                // hanging it.
                Assert.True(run.WaitForExit(60000));
                // On a nonzero exit code, the app's standard error becomes the failure message.
                Assert.True(run.ExitCode == 0, run.StandardError.ReadToEnd());
            }

            // Two rows remain, and the next query confirms they are exactly the two expected
            // captions.
            Assert.Equal(2L, System.Convert.ToInt64(_db.Scalar("SELECT COUNT(*) FROM CustomButtons")));
            Assert.Equal(2L, System.Convert.ToInt64(_db.Scalar("SELECT COUNT(*) FROM CustomButtons WHERE Caption IN ('lorlaVel Exclude Discount', 'Void')")));

            // Without a settings file it says why in its log, D:\RMHLogging.txt (under Mono, D:/ below its working folder).
            File.Delete(SettingsFile.Path);
            // A random temporary folder with a D: subfolder gives the log path a place to land
            // inside that folder.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "D:"));
            using (var run = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, WorkingDirectory = folder }))
                Assert.True(run.WaitForExit(60000));
            Assert.Contains("POSConnectorSettings", File.ReadAllText(Path.Combine(folder, "D:", "RMHLogging.txt")));
        }

        [Fact]
        public void A_failing_statement_reaches_the_caller_as_SqlException()
        {
            // The bad table name must appear in the exception message, which shows that the
            // server's error text passes through unchanged.
            var ex = Assert.Throws<SqlException>(() => _db.Scalar("SELECT Nope FROM NoSuchTable"));
            Assert.Contains("NoSuchTable", ex.Message);
        }
    }
}
