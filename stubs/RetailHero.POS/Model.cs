// Stand-in for the POS host's transaction: a plain in-memory sale that implements the contracts in
// Contracts.cs. It keeps the lines (quantity, price, per-line discount with reason code), the
// tender entries, the customer and the receipt message, computes the totals from them, and raises
// the host's events when the host (stubs/PosHost) changes it. Items, reason codes, tenders and
// customers are read from and written to the store database through SqlClient, as the host does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Enumerations;
using RetailHero.POS.Core.Shared.Extensions;

namespace RetailHero.POS.Core.Model
{
    public class Transaction : ITransaction
    {
        private readonly string _connectionString;
        private readonly Dictionary<int, string> _receiptMessages = new Dictionary<int, string>();
        private int _nextKey = 1;

        public Transaction(string connectionString)
        {
            _connectionString = connectionString;
            TransactionItemCollection = new ObservableCollectionEx<ITransactionItem>();
            TenderEntryCollection = new ObservableCollectionEx<ITenderEntry>();
        }

        public ObservableCollectionEx<ITransactionItem> TransactionItemCollection { get; }
        public ObservableCollectionEx<ITenderEntry> TenderEntryCollection { get; }
        public ICustomer Customer { get; private set; }
        public ICashier Cashier { get; private set; }
        public int RegisterID { get; set; } = 1;
        public int Transaction_Number { get; private set; }
        public string Transaction_ReferenceNumber { get; set; }
        public TransactionType Transaction_TransactionType { get; set; }
        public RecallType RecallType => RecallTransaction == null ? RecallType.None : RecallType.Return;
        public IRecallTransaction RecallTransaction { get; private set; }
        public IReasonCode Transaction_DiscountReasonCode { get; private set; }
        public IReadOnlyDictionary<int, string> ReceiptMessages => _receiptMessages;

        public decimal Transaction_Total => Math.Round(Lines.Sum(l => l.EffectivePrice * (decimal)l.Quantity), 2);
        /// <summary>On a return every tender pays money out, whichever sign its amount is entered with.</summary>
        public decimal Transaction_TotalTendered => TenderEntryCollection.Sum(t => Transaction_Total < 0 ? -Math.Abs(t.Amount) : t.Amount);
        public decimal Transaction_Balance => Transaction_Total - Transaction_TotalTendered;
        public decimal Order_RemainingBalance => Transaction_Balance;
        public bool Transaction_IsReturn => RecallTransaction != null || Lines.Any(l => l.IsReturn);
        public bool Transaction_IsReturnMode => Transaction_IsReturn;
        public bool Transaction_IsStraightSalesWithReturnItems => Lines.Any(l => l.IsReturn) && Lines.Any(l => !l.IsReturn);

        private IEnumerable<TransactionItem> Lines => TransactionItemCollection.Cast<TransactionItem>();

        public event Action<ITransactionItem, EventArgs> ItemEvent_Added;
        public event Action<ITransactionItem, EventArgs> ItemEvent_Deleted;
        public event Action<ITransactionItem, EventArgs> ItemEvent_Changed;
        public event Action<ITransactionItem, decimal, decimal, PriceSource, PriceSource, CancelEventArgs> ItemEvent_PriceChanged;
        public event Action<ITransactionItem, double, double, CancelEventArgs> ItemEvent_QuantityChanged;
        public event Action DiscountEvent_AllItemsDiscountApplied;
        public event Action<ITransactionItem> DiscountEvent_ItemDiscountApplied;
        public event Action DiscountEvent_TransactionDiscountApplied;
        public event Action DiscountEvent_TransactionDiscountCleared;
        public event Action<ITenderEntry> TenderEvent_ActiveTenderChanged;
        public event Action<EventArgs> TenderEvent_Invoked;
        public event CancelEventHandler TenderEvent_After;
        public event Action<ITenderEntry, EventArgs> TenderEvent_Completed;
        public event Action TransactionEvent_Begin;
        public event Action TransactionEvent_Completed;
        public event Action TransactionEvent_Cancelled;
        public event Action<ICashier> SecurityEvent_LoginSuccess;
        public event Action<ICashier> SecurityEvent_LogoutSuccess;
        public event Action<ICustomer, EventArgs> CustomerEvent_Selected;
        public event Action<ICustomer, ICustomer, EventArgs> CustomerEvent_Updated;
        public event Action<EventArgs> CustomerEvent_Cleared;
        public event EventHandler CustomActionEvent;

