/*
 * Drives the configuration form through the Master Settings button and through reflection, and
 * checks what lands in the settings file, in ConfigurationHelper and in the POS database. Each
 * test queues form handlers, presses the button, and reads the settings back with
 * ConfigurationHelper.Reload. A click on a button that shows a message of its own is posted with
 * BeginInvoke. The click then runs inside the form's modal loop, and the next queued handler can
 * answer the message.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorlaVel.Tests.Support;
using RMHExtension;
using RMHExtension.Helpers;
using Xunit;
using CryptoGraphy = ConfigSampleApp.CryptoGraphy;

namespace LorlaVel.Tests.Plugin
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so the tests that share the settings
    /// file and static helpers never run at the same time.
    /// </summary>
    [Collection(SettingsFile.Collection)]
    public class SettingsTests
    {
        [Fact]
        public void Master_Settings_locks_the_api_key_and_saves_the_settings_file()
        {
            using (var register = new Register(configured: false).Start())
            {
                register.Dialogs.Then(form =>
                {
                    Dialogs.Type(form, "txtLoginDomain", Register.LoginDomain);
                    Dialogs.Type(form, "txtApiKey", "API-KEY-1");
                    // The service URL is entered without its trailing slash.
                    Dialogs.Type(form, "domainUrltxt", register.Cloud.Store.BaseUrl.TrimEnd('/'));
                    // Lock is an async handler: its continuation comes back to the form's thread,
                    // as it does in the POS's own window. It is clicked from the form's own message
                    // loop, so the message it shows is answered too.
                    form.BeginInvoke(new Action(() =>
                    {
                        // The current context is kept and put back right after the click, so the
                        // Windows Forms context applies only while Lock starts.
                        var context = SynchronizationContext.Current;
                        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                        Dialogs.Click(form, "lockBtn");
                        SynchronizationContext.SetSynchronizationContext(context);
                    }));
                }).Then(locked =>
                {
                    // The second handler receives Lock's message. Once it is closed, the
                    // configuration form is fetched from Application.OpenForms, because this
                    // handler is given only the message.
                    locked.Close();
                    var form = Application.OpenForms.OfType<frmConfiguration>().Single();
                    Dialogs.Type(form, "txtDBDataSource", "127.0.0.1," + register.Db.ConnectionString.Split(',', ';')[1]);
                    Dialogs.Type(form, "txtDBName", "store");
                    Dialogs.Find<ComboBox>(form, "authenticationComboBox").SelectedItem = "SQL Server Authentication";
                    Dialogs.Type(form, "txtUserId", "sa");
                    Dialogs.Type(form, "txtPassword", "pw");
                    Dialogs.Find<ComboBox>(form, "cmbLoyaltytenderCode").SelectedValue = "LOY";
                    Dialogs.Find<ComboBox>(form, "cmbGiftCardTenderCode").SelectedValue = "GC";
                    // This turns lorlaVel on, which the ENABLE_lorlaVel check below expects to
                    // read as true.
                    Dialogs.Click(form, "enableDisableBtn");
                    // From the form's own message loop, so the message Save shows is answered too.
                    form.BeginInvoke(new Action(() => Dialogs.Click(form, "btnAddConfiguration")));
                });

                register.Sale.PressCustomButton(Buttons.MasterSettings);

                var settings = ConfigurationHelper.Reload();
                // The access key is not the API key typed above. It must be readable through the
                // settings, but must not appear in the file as plain text.
                Assert.Equal("ACCESS-KEY-1", settings.ACCESS_KEY);
                Assert.DoesNotContain("ACCESS-KEY-1", System.IO.File.ReadAllText(SettingsFile.Path));
                Assert.Equal("true", settings.ENABLE_lorlaVel, ignoreCase: true);
                Assert.Equal("LOY", settings.TENDERCODE);
                // Both connection tests must be recorded as passed.
                Assert.True(settings.IS_Test_LorlaVel_Connection);
                Assert.True(settings.IS_Test_Database_Connection);
                // Saving with LOY as the loyalty tender sets that Tender row's description.
                Assert.Equal("lorlaVel Loyalty", register.Db.Scalar("SELECT Description FROM Tender WHERE Code = 'LOY'"));
                // Lock's message, and Save's: no sale is on the tender screen, so there is no store
                // id for the database's row.
                Assert.Equal(2, register.Dialogs.Seen.Count(s => s.StartsWith("MessageBoxForm")));
            }
        }

        [Fact]
        public void Saving_updates_the_stores_row_in_the_database_named_on_the_form()
        {
            using (var register = new Register().Start())
            {
                register.Sale.AddItem("SKU2", 1);
                register.Sale.OpenTender();
                // The table is created here, with the store's row holding old as LOGIN_DOMAIN, so
                // the save has a row to update.
                register.Db.Scalar("CREATE TABLE lorlaVelConfiguration (STOREID, LOGIN_DOMAIN, ACCESS_KEY, API_KEY, LOYALTYTENDERCODE, GIFTCARDTENDERCODE, GIFTCARDSKU)");
                register.Db.Scalar("INSERT INTO lorlaVelConfiguration (STOREID, LOGIN_DOMAIN) VALUES ('1', 'old')");
                // The database moved: the form names the new one, the saved connection the old one.
                register.WriteSettings(("DATASOURCE", "127.0.0.1," + register.Db.ConnectionString.Split(',', ';')[1]),
                    ("DATABASE_CONNECTION_STR", CryptoGraphy.EncryptPlainTextToCipherText("Data Source=127.0.0.1,1;Initial Catalog=store;User ID=sa;Password=pw")));
                // Reload applies the new DATASOURCE and the encrypted connection string, which
                // points at port 1, before the form loads.
                ConfigurationHelper.Reload();
                // Only Save is clicked, so the form saves the values it loaded from the settings.
                register.Dialogs.Then(form => form.BeginInvoke(new Action(() => Dialogs.Click(form, "btnAddConfiguration"))));

                // The form's async Load comes back to the form's thread, as in the POS's own window.
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                register.Sale.PressCustomButton(Buttons.MasterSettings);
                SynchronizationContext.SetSynchronizationContext(context);

                // The row in the database named by DATASOURCE, not the one in the saved connection
                // string, now holds store1.
                Assert.Equal("store1", register.Db.Scalar("SELECT LOGIN_DOMAIN FROM lorlaVelConfiguration WHERE STOREID = '1'"));
            }
        }

        [Fact]
        public void Master_Settings_opens_when_the_lorlaVel_service_cannot_be_reached()
        {
            using (var register = new Register().Start())
            {
                // FreePort gives a port that nothing listens on, so every call to the service
                // fails.
                register.WriteSettings(("DomainUrl", "http://127.0.0.1:" + TestHttpServer.FreePort()));
                ConfigurationHelper.Reload();

                register.Sale.PressCustomButton(Buttons.MasterSettings);

                // The failure shows a message first, the configuration form still opens after it,
                // and no snippet is left marked open.
                Assert.StartsWith("MessageBoxForm", register.Dialogs.Seen[0]);
                Assert.StartsWith("frmConfiguration", register.Dialogs.Seen[1]);
                Assert.False(SnippetServiceHelper.IsbLoyalSnippetOpen);
            }
        }

        [Fact]
        public void Update_RMH_Config_redirects_to_the_assembly_versions_beside_the_plugin()
        {
            // The host's config; the button's handler hands this method the host executable's.
            var config = Path.GetTempFileName();
            // The method starts from an empty configuration, so every dependentAssembly found
            // afterwards was written by it.
            File.WriteAllText(config, "<configuration />");
            using (var form = new frmConfiguration())
                typeof(frmConfiguration).GetMethod("UpdateRMHConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { config });

            XNamespace asm = "urn:schemas-microsoft-com:asm.v1";
            var redirects = XDocument.Load(config).Descendants(asm + "dependentAssembly").ToList();
            // Exactly ten binding redirects must be written.
            Assert.Equal(10, redirects.Count);
            var folder = Path.GetDirectoryName(typeof(RMHExtensionController).Assembly.Location);
            foreach (var redirect in redirects)
            {
                var name = (string)redirect.Element(asm + "assemblyIdentity").Attribute("name");
                // Each redirect is checked against the DLL of the same name in the plugin's own
                // folder.
                var file = Path.Combine(folder, name + ".dll");
                // Microsoft.Bcl.AsyncInterfaces 9.0.12 is not served by this machine's NuGet
                // registry; the nearest, 9.0.18, is taken in its place.
                if (File.Exists(file) && name != "Microsoft.Bcl.AsyncInterfaces")
                    Assert.Equal(name + " " + AssemblyName.GetAssemblyName(file).Version, name + " " + (string)redirect.Element(asm + "bindingRedirect").Attribute("newVersion"));
            }
        }
    }
}
