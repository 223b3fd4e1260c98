// Stand-in for the POS host program, which is not rebuilt: the short example that does the host's
// part for the plug-in. It registers a transaction (stubs/RetailHero.POS) in the ServiceProvider,
// composes the extensions and info panels of the folder named on its command line through MEF,
// then reads one cashier action a line from standard input, raises the host event it raises,
// and prints the ticket. Type "help" for the commands.
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition.Hosting;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using RetailHero.POS.Core.Model;
using RetailHero.POS.Core.Shared.Contracts.Extensions;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Contracts.Views;
using RetailHero.POS.Core.Shared.Enumerations;
using RetailHero.POS.Core.Shared.MetaData;
using RetailHero.POS.Core.Shared.Services;

namespace PosHost
{
    /// <summary>The host's view model; the plug-in may select its info panel by title.</summary>
    public class TransactionViewModel : ITransactionViewModel
    {
        public string SelectedInfoPanelTitle { get; set; }
    }

    public class MainWindow : IPOSMainWindow
    {
    }

    public static class Program
    {
        private const string Help = @"add <code> [qty] | return <code> [qty] | remove <line> | qty <line> <qty> | price <line> <price>
discount <line> <amount|percent%> [reason] | discount all <amount|percent%> [reason] | sale discount <percent> [reason]
customer <account> | customer clear | reference <text> | recall <transaction number>
button <caption or guid> | tender | pay <tender code> [amount] [card number] | complete
begin | cancel | login <name> | logout | show | help | quit";

        /// <summary>Arguments: the plug-in's folder, and the store database's connection string.</summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: PosHost.exe <extension folder> <store database connection string>");
                return 1;
            }
            Application.EnableVisualStyles();
            // Under Mono, a synchronous WCF call (the plug-in's PaymentEngine client) made on a thread
            // with a Windows Forms synchronization context waits for work posted to that same thread.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var transaction = new Transaction(args[1]);
            var viewModel = new TransactionViewModel();
            ServiceProvider.Instance.Register(typeof(ITransaction), transaction);
            ServiceProvider.Instance.Register(typeof(ITransactionViewModel), viewModel);
            ServiceProvider.Instance.Register(typeof(IPOSMainWindow), new MainWindow());

            var container = new CompositionContainer(new DirectoryCatalog(System.IO.Path.GetFullPath(args[0]), "*.dll"));
            var extensions = container.GetExportedValues<ICustomExtension>().ToList();
            var panels = container.GetExportedValues<ICustomInfoPanelContent>().ToList();
            if (extensions.Count == 0)
                Console.WriteLine("No extension was found in " + args[0] + ".");
            foreach (var extension in extensions)
            {
                var metadata = (ExtensionMetadataAttribute)Attribute.GetCustomAttribute(extension.GetType(), typeof(ExtensionMetadataAttribute));
                Console.WriteLine("Extension: " + (metadata?.Description ?? extension.GetType().FullName));
            }
            foreach (var panel in panels)
                Console.WriteLine("Info panel: " + panel.Title + (viewModel.SelectedInfoPanelTitle == panel.Title ? " (selected)" : ""));