        // --- the contract, as the plug-in calls it -------------------------------------------

        public ITransactionItem TransactionItem_Add(string itemLookupCode, double quantity)
        {
            var item = ReadItem("ItemLookupCode = @Value", itemLookupCode);
            return item == null ? null : AddLine(item, quantity, false);
        }

        public ITransactionItem TransactionItem_Add(IItem item, int quantity, bool returnItem, bool newLine)
        {
            return AddLine((Item)item, returnItem ? -quantity : quantity, returnItem);
        }

        public void TransactionItem_Remove(ITransactionItem item)
        {
            if (TransactionItemCollection.Remove(item))
                ItemEvent_Deleted?.Invoke(item, EventArgs.Empty);
        }

        public void TransactionItem_IncrementQuantity(ITransactionItem item)
        {
            SetQuantity(item, item.Quantity + 1);
        }

        public void TransactionItem_DecrementQuantity(ITransactionItem item)
        {
            SetQuantity(item, item.Quantity - 1);
        }

        public void TransactionItem_SetDiscount(ITransactionItem item, DiscountItemMethod method, decimal amount, string reasonCode)
        {
            TransactionItem_SetDiscount(item, method, amount, ReasonFor(reasonCode));
        }

        public void TransactionItem_SetDiscount(ITransactionItem item, DiscountItemMethod method, decimal amount, IReasonCode reasonCode)
        {
            SetDiscount((TransactionItem)item, method, amount, reasonCode, PriceSource.ExternalDiscount, true);
        }

        public void TransactionItems_SetDiscount(IEnumerable<ITransactionItem> items, DiscountItemMethod method, decimal amount, IReasonCode reasonCode)
        {
            foreach (var item in items.ToList())
                TransactionItem_SetDiscount(item, method, amount, reasonCode);
        }

        public IReasonCode ReasonCode_GetByCode(string code, ReasonCodeType type)
        {
            return Query("SELECT Code FROM ReasonCode WHERE Code = @Code AND Type = @Type", r => new ReasonCode { Code = r.GetString(0) },
                ("@Code", code), ("@Type", (int)type)).FirstOrDefault();
        }

        public IItem Item_GetByID(int id)
        {
            return ReadItem("ID = @Value", id);
        }

        public IItemTax ItemTax_Create()
        {
            return new ItemTax();
        }

        public void TenderEntry_Save(ITenderEntry tenderEntry)
        {
            if (!TenderEntryCollection.Contains(tenderEntry) && (RecallTransaction == null || !RecallTransaction.TenderEntryCollection.Contains(tenderEntry)))
                TenderEntryCollection.Add(tenderEntry);
        }

        public void ReceiptMessage_SetCustomMessage(int index, string message)
        {
            _receiptMessages[index] = message;
        }

        public ICustomer Customer_Get(string accountNumber)
        {
            return Query("SELECT AccountNumber, FirstName, LastName, Company, EmailAddress, PhoneNumber, Address, Address2, City, State, Zip, Country, PriceLevel FROM Customer WHERE AccountNumber = @AccountNumber",
                r => new Customer
                {
                    AccountNumber = r.GetString(0), FirstName = Text(r, 1), LastName = Text(r, 2), Company = Text(r, 3), EmailAddress = Text(r, 4),
                    PhoneNumber = Text(r, 5), Address = Text(r, 6), Address2 = Text(r, 7), City = Text(r, 8), State = Text(r, 9), Zip = Text(r, 10),
                    Country = Text(r, 11), PriceLevel = r.IsDBNull(12) ? PriceLevel.Default : (PriceLevel)Convert.ToInt32(r.GetValue(12))
                }, ("@AccountNumber", accountNumber ?? "")).FirstOrDefault();
        }

        public ICustomer Customer_CreateNewCustomerWithAccountNumber()
        {
            var next = Query("SELECT COUNT(*) FROM Customer", r => Convert.ToInt32(r.GetValue(0))).First() + 1;
            return new Customer { AccountNumber = "C" + next.ToString("D5") };
        }

