using System;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using LorlaVelCloud;
using RetailHero.POS.Core.Model;
using RetailHero.POS.Core.Shared.Contracts.Extensions;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Contracts.Views;
using RetailHero.POS.Core.Shared.Services;
using RMHExtension;
using RMHExtension.Helpers;
using CryptoGraphy = ConfigSampleApp.CryptoGraphy;

namespace LorlaVel.Tests.Support
{
    /// <summary>
    /// A register: the store database (SQL Server stand-in) with a few items, tenders and
    /// customers, the lorlaVel cloud stand-in with the sample seed, the settings file, and the
    /// plug-in composed through MEF with the sale registered, as the POS host does it.
    /// </summary>
    public sealed class Register : IDisposable
    {
        public const string LoginDomain = "store1";
        /// <summary>
        /// Written to the settings file only in encrypted form, under ACCESS_KEY.
        /// </summary>
        public const string AccessKey = "ACCESS-KEY-1";

        /// <summary>
        /// Registered as the ITransactionViewModel, so a test can read which info panel title the
        /// plug-in last selected.
        /// </summary>
        public class ViewModel : ITransactionViewModel
        {
            public string SelectedInfoPanelTitle { get; set; }
        }

        public class MainWindow : IPOSMainWindow
        {
        }

        public SqlServerFixture Db { get; } = new SqlServerFixture();
        public CloudServer Cloud { get; }
        public Transaction Sale { get; private set; }
        public ViewModel Panels { get; } = new ViewModel();
        public RMHExtensionController Plugin { get; private set; }
        public Dialogs Dialogs { get; } = new Dialogs();

        /// <summary>configured: the settings file of a register whose Master Settings were saved.</summary>
        public Register(bool configured = true)
        {
            // As in PosHost: under Mono, a synchronous WCF call on a thread with a Windows Forms
            // synchronization context waits for work posted to that same thread.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            // The seed file is looked up beside the test assembly, not in the working directory.
            var seed = Path.Combine(Path.GetDirectoryName(typeof(Register).Assembly.Location), "sample-seed.json");
            Cloud = new CloudServer(Store.Load(File.ReadAllText(seed)));
            Cloud.Start(TestHttpServer.FreePort());
            // GIFT25 is the only item marked not discountable, and it matches the GiftCardSkus
            // setting. The other items carry a PriceA below their Price.
            Db.Scalar("INSERT INTO Configuration (StoreName) VALUES ('Main Street')");
            Db.Scalar("INSERT INTO Item (ItemLookupCode, Description, Price, PriceA) VALUES ('SKU1', 'Widget', 12.50, 11.00), ('SKU2', 'Gadget', 3.25, 3.00), ('SKU3', 'Gizmo', 40.00, 38.00)");
            Db.Scalar("INSERT INTO Item (ItemLookupCode, Description, Price, ItemNotDiscountable) VALUES ('GIFT25', 'Gift card', 25.00, 1)");
            Db.Scalar("INSERT INTO Tender (Code, Description, DisplayOrder) VALUES ('CASH', 'Cash', 1)");
            Db.Scalar("INSERT INTO Customer (AccountNumber, FirstName, LastName, EmailAddress, PriceLevel) VALUES ('A1', 'Ann', 'Lee', 'ann@example.com', 0), ('B2', 'Bo', 'Kim', 'bo@example.com', 0)");
            // An unconfigured register deletes any settings file left by an earlier test, so the
            // plug-in finds none.
            if (configured)
                WriteSettings();
            else if (File.Exists(SettingsFile.Path))
                File.Delete(SettingsFile.Path);
        }