            transaction.Begin();
            // Standard input is read on its own thread; this (UI) thread pumps Windows Forms messages
            // while it waits, so that a modeless window paints and takes input and a closed one goes.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string read;
                while ((read = Console.ReadLine()) != null)
                    lines.Add(read);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (!lines.IsCompleted)
            {
                string line;
                if (!lines.TryTake(out line, 20))
                {
                    Application.DoEvents();
                    continue;
                }
                var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "quit")
                    break;
                try
                {
                    Console.WriteLine(Run(transaction, args[1], words) ?? Ticket(transaction));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                }
            }
            return 0;
        }

        private static string Run(Transaction transaction, string connection, string[] w)
        {
            switch (w[0])
            {
                case "add":
                    return transaction.AddItem(w[1], w.Length > 2 ? Number(w[2]) : 1) == null ? "No item " + w[1] + "." : null;
                case "return":
                    return transaction.ReturnItem(w[1], w.Length > 2 ? Number(w[2]) : 1) == null ? "No item " + w[1] + "." : null;
                case "remove":
                    transaction.TransactionItem_Remove(Line(transaction, w[1]));
                    return null;
                case "qty":
                    transaction.SetQuantity(Line(transaction, w[1]), Number(w[2]));
                    return null;
                case "price":
                    transaction.SetPrice(Line(transaction, w[1]), (decimal)Number(w[2]));
                    return null;
                case "discount":
                    var method = w[2].EndsWith("%") ? DiscountItemMethod.DiscountPercent : DiscountItemMethod.DiscountAmount;
                    var amount = (decimal)Number(w[2].TrimEnd('%'));
                    if (w[1] == "all")
                        transaction.DiscountAllItems(method, amount, w.Length > 3 ? w[3] : null);
                    else
                        transaction.ApplyManualDiscount(Line(transaction, w[1]), method, amount, w.Length > 3 ? w[3] : null);
                    return null;
                case "sale":
                    transaction.SetTransactionDiscount((decimal)Number(w[2].TrimEnd('%')), w.Length > 3 ? w[3] : null);
                    return null;
                case "customer":
                    if (w[1] == "clear")
                        transaction.Customer_Clear();
                    else if (!transaction.SelectCustomer(w[1]))
                        return "No customer " + w[1] + ".";
                    return null;
                case "reference":
                    transaction.Transaction_ReferenceNumber = string.Join(" ", w.Skip(1));
                    return null;
                case "recall":
                    transaction.Recall(int.Parse(w[1], CultureInfo.InvariantCulture));
                    return null;
                case "button":
                    transaction.PressCustomButton(ButtonGuid(connection, string.Join(" ", w.Skip(1))));
                    return null;
                case "tender":
                    transaction.OpenTender();
                    return null;
                case "pay":
                    var entry = transaction.SelectTender(w[1]);
                    if (entry == null)
                        return "No tender " + w[1] + ".";
                    if (w.Length > 3)
                        entry.CreditCardNumber = w[3];
                    if (w.Length > 2)
                        entry.Amount = (decimal)Number(w[2]);
                    return null;
                case "complete":
                    if (!transaction.Complete())
                        return Ticket(transaction) + Environment.NewLine + "Not completed.";
                    var done = Ticket(transaction) + Environment.NewLine + "Completed as transaction " + transaction.Transaction_Number + ".";
                    transaction.Begin();
                    return done;
                case "begin":
                    transaction.Begin();
                    return null;
                case "cancel":
                    transaction.Cancel();
                    transaction.Begin();
                    return null;
                case "login":
                    transaction.Login(w.Length > 1 ? w[1] : "cashier");
                    return null;
                case "logout":
                    transaction.Logout();
                    return null;
                case "show":
                    return null;
                default:
                    return Help;
            }
        }

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        private static ITransactionItem Line(Transaction transaction, string number) => transaction.TransactionItemCollection[int.Parse(number, CultureInfo.InvariantCulture) - 1];

        // A custom button's command is 'CustomActionCommand "<guid>"'; it is looked up by caption.
        private static string ButtonGuid(string connection, string captionOrGuid)
        {
            if (Guid.TryParse(captionOrGuid, out _))
                return captionOrGuid;
            using (var sql = new SqlConnection(connection))
            using (var command = new SqlCommand("SELECT Command FROM CustomButtons WHERE Caption = @Caption", sql))
            {
                command.Parameters.AddWithValue("@Caption", captionOrGuid);
                sql.Open();
                var match = Regex.Match(Convert.ToString(command.ExecuteScalar()) ?? "", "\"([^\"]+)\"");
                return match.Success ? match.Groups[1].Value : captionOrGuid;
            }
        }

        private static string Ticket(Transaction transaction)
        {
            var text = new System.Text.StringBuilder();
            int number = 1;
            foreach (var item in transaction.TransactionItemCollection.Cast<TransactionItem>())
            {
                text.AppendFormat(CultureInfo.InvariantCulture, "{0,2}. {1,-12} {2,-28} {3,6} x {4,9:0.00}", number++, item.ItemLookupCode, item.Item.Description, item.Quantity, item.Price);
                if (item.DiscountAmount != 0)
                    text.AppendFormat(CultureInfo.InvariantCulture, "  less {0}{1} {2}", item.DiscountAmount.ToString("0.00", CultureInfo.InvariantCulture), item.DiscountMethod == DiscountItemMethod.DiscountAmount ? "" : "%", item.DiscountReasonCode?.Code);
                text.AppendFormat(CultureInfo.InvariantCulture, "  = {0:0.00}", item.EffectivePrice * (decimal)item.Quantity);
                if (!string.IsNullOrEmpty(item.Comment))
                    text.Append("  (" + item.Comment + ")");
                text.AppendLine();
            }
            foreach (var tender in transaction.TenderEntryCollection)
                text.AppendFormat(CultureInfo.InvariantCulture, "    Tender {0} {1:0.00}{2}{3}", tender.Tender.Code, tender.Amount,
                    string.IsNullOrEmpty(tender.CreditCardNumber) ? "" : " card " + tender.CreditCardNumber,
                    string.IsNullOrEmpty(tender.TransitNumber) ? "" : " transit " + tender.TransitNumber).AppendLine();
            text.AppendFormat(CultureInfo.InvariantCulture, "    Total {0:0.00}  Tendered {1:0.00}  Balance {2:0.00}", transaction.Transaction_Total, transaction.Transaction_TotalTendered, transaction.Transaction_Balance).AppendLine();
            if (transaction.Customer != null)
                text.AppendLine("    Customer " + transaction.Customer.AccountNumber + " " + transaction.Customer.FirstName + " " + transaction.Customer.LastName);
            foreach (var message in transaction.ReceiptMessages)
                text.AppendLine("    Receipt: " + message.Value.Replace("&#13;&#10;", Environment.NewLine + "    Receipt: "));
            return text.ToString().TrimEnd();
        }
    }
}