        /// <summary>Writes the customer to the store database; with makeCurrent it becomes this sale's customer.</summary>
        public void Customer_Save(ICustomer customer, bool makeCurrent)
        {
            var stored = Customer_Get(customer.AccountNumber) != null;
            Execute(stored
                ? "UPDATE Customer SET FirstName = @FirstName, LastName = @LastName, Company = @Company, EmailAddress = @EmailAddress, PhoneNumber = @PhoneNumber, Address = @Address, Address2 = @Address2, City = @City, State = @State, Zip = @Zip, Country = @Country, PriceLevel = @PriceLevel WHERE AccountNumber = @AccountNumber"
                : "INSERT INTO Customer (AccountNumber, FirstName, LastName, Company, EmailAddress, PhoneNumber, Address, Address2, City, State, Zip, Country, PriceLevel) VALUES (@AccountNumber, @FirstName, @LastName, @Company, @EmailAddress, @PhoneNumber, @Address, @Address2, @City, @State, @Zip, @Country, @PriceLevel)",
                ("@AccountNumber", customer.AccountNumber), ("@FirstName", customer.FirstName), ("@LastName", customer.LastName), ("@Company", customer.Company),
                ("@EmailAddress", customer.EmailAddress), ("@PhoneNumber", customer.PhoneNumber), ("@Address", customer.Address), ("@Address2", customer.Address2),
                ("@City", customer.City), ("@State", customer.State), ("@Zip", customer.Zip), ("@Country", customer.Country), ("@PriceLevel", (int)customer.PriceLevel));
            if (!makeCurrent)
                return;
            var old = Customer;
            Customer = customer;
            if (old != null && old.AccountNumber == customer.AccountNumber)
                CustomerEvent_Updated?.Invoke(old, customer, EventArgs.Empty);
            else
                CustomerEvent_Selected?.Invoke(customer, EventArgs.Empty);
        }

        public void Customer_Clear()
        {
            Customer = null;
            CustomerEvent_Cleared?.Invoke(EventArgs.Empty);
        }

        // --- what the host does for the cashier ----------------------------------------------

        public void Begin()
        {
            TransactionItemCollection.Clear();
            TenderEntryCollection.Clear();
            _receiptMessages.Clear();
            Customer = null;
            RecallTransaction = null;
            Transaction_Number = 0;
            Transaction_ReferenceNumber = null;
            TransactionEvent_Begin?.Invoke();
        }

        public ITransactionItem AddItem(string itemLookupCode, double quantity)
        {
            return TransactionItem_Add(itemLookupCode, quantity);
        }

        /// <summary>A line that the customer brings back: negative quantity, marked as a return.</summary>
        public ITransactionItem ReturnItem(string itemLookupCode, double quantity)
        {
            var item = ReadItem("ItemLookupCode = @Value", itemLookupCode);
            return item == null ? null : AddLine(item, -quantity, true);
        }

        public void SetQuantity(ITransactionItem item, double quantity)
        {
            var line = (TransactionItem)item;
            var args = new CancelEventArgs();
            ItemEvent_QuantityChanged?.Invoke(line, line.Quantity, quantity, args);
            if (args.Cancel)
                return;
            line.Quantity = quantity;
            ItemEvent_Changed?.Invoke(line, EventArgs.Empty);
        }

        public void SetPrice(ITransactionItem item, decimal price)
        {
            var line = (TransactionItem)item;
            var args = new CancelEventArgs();
            ItemEvent_PriceChanged?.Invoke(line, line.Price, price, line.PriceSource, PriceSource.NewPrice, args);
            if (args.Cancel)
                return;
            line.Price = price;
            line.BasePriceSource = line.PriceSource = PriceSource.NewPrice;
            ItemEvent_Changed?.Invoke(line, EventArgs.Empty);
        }

        /// <summary>A markdown the cashier gives by hand.</summary>
        public void ApplyManualDiscount(ITransactionItem item, DiscountItemMethod method, decimal amount, string reasonCode)
        {
            SetDiscount((TransactionItem)item, method, amount, ReasonFor(reasonCode), method == DiscountItemMethod.DiscountAmount ? PriceSource.ManualDiscountAmount : PriceSource.ManualPercent, true);
        }

