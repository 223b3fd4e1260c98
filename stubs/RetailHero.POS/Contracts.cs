// Stand-in for the contract assembly of the POS host that loads the plug-in (001_RMHExtension).
// The host itself is not rebuilt: these are the types and members the plug-in uses, nothing more,
// with the shape its calls give them. Model.cs beside it is a plain in-memory implementation.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using RetailHero.POS.Core.Shared.Enumerations;
using RetailHero.POS.Core.Shared.Extensions;

namespace RetailHero.POS.Core.Shared.Contracts.Models
{
    public interface ITransaction
    {
        ObservableCollectionEx<ITransactionItem> TransactionItemCollection { get; }
        ObservableCollectionEx<ITenderEntry> TenderEntryCollection { get; }
        ICustomer Customer { get; }
        ICashier Cashier { get; }
        int RegisterID { get; }
        int Transaction_Number { get; }
        string Transaction_ReferenceNumber { get; }
        decimal Transaction_Total { get; }
        decimal Transaction_Balance { get; }
        decimal Transaction_TotalTendered { get; }
        decimal Order_RemainingBalance { get; }
        bool Transaction_IsReturn { get; }
        bool Transaction_IsReturnMode { get; }
        bool Transaction_IsStraightSalesWithReturnItems { get; }
        TransactionType Transaction_TransactionType { get; }
        RecallType RecallType { get; }
        IRecallTransaction RecallTransaction { get; }
        IReasonCode Transaction_DiscountReasonCode { get; }

        ITransactionItem TransactionItem_Add(string itemLookupCode, double quantity);
        ITransactionItem TransactionItem_Add(IItem item, int quantity, bool returnItem, bool newLine);
        void TransactionItem_Remove(ITransactionItem item);
        void TransactionItem_IncrementQuantity(ITransactionItem item);
        void TransactionItem_DecrementQuantity(ITransactionItem item);
        void TransactionItem_SetDiscount(ITransactionItem item, DiscountItemMethod method, decimal amount, string reasonCode);
        void TransactionItem_SetDiscount(ITransactionItem item, DiscountItemMethod method, decimal amount, IReasonCode reasonCode);
        void TransactionItems_SetDiscount(IEnumerable<ITransactionItem> items, DiscountItemMethod method, decimal amount, IReasonCode reasonCode);
        IReasonCode ReasonCode_GetByCode(string code, ReasonCodeType type);
        IItem Item_GetByID(int id);
        IItemTax ItemTax_Create();
        void TenderEntry_Save(ITenderEntry tenderEntry);
        void ReceiptMessage_SetCustomMessage(int index, string message);
        ICustomer Customer_Get(string accountNumber);
        ICustomer Customer_CreateNewCustomerWithAccountNumber();
        void Customer_Save(ICustomer customer, bool makeCurrent);
        void Customer_Clear();

        event Action<ITransactionItem, EventArgs> ItemEvent_Added;
        event Action<ITransactionItem, EventArgs> ItemEvent_Deleted;
        event Action<ITransactionItem, EventArgs> ItemEvent_Changed;
        event Action<ITransactionItem, decimal, decimal, PriceSource, PriceSource, CancelEventArgs> ItemEvent_PriceChanged;
        event Action<ITransactionItem, double, double, CancelEventArgs> ItemEvent_QuantityChanged;
        event Action DiscountEvent_AllItemsDiscountApplied;
        event Action<ITransactionItem> DiscountEvent_ItemDiscountApplied;
        event Action DiscountEvent_TransactionDiscountApplied;
        event Action DiscountEvent_TransactionDiscountCleared;
        event Action<ITenderEntry> TenderEvent_ActiveTenderChanged;
        event Action<EventArgs> TenderEvent_Invoked;
        event CancelEventHandler TenderEvent_After;
        event Action<ITenderEntry, EventArgs> TenderEvent_Completed;
        event Action TransactionEvent_Begin;
        event Action TransactionEvent_Completed;
        event Action TransactionEvent_Cancelled;
        event Action<ICashier> SecurityEvent_LoginSuccess;
        event Action<ICashier> SecurityEvent_LogoutSuccess;
        event Action<ICustomer, EventArgs> CustomerEvent_Selected;
        event Action<ICustomer, ICustomer, EventArgs> CustomerEvent_Updated;
        event Action<EventArgs> CustomerEvent_Cleared;
        event EventHandler CustomActionEvent;
    }

    public interface ITransactionItem
    {
        int Key { get; }
        int ID { get; }
        IItem Item { get; }
        string ItemLookupCode { get; }
        double Quantity { get; set; }
        decimal Price { get; }
        decimal EffectivePrice { get; }
        PriceSource PriceSource { get; set; }
        IReasonCode DiscountReasonCode { get; }
        IReasonCode ReturnReasonCode { get; }
        ISalesRep SalesRep { get; }
        string Comment { get; set; }
        bool IsReturn { get; }
    }

    public interface IItem
    {
        string ItemLookupCode { get; }
        string Description { get; }
        string ExtendedDescription { get; }
        double Weight { get; }
        decimal Price { get; }
        decimal PriceA { get; }
        decimal PriceB { get; }
        decimal PriceC { get; }
        decimal SalePrice { get; }
        bool PriceMustBeEntered { get; }
        bool ItemNotDiscountable { get; }
        int Quantity { get; set; }
        ItemType ItemType { get; set; }
        IItemTax ItemTax { get; set; }
    }

    public interface IItemTax
    {
    }

    public interface ITenderEntry
    {
        ITender Tender { get; }
        decimal Amount { get; set; }
        string CreditCardNumber { get; set; }
        string TransitNumber { get; set; }
        int StoreID { get; }
    }