        public void WriteSettings(params (string Name, string Value)[] changes)
        {
            // Each change replaces the default of the same name and keeps its position; names that
            // have no default are dropped, and if a name is repeated the first change wins. For
            // example, WriteSettings(("LOGIN_DOMAIN", "x")) writes the same 17 elements with only
            // LOGIN_DOMAIN changed.
            var values = new[]
            {
                ("EnablebLoyal", "true"), ("SNIPPET_URL", ""), ("LOGIN_DOMAIN", LoginDomain), ("ACCESS_KEY", CryptoGraphy.EncryptPlainTextToCipherText(AccessKey)),
                ("API_KEY", "API-KEY-1"), ("DATABASE_CONNECTION_STR", CryptoGraphy.EncryptPlainTextToCipherText(Db.ConnectionString)),
                ("DATASOURCE", "127.0.0.1"), ("DBNAME", "store"), ("USERID", "sa"), ("PASSWORD", CryptoGraphy.EncryptPlainTextToCipherText("pw")),
                ("LoyaltyTenderCode", "LOY"), ("GiftCardTenderCode", "GC"), ("GiftCardSkus", "GIFT25"), ("DomainUrl", Cloud.Store.BaseUrl.TrimEnd('/')),
                ("IsWindowsAuthentication", "false"), ("ISTestLorlaVelConnection", "true"), ("ISTestDatabaseConnection", "true")
            }.Select(v => changes.Any(c => c.Name == v.Item1) ? changes.First(c => c.Name == v.Item1) : v).ToArray();
            SettingsFile.Write(values);
        }

        /// <summary>The POS starts: a new sale is registered and the plug-in composed.</summary>
        public Register Start()
        {
            // These helpers keep state in statics, so a sale from an earlier Register in the same
            // process would otherwise carry over into this one. The reset has to come before the
            // plug-in is composed.
            ConfigurationHelper.Reload();
            ServiceURLHelper.ServiceUrls = null;
            ServiceURLHelper.IsbLoyalServiceUrlDown = false;
            ServiceURLHelper.PosSnippetURL = null;
            DeviceProfileHelper._deviceProfile = null;
            TransactionDictionary.Dictionary = null;
            TransactionDictionary.TransactionCartId = string.Empty;
            TransactionDictionary.IsCalculatedCurrentByCO = false;
            SnippetServiceHelper.IsbLoyalSnippetOpen = false;
            TenderResolver.InvalidateCache();

            // The sale, panels and main window are registered with ServiceProvider before the
            // container is built, which is how the POS host orders it.
            Sale = new Transaction(Db.ConnectionString);
            ServiceProvider.Instance.Register(typeof(ITransaction), Sale);
            ServiceProvider.Instance.Register(typeof(ITransactionViewModel), Panels);
            ServiceProvider.Instance.Register(typeof(IPOSMainWindow), new MainWindow());
            var container = new CompositionContainer(new AssemblyCatalog(typeof(RMHExtensionController).Assembly));
            // Single throws unless the plug-in assembly exports exactly one ICustomExtension.
            Plugin = (RMHExtensionController)container.GetExportedValues<ICustomExtension>().Single();
            // The sale begins only after the plug-in has been composed.
            Sale.Begin();
            return this;
        }

        public TransactionItem Line(string itemLookupCode)
        {
            // Throws if the sale has no line with that code; when several lines share the code,
            // the first one is returned.
            return Sale.TransactionItemCollection.Cast<TransactionItem>().First(l => l.ItemLookupCode == itemLookupCode);
        }

        /// <summary>The cart of this sale, as the cloud keeps it.</summary>
        public CartState Cart => Cloud.Store.Carts[Guid.Parse(TransactionDictionary.TransactionCartId)];

        /// <summary>What the cashier does in the snippet page of this sale's cart: its form posted.</summary>
        public void Snippet(string page, params (string Name, string Value)[] fields)
        {
            using (var client = new HttpClient())
            {
                // The newest session is used, and the cart id the plug-in stored. Before the
                // plug-in sets a cart id it is the empty string from Start, and Guid.Parse in Cart
                // throws on it.
                var url = Cloud.Store.BaseUrl + "POS/" + page + "/Submit?SessionKey=" + Cloud.Store.Sessions.Last() + "&CartUID=" + TransactionDictionary.TransactionCartId;
                var reply = client.PostAsync(url, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value)))).Result;
                // A reply that is not a success status throws, so a rejected form fails the test
                // at this call.
                reply.EnsureSuccessStatusCode();
            }
        }

        public void Dispose()
        {
            // The dialog timer is stopped first, so no further windows are answered while the
            // servers shut down.
            Dialogs.Dispose();
            Cloud.Dispose();
            Db.Dispose();
        }
    }
}