        /// <summary>A markdown the cashier gives to every line at once.</summary>
        public void DiscountAllItems(DiscountItemMethod method, decimal amount, string reasonCode)
        {
            foreach (var line in Lines.ToList())
                SetDiscount(line, method, amount, ReasonFor(reasonCode), method == DiscountItemMethod.DiscountAmount ? PriceSource.ManualDiscountAmount : PriceSource.ManualPercent, false);
            DiscountEvent_AllItemsDiscountApplied?.Invoke();
        }

        /// <summary>A percentage off the whole sale, with its reason; zero takes it off again.</summary>
        public void SetTransactionDiscount(decimal percent, string reasonCode)
        {
            Transaction_DiscountReasonCode = percent == 0 ? null : ReasonFor(reasonCode);
            foreach (var line in Lines.ToList())
                SetDiscount(line, DiscountItemMethod.DiscountPercent, percent, Transaction_DiscountReasonCode, PriceSource.ManualPercent, false);
            if (percent == 0)
                DiscountEvent_TransactionDiscountCleared?.Invoke();
            else
                DiscountEvent_TransactionDiscountApplied?.Invoke();
        }

        public bool SelectCustomer(string accountNumber)
        {
            var customer = Customer_Get(accountNumber);
            if (customer == null)
                return false;
            Customer = customer;
            CustomerEvent_Selected?.Invoke(customer, EventArgs.Empty);
            return true;
        }

        public void PressCustomButton(string guid)
        {
            CustomActionEvent?.Invoke(guid, EventArgs.Empty);
        }

        /// <summary>The tender screen opens with the store's first tender active.</summary>
        public void OpenTender()
        {
            TenderEvent_Invoked?.Invoke(EventArgs.Empty);
            var first = Query("SELECT Code FROM Tender ORDER BY DisplayOrder, ID", r => r.GetString(0)).FirstOrDefault();
            if (first != null)
                SelectTender(first);
        }