    public interface ITender
    {
        string Code { get; }
        string Description { get; }
    }

    public interface IRecallTransaction
    {
        int TransactionNumber { get; }
        ObservableCollectionEx<ITenderEntry> TenderEntryCollection { get; }
    }

    public interface ISalesRep
    {
        string Number { get; }
    }

    public interface ICustomer
    {
        string AccountNumber { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string EmailAddress { get; set; }
        string PhoneNumber { get; set; }
        string Address { get; set; }
        string Address2 { get; set; }
        string City { get; set; }
        string Zip { get; set; }
        PriceLevel PriceLevel { get; set; }
        string Company { get; }
        string State { get; }
        string Country { get; }
        string CustomText1 { get; }
        string CustomText2 { get; }
        string CustomText3 { get; }
        string CustomText4 { get; }
        string CustomText5 { get; }
        double CustomNumber1 { get; }
        double CustomNumber2 { get; }
        double CustomNumber3 { get; }
        double CustomNumber4 { get; }
        double CustomNumber5 { get; }
        DateTime CustomDate1 { get; }
        DateTime CustomDate2 { get; }
        DateTime CustomDate3 { get; }
        DateTime CustomDate4 { get; }
        DateTime CustomDate5 { get; }
    }

    public interface ICashier
    {
        string Name { get; }
    }

    public interface IReasonCode
    {
        string Code { get; }
    }

    public interface ISettleResult
    {
    }
}

namespace RetailHero.POS.Core.Shared.Contracts.ViewModels
{
    public interface ITransactionViewModel
    {
    }
}

namespace RetailHero.POS.Core.Shared.Contracts.Views
{
    public interface IPOSMainWindow
    {
    }

    public interface ILayoutView
    {
    }
}

namespace RetailHero.POS.Core.Shared.Contracts.Extensions
{
    /// <summary>Marks a plug-in that the host composes through MEF.</summary>
    public interface ICustomExtension
    {
    }

    /// <summary>A side panel that a plug-in adds to the host's information panel.</summary>
    public interface ICustomInfoPanelContent
    {
        string Title { get; }
        System.Windows.UIElement InfoPanelContent { get; }
        bool IsVisible { get; set; }
    }

    public interface ICustomInfoExtendPanelContent : ICustomInfoPanelContent
    {
    }
}

namespace RetailHero.POS.Core.Shared.Contracts.Providers
{
    /// <summary>Holds nothing the plug-in uses; the plug-in imports the namespace.</summary>
    public static class ProvidersNamespace
    {
    }
}

namespace RetailHero.POS.Core.Shared.Validation
{
    /// <summary>Holds nothing the plug-in uses; the plug-in imports the namespace.</summary>
    public static class ValidationNamespace
    {
    }
}

namespace RetailHero.POS.Core.Comm.POS
{
    /// <summary>Holds nothing the plug-in uses; the plug-in imports the namespace.</summary>
    public static class PosNamespace
    {
    }
}

namespace RetailHero.POS.Core.Shared.Extensions
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
    }
}

namespace RetailHero.POS.Core.Shared.Enumerations
{
    public enum PriceSource
    {
        False = 0,
        Item = 1,
        PriceA = 2,
        PriceB = 3,
        PriceC = 4,
        Sale = 5,
        OriginalPrice = 6,
        OriginalDiscount = 7,
        Special = 8,
        ManualSale = 9,
        NewPrice = 10,
        ManualFixedPrice = 11,
        ManualPercent = 12,
        ManualDiscountAmount = 13,
        ManualDiscountPerUnit = 14,
        ManualDiscountTotal = 15,
        ExternalDiscount = 16,
        PriceLevelB = 17,
        PriceLevelC = 18,
        PriceLevelS = 19
    }

    /// <summary>The customer's price level; Price2 to Price4 name the same levels as LevelA to LevelC.</summary>
    public enum PriceLevel
    {
        Default = 0,
        LevelA = 1,
        LevelB = 2,
        LevelC = 3,
        Price2 = LevelA,
        Price3 = LevelB,
        Price4 = LevelC
    }

    public enum DiscountItemMethod
    {
        DiscountAmount = 0,
        DiscountPercent = 1,
        Percent = DiscountPercent
    }

    public enum ItemType
    {
        ItemTypeNormal = 0,
        Retail = 1
    }

    public enum ReasonCodeType
    {
        RawDiscount = 4
    }

    public enum TransactionType
    {
        Sale = 0,
        WorkOrder = 1
    }

    public enum RecallType
    {
        None = 0,
        Return = 1
    }
}

namespace RetailHero.POS.Core.Shared.MetaData
{
    /// <summary>Name, description, vendor, id and version of a plug-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExtensionMetadataAttribute : Attribute
    {
        public ExtensionMetadataAttribute(string name, string description, string vendor, string id, int major, int minor, int build)
        {
            Name = name;
            Description = description;
            Vendor = vendor;
            Id = id;
            Version = new Version(major, minor, build);
        }

        public string Name { get; }
        public string Description { get; }
        public string Vendor { get; }
        public string Id { get; }
        public Version Version { get; }
    }
}

namespace RetailHero.POS.Core.Shared.Services
{
    /// <summary>The host's registry of its services, which the plug-in asks by type.</summary>
    public class ServiceProvider
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static ServiceProvider Instance { get; } = new ServiceProvider();

        public void Register(Type type, object service)
        {
            _services[type] = service;
        }

        public bool IsRegistered(Type type)
        {
            return _services.ContainsKey(type);
        }

        public object GetService(Type type)
        {
            object service;
            return _services.TryGetValue(type, out service) ? service : null;
        }
    }
}