        /// <summary>The cashier presses a tender: its entry, new or earlier, becomes the active one.</summary>
        public ITenderEntry SelectTender(string code)
        {
            var entry = TenderEntryCollection.FirstOrDefault(t => string.Equals(t.Tender.Code, code, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                var tender = Query("SELECT Code, Description FROM Tender WHERE Code = @Code", r => new Tender { Code = r.GetString(0), Description = Text(r, 1) }, ("@Code", code)).FirstOrDefault();
                if (tender == null)
                    return null;
                entry = new TenderEntry { Tender = tender };
                TenderEntryCollection.Add(entry);
            }
            TenderEvent_ActiveTenderChanged?.Invoke(entry);
            return entry;
        }

        /// <summary>
        /// The cashier finishes tendering: the plug-in may refuse (TenderEvent_After); once the
        /// balance is paid the sale takes its number, its tender entries are written and it completes.
        /// </summary>
        public bool Complete()
        {
            var args = new CancelEventArgs();
            TenderEvent_After?.Invoke(this, args);
            if (args.Cancel || (Transaction_Total >= 0 ? Transaction_Balance > 0 : Transaction_Balance < 0))
                return false;
            TenderEvent_Completed?.Invoke(TenderEntryCollection.LastOrDefault(), EventArgs.Empty);
            Transaction_Number = Query("SELECT MAX(TransactionNumber) FROM TenderEntry", r => r.IsDBNull(0) ? 0 : Convert.ToInt32(r.GetValue(0))).First() + 1;
            TransactionEvent_Completed?.Invoke();
            foreach (var entry in TenderEntryCollection.Where(t => t.Amount != 0))
                Execute("INSERT INTO TenderEntry (TransactionNumber, Description, Amount, CreditCardNumber, TransitNumber) VALUES (@Number, @Description, @Amount, @Card, @Transit)",
                    ("@Number", Transaction_Number), ("@Description", entry.Tender.Description), ("@Amount", entry.Amount), ("@Card", entry.CreditCardNumber), ("@Transit", entry.TransitNumber));
            return true;
        }

        /// <summary>Recalls a completed sale to take a return against it.</summary>
        public void Recall(int transactionNumber)
        {
            var tenders = new ObservableCollectionEx<ITenderEntry>();
            foreach (var entry in Query("SELECT Description, Amount, CreditCardNumber, TransitNumber, (SELECT Code FROM Tender WHERE Tender.Description = TenderEntry.Description) FROM TenderEntry WHERE TransactionNumber = @Number",
                r => new TenderEntry { Tender = new Tender { Description = Text(r, 0), Code = Text(r, 4) }, Amount = Convert.ToDecimal(r.GetValue(1)), CreditCardNumber = Text(r, 2), TransitNumber = Text(r, 3) },
                ("@Number", transactionNumber)))
                tenders.Add(entry);
            RecallTransaction = new RecallTransaction { TransactionNumber = transactionNumber, TenderEntryCollection = tenders };
        }

        public void Cancel()
        {
            TransactionEvent_Cancelled?.Invoke();
        }

        public void Login(string name)
        {
            Cashier = new Cashier { Name = name };
            SecurityEvent_LoginSuccess?.Invoke(Cashier);
        }

        public void Logout()
        {
            var cashier = Cashier;
            Cashier = null;
            SecurityEvent_LogoutSuccess?.Invoke(cashier);
        }

        // --- lines ---------------------------------------------------------------------------

        private TransactionItem AddLine(Item item, double quantity, bool isReturn)
        {
            var level = Customer?.PriceLevel ?? PriceLevel.Default;
            var line = level == PriceLevel.LevelA && item.PriceA > 0 ? new TransactionItem(_nextKey++, item, quantity, isReturn, item.PriceA, PriceSource.PriceA)
                : level == PriceLevel.LevelB && item.PriceB > 0 ? new TransactionItem(_nextKey++, item, quantity, isReturn, item.PriceB, PriceSource.PriceB)
                : level == PriceLevel.LevelC && item.PriceC > 0 ? new TransactionItem(_nextKey++, item, quantity, isReturn, item.PriceC, PriceSource.PriceC)
                : new TransactionItem(_nextKey++, item, quantity, isReturn, item.Price, PriceSource.Item);
            TransactionItemCollection.Add(line);
            ItemEvent_Added?.Invoke(line, EventArgs.Empty);
            return line;
        }

        // A discount replaces the line's earlier one; taking it off gives the line back its price source.
        private void SetDiscount(TransactionItem line, DiscountItemMethod method, decimal amount, IReasonCode reasonCode, PriceSource source, bool raise)
        {
            line.DiscountMethod = method;
            line.DiscountAmount = amount;
            line.DiscountReasonCode = amount == 0 ? null : reasonCode;
            line.PriceSource = amount == 0 ? line.BasePriceSource : source;
            if (raise)
                DiscountEvent_ItemDiscountApplied?.Invoke(line);
        }

        private IReasonCode ReasonFor(string reasonCode)
        {
            return string.IsNullOrEmpty(reasonCode) ? null : ReasonCode_GetByCode(reasonCode, ReasonCodeType.RawDiscount) ?? new ReasonCode { Code = reasonCode };
        }

        // --- the store database --------------------------------------------------------------

        private Item ReadItem(string where, object value)
        {
            return Query("SELECT ID, ItemLookupCode, Description, ExtendedDescription, Price, PriceA, PriceB, PriceC, SalePrice, PriceMustBeEntered, ItemNotDiscountable, Weight, ItemType FROM Item WHERE " + where,
                r => new Item
                {
                    ID = Convert.ToInt32(r.GetValue(0)), ItemLookupCode = Text(r, 1), Description = Text(r, 2), ExtendedDescription = Text(r, 3),
                    Price = Number(r, 4), PriceA = Number(r, 5), PriceB = Number(r, 6), PriceC = Number(r, 7), SalePrice = Number(r, 8),
                    PriceMustBeEntered = !r.IsDBNull(9) && Convert.ToBoolean(r.GetValue(9)), ItemNotDiscountable = !r.IsDBNull(10) && Convert.ToBoolean(r.GetValue(10)),
                    Weight = r.IsDBNull(11) ? 0 : Convert.ToDouble(r.GetValue(11)), ItemType = r.IsDBNull(12) ? ItemType.ItemTypeNormal : (ItemType)Convert.ToInt32(r.GetValue(12))
                }, ("@Value", value)).FirstOrDefault();
        }

        private static string Text(SqlDataReader reader, int column) => reader.IsDBNull(column) ? null : Convert.ToString(reader.GetValue(column));

        private static decimal Number(SqlDataReader reader, int column) => reader.IsDBNull(column) ? 0 : Convert.ToDecimal(reader.GetValue(column));

        private List<T> Query<T>(string sql, Func<SqlDataReader, T> read, params (string Name, object Value)[] parameters)
        {
            var rows = new List<T>();
            using (var connection = new SqlConnection(_connectionString))
            using (var command = Command(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    rows.Add(read(reader));
            }
            return rows;
        }

        private void Execute(string sql, params (string Name, object Value)[] parameters)
        {
            using (var connection = new SqlConnection(_connectionString))
            using (var command = Command(connection, sql, parameters))
                command.ExecuteNonQuery();
        }

        private static SqlCommand Command(SqlConnection connection, string sql, (string Name, object Value)[] parameters)
        {
            var command = new SqlCommand(sql, connection);
            foreach (var p in parameters)
                command.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
            connection.Open();
            return command;
        }
    }

    public class TransactionItem : ITransactionItem
    {
        public TransactionItem(int key, Item item, double quantity, bool isReturn, decimal price, PriceSource priceSource)
        {
            Key = key;
            Item = item;
            Quantity = quantity;
            IsReturn = isReturn;
            Price = price;
            BasePriceSource = PriceSource = priceSource;
        }

        public int Key { get; }
        public int ID => Item.ID;
        IItem ITransactionItem.Item => Item;
        public Item Item { get; }
        public string ItemLookupCode => Item.ItemLookupCode;
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public PriceSource PriceSource { get; set; }
        public PriceSource BasePriceSource { get; set; }
        public DiscountItemMethod DiscountMethod { get; set; }
        public decimal DiscountAmount { get; set; }
        public IReasonCode DiscountReasonCode { get; set; }
        public IReasonCode ReturnReasonCode { get; set; }
        public ISalesRep SalesRep { get; set; }
        public string Comment { get; set; }
        public bool IsReturn { get; }

        /// <summary>The unit price after this line's discount: an amount off each unit, or a percentage.</summary>
        public decimal EffectivePrice => DiscountMethod == DiscountItemMethod.DiscountAmount
            ? Price - DiscountAmount
            : Math.Round(Price * (100 - DiscountAmount) / 100, 2, MidpointRounding.AwayFromZero);
    }

    public class Item : IItem
    {
        public int ID { get; set; }
        public string ItemLookupCode { get; set; }
        public string Description { get; set; }
        public string ExtendedDescription { get; set; }
        public double Weight { get; set; }
        public decimal Price { get; set; }
        public decimal PriceA { get; set; }
        public decimal PriceB { get; set; }
        public decimal PriceC { get; set; }
        public decimal SalePrice { get; set; }
        public bool PriceMustBeEntered { get; set; }
        public bool ItemNotDiscountable { get; set; }
        public int Quantity { get; set; }
        public ItemType ItemType { get; set; }
        public IItemTax ItemTax { get; set; }
    }

    public class ItemTax : IItemTax
    {
    }

    public class TenderEntry : ITenderEntry
    {
        public ITender Tender { get; set; }
        public decimal Amount { get; set; }
        public string CreditCardNumber { get; set; }
        public string TransitNumber { get; set; }
        public int StoreID { get; set; } = 1;
    }

    public class Tender : ITender
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class RecallTransaction : IRecallTransaction
    {
        public int TransactionNumber { get; set; }
        public ObservableCollectionEx<ITenderEntry> TenderEntryCollection { get; set; }
    }

    public class Customer : ICustomer
    {
        public string AccountNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public PriceLevel PriceLevel { get; set; }
        public string Company { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string CustomText1 { get; set; }
        public string CustomText2 { get; set; }
        public string CustomText3 { get; set; }
        public string CustomText4 { get; set; }
        public string CustomText5 { get; set; }
        public double CustomNumber1 { get; set; }
        public double CustomNumber2 { get; set; }
        public double CustomNumber3 { get; set; }
        public double CustomNumber4 { get; set; }
        public double CustomNumber5 { get; set; }
        public DateTime CustomDate1 { get; set; }
        public DateTime CustomDate2 { get; set; }
        public DateTime CustomDate3 { get; set; }
        public DateTime CustomDate4 { get; set; }
        public DateTime CustomDate5 { get; set; }
    }

    public class Cashier : ICashier
    {
        public string Name { get; set; }
    }

    public class ReasonCode : IReasonCode
    {
        public string Code { get; set; }
    }
}
