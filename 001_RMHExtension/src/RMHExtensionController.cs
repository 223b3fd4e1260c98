/*
 * Connects the RetailHero POS transaction events to the loyalty engine across the whole life of a
 * sale. The constructor subscribes the handlers. Item and discount edits only move a per-sale
 * state string in TransactionDictionary.Dictionary, keyed by
 * TransactionDictionary.TransactionCartId. Custom buttons open snippet forms after a session
 * check. Invoking the tender screen recalculates, applies and approves the cart, and selecting a
 * tender opens the gift card or loyalty popups. After a tender is entered, its amount is checked
 * against the card balance. Completion redeems or refunds those tenders, then clears the cart id
 * and line pricing. The handlers share _calculatedCart, _isTenderEventBefore, the cart id and
 * SnippetServiceHelper.IsbLoyalSnippetOpen, so the order in which events fire decides what each
 * handler sees.
 */
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Utilities;
using PriceSource = RetailHero.POS.Core.Shared.Enumerations.PriceSource;
using RetailHero.POS.Core.Shared.Contracts.Extensions;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Contracts.Views;
using RetailHero.POS.Core.Shared.Enumerations;
using RetailHero.POS.Core.Shared.MetaData;
using RetailHero.POS.Core.Shared.Services;
using RetailHero.POS.Core.Shared.Validation;
using RetailHero.POS.Core.Shared.Extensions;
using RMHExtension.Helpers;
using RMHExtension.Model;
using RMHExtension.Provider;
using RMHExtension.StatusPanel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;

namespace RMHExtension
{
	[Export(typeof(ICustomExtension))]
	[ExtensionMetadata("RMHExtensionController", "RMHExtension Loader", "lorlaVel", "5135C7E6-B633-4EBB-B80D-9E1C9E86680D", 1, 0, 0)]
	public class RMHExtensionController : ICustomExtension
	{
		/// <summary>
		/// TenderEvent_Completed uses this helper to commit the cart once payments balance.
		/// TransactionEvent_CompletedEvent uses it to record the source external id, preflight the
		/// tenders, redeem or refund them and load gift cards. One instance lives as long as the
		/// controller.
		/// </summary>
		private TransactionCompleteHelper _completeHelper = new TransactionCompleteHelper();

		/// <summary>
		/// Transaction_CustomActionEvent replaces this with a new instance each time the
		/// configuration form closes. Every session, customer, cart, coupon and approval call in
		/// this class goes through whichever instance is current at that moment.
		/// </summary>
		private LoyaltyEngineServices _services;

		private CustomButtonHelper _customButtonHelper = new CustomButtonHelper();

		private CustomSettingHelper _customSettingHelper = new CustomSettingHelper();

		/// <summary>
		/// Built once in the constructor with the order discount code from the device profile. It
		/// calculates the cart from the POS sale, writes the calculated discounts back onto the
		/// sale, clears the server cart's customer, and keeps line pricing that logout, cancel and
		/// completion reset through ClearLinePricing.
		/// </summary>
		private CalculateTransaction _calTransaction;

		/// <summary>
		/// Resolved once in the constructor and never reassigned; every handler reads the live POS
		/// sale through it. If ITransaction isn't registered this stays null, and the constructor
		/// fails no later than the first event subscription, so no handler gets attached.
		/// </summary>
		private ITransaction _transaction;

		private ITransactionViewModel _transactionViewModel;

		private ServiceProvider _serviceProvider = ServiceProvider.Instance;

		private ILayoutView _layoutView;

		private IPOSMainWindow _mainWindow;

		/// <summary>
		/// TenderEvent_Invoked sets this to true. While it is true, TenderEvent_ActiveTenderChanged
		/// sends the first tender selection to its final branch instead of opening a lorlaVel
		/// popup, and that branch sets it back to false. So after the tender screen opens, the
		/// first lorlaVel tender selection only triggers the superseded-tender warning, and a later
		/// selection opens the popup.
		/// </summary>
		private bool _isTenderEventBefore = false;

		/// <summary>
		/// Holds the latest loyalty-engine cart for this sale. It is overwritten by each snippet
		/// command, by the find-customer form and by ApplybLoyalDiscounts, which stores the server
		/// copy, or null when the cart id isn't a Guid. It supplies the cart Uid for approval and
		/// commitment, and the customer Uid for loyalty tenders. Nothing here resets it at
		/// completion, so it keeps its last value until the next recalculation.
		/// </summary>
		private CalculatedCart _calculatedCart;

		private string _transactionNumber;

		/// <summary>
		/// The extension is built by the POS through MEF ([Export] of ICustomExtension). Every step
		/// runs inside one try block, so the first step that throws skips all later steps,
		/// including any handler subscriptions that haven't run yet.
		/// </summary>
		public RMHExtensionController()
		{
			try
			{
				// ServicePointManager settings apply to the whole process. Setting them first
				// means the network calls made during the lookups below already use TLS 1.0, 1.1
				// or 1.2.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls
					| SecurityProtocolType.Tls11
					| SecurityProtocolType.Tls12;
				// Order matters. The device profile must be loaded before CalculateTransaction is
				// built on the next lines, because the order discount code passed to it is read
				// from that profile.
				ServiceURLHelper.GetServiceURL();
				DeviceProfileHelper.GetDeviceProfile();
				_customButtonHelper.CreateCustomButtons();
				_customSettingHelper.DefaultCustomSetting();
				_services = new LoyaltyEngineServices();
				_calTransaction = new CalculateTransaction(DeviceProfileHelper.GetOrderDiscountCode());
				WebBrowserHelper.FixBrowserVersion();
				WebBrowserHelper.FixBrowserVersion("RetailHero.POS.App");
				// Each POS service is fetched only if it is registered; otherwise the field stays
				// null. A null _transaction then throws at the first subscription below.
				if (_serviceProvider.IsRegistered(typeof(ITransaction)))
				{
					_transaction = (ITransaction)_serviceProvider.GetService(typeof(ITransaction));
				}
				if (_serviceProvider.IsRegistered(typeof(ITransactionViewModel)))
				{
					_transactionViewModel = (ITransactionViewModel)_serviceProvider.GetService(typeof(ITransactionViewModel));
				}
				if (_serviceProvider.IsRegistered(typeof(IPOSMainWindow)))
				{
					_mainWindow = (IPOSMainWindow)_serviceProvider.GetService(typeof(IPOSMainWindow));
				}
				// The status panel state is attached to the sale and a default panel is drawn
				// before any handler can fire, because several handlers update or clear this
				// panel.
				StatusPanelState.Attach(_transaction);
				LorlaVelStatusPanel.MakeDefaultPanel(_transactionViewModel);
				// Item and discount events only mark the cart state. Tender and transaction events
				// drive calculation, approval, redemption and cleanup. Security and customer
				// events reset flags and the status panel.
				_transaction.ItemEvent_Added += Transaction_ItemEvent_Added;
				_transaction.ItemEvent_Deleted += Transaction_ItemEvent_Deleted;
				_transaction.ItemEvent_Changed += Transaction_ItemEvent_Changed;
				_transaction.ItemEvent_PriceChanged += Transaction_ItemEvent_PriceChanged;
				_transaction.ItemEvent_QuantityChanged += Transaction_ItemEvent_QuantityChanged;
				_transaction.DiscountEvent_AllItemsDiscountApplied += DiscountEvent_AllItemsDiscountApplied;
				_transaction.DiscountEvent_ItemDiscountApplied += DiscountEvent_ItemDiscountApplied;
				_transaction.DiscountEvent_TransactionDiscountApplied += DiscountEvent_TransactionDiscountApplied;
				_transaction.DiscountEvent_TransactionDiscountCleared += DiscountEvent_TransactionDiscountCleared;
				_transaction.TenderEvent_ActiveTenderChanged += TenderEvent_ActiveTenderChanged;
				_transaction.CustomActionEvent += Transaction_CustomActionEvent;
				_transaction.TransactionEvent_Completed += TransactionEvent_CompletedEvent;
				_transaction.TenderEvent_Invoked += TenderEvent_Invoked;
				_transaction.TenderEvent_Completed += TenderEvent_Completed;
				_transaction.TenderEvent_After += TenderEvent_AfterEvent;
				_transaction.SecurityEvent_LoginSuccess += POSLoginSuccess;
				_transaction.SecurityEvent_LogoutSuccess += POSLogoutSuccess;
				_transaction.TransactionEvent_Cancelled += TransactionEventCancelled;
				_transaction.TransactionEvent_Begin += TransactionEventBegin;
				_transaction.CustomerEvent_Selected += CustomerEventSelected;
				_transaction.CustomerEvent_Cleared += CustomerEventCleared;
				_transaction.CustomerEvent_Updated += CustomerEventUpdated;
			}
			catch (Exception ex)
			{
				// The error is only logged. The POS keeps running with the extension wired only up
				// to the step that failed.
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController Constructor FAILURE ***");
			}
		}

		protected bool IsPureReturn
		{
			get
			{
				// No sale and non-return sales are never pure returns.
				if (_transaction == null || !_transaction.Transaction_IsReturn)
				{
					return false;
				}

				// A return with a null or empty item list counts as a pure return. While it has no
				// lines, approval, discount removal and the return-blocked commands are all
				// skipped.
				var items = _transaction.TransactionItemCollection;
				if (items == null || items.Count == 0)
				{
					return true;
				}

				// The loop runs over a copied list, so the live collection can change without
				// upsetting it. Null lines are ignored. Example: lines [return, return] give true,
				// and [return, sale] give false on the sale line.
				foreach (var it in new List<ITransactionItem>(items))
				{
					if (it != null && !it.IsReturn)
					{
						return false;
					}
				}

				return true;
			}
		}

		protected bool IsWorkOrder
		{
			get
			{
				if (_transaction == null)
				{
					return false;
				}
				// Only a work order that wasn't recalled (RecallType.None) counts. A recalled work
				// order goes through the tender and completion handlers like any other sale.
				return _transaction.Transaction_TransactionType == TransactionType.WorkOrder &&
						_transaction.RecallType == RecallType.None;
			}
		}

		protected bool ArePaymentsBalanced
		{
			get
			{
				if (_transaction == null)
				{
					return false;
				}

				// True when nothing remains, or when total tendered equals the remaining balance.
				// Example: remaining 0 gives true; remaining 40.00 with 40.00 tendered gives true;
				// remaining 40.00 with 25.00 tendered gives false, so TenderEvent_Completed
				// doesn't commit yet.
				return _transaction.Order_RemainingBalance == decimal.Zero ||
						_transaction.Transaction_TotalTendered == _transaction.Order_RemainingBalance;
			}
		}

		/// <summary>
		/// Runs after a tender is entered, and can stop the POS from settling it by setting
		/// e.Cancel through CheckTenderAgainstBalance. When a gate fails or anything throws, e is
		/// left unchanged and the tender goes through.
		/// </summary>
		private void TenderEvent_AfterEvent(object sender, CancelEventArgs e)
		{
			try
			{
				var configurations = ConfigurationHelper.Instance;
				// ENABLE_lorlaVel must equal "true" exactly, because string.Equals is
				// case-sensitive here. A null setting throws, and the catch below then lets the
				// tender through.
				if (!configurations.IS_Test_LorlaVel_Connection ||
					!configurations.IS_Test_Database_Connection ||
					!configurations.ENABLE_lorlaVel.Equals("true"))
				{
					return;
				}

				// Work orders and return transactions are never balance-checked here.
				if (IsWorkOrder || _transaction.Transaction_IsReturn)
				{
					return;
				}

				// The loop works on a copy of the tender entries, so saving a changed entry inside
				// it doesn't disturb the enumeration. A null collection gives an empty loop.
				var tenderEntries = new List<ITenderEntry>(_transaction.TenderEntryCollection ?? new ObservableCollectionEx<ITenderEntry>());
				// One connector is built per event and shared by every balance check in the loop
				// below.
				var paymentEngine = new PaymentEngineConnector(configurations.LOGIN_DOMAIN, configurations.ACCESS_KEY, string.Empty, string.Empty, null);

				foreach (var tender in tenderEntries)
				{
					// Null entries and amounts of zero or less are skipped, so an entry zeroed by
					// an earlier refusal is never checked again.
					if (tender == null || tender.Amount <= 0)
					{
						continue;
					}

					bool isGiftCard = TenderResolver.IsGiftCardTender(tender.Tender?.Code);
					bool isLoyalty = TenderResolver.IsLoyaltyTender(tender.Tender?.Code);
					// Only gift card and loyalty tenders are checked; all other tenders pass
					// untouched. The first refusal ends the loop, so each event changes at most
					// one lorlaVel tender and shows at most one dialog.
					if ((isGiftCard || isLoyalty) && !CheckTenderAgainstBalance(paymentEngine, tender, isGiftCard, e))
					{
						// One lorlaVel tender at a time; the remainder can be taken on another tender.
						return;
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController TenderEvent_AfterEvent FAILURE ***");
				// e.Cancel is still false on this path, so the POS settles the tender without the
				// balance check.
				ReportLogHelper.LogLocal($"TenderEvent_After: check failed, tender allowed through - {ex.Message}");
			}
		}

		/// <summary>
		/// Verifies a lorlaVel gift card or loyalty tender against the cardholder's available balance.
		/// <see langword="false"/> means the tender was refused or reduced and the POS
		/// tender settlement must be cancelled.
		/// </summary>
		private bool CheckTenderAgainstBalance(PaymentEngineConnector paymentEngine, ITenderEntry tender, bool isGiftCard, CancelEventArgs e)
		{
			// Returns true when the tender fits the available balance. It returns false after
			// lowering the amount, saving the entry, cancelling settlement and showing a dialog,
			// or after refusing a loyalty tender that has no customer.
			var tenderCode = TenderResolver.CodeToSend(tender.Tender?.Code, isGiftCard);
			var label = isGiftCard ? "gift card" : "loyalty";
			// Only gift cards send a card number, trimmed and with null treated as empty. Loyalty
			// tenders send an empty number and identify the cardholder by customer Uid instead.
			var cardNumber = isGiftCard ? (tender.CreditCardNumber ?? string.Empty).Trim() : string.Empty;
			// The loyalty customer comes from _calculatedCart, so a sale that was never
			// calculated, or whose cart has no customer, yields Guid.Empty and is refused below.
			var customerUid = isGiftCard ? Guid.Empty : (_calculatedCart?.Cart?.Customer?.Uid ?? Guid.Empty);
			// The card number is masked before it reaches the local log. Example: "1234567890" (10
			// characters) becomes "******7890", and "123" becomes "***".
			var maskedCardNumber = cardNumber.Length > 4
				? new string('*', cardNumber.Length - 4) + cardNumber.Substring(cardNumber.Length - 4)
				: new string('*', cardNumber.Length);

			ReportLogHelper.LogLocal($"TenderEvent_After: {label} tender {tender.Amount}, transaction balance {_transaction.Transaction_Balance}, " +
				$"card='{maskedCardNumber}', customerUid={customerUid}, tenderCode='{tenderCode}'");

			// A gift card tender with no card number can't be looked up. Its amount is set to zero
			// and saved before cancelling, so the POS settles nothing for it.
			if (isGiftCard && cardNumber.Length == 0)
			{
				// A gift card tender cannot be honoured without a card number. Drop it without failing
				// the tender action - the cashier enters the number on the gift card tender popup.
				tender.Amount = 0;
				_transaction.TenderEntry_Save(tender);
				e.Cancel = true;
				ShowTenderRefused("This gift card tender has no card number, so it has been set to 0.00." + Environment.NewLine + Environment.NewLine
					+ "Press lorlaVel Gift Card Tender and fill in the gift card number.");
				ReportLogHelper.LogLocal("TenderEvent_After: gift card tender had no card number - amount set to 0.");
				return false;
			}

			// Unlike the other refusals, this one cancels without changing or saving the amount.
			if (!isGiftCard && customerUid == Guid.Empty)
			{
				e.Cancel = true;
				ShowTenderRefused("There is no lorlaVel customer on this transaction, so a loyalty tender cannot be taken.");
				return false;
			}

			PaymentEngine.CardResponse balance = isGiftCard
				? paymentEngine.GetCardBalance(cardNumber, tenderCode, null)
				: paymentEngine.GetCardBalance(string.Empty, tenderCode, customerUid);

			// A null response counts as zero available. Math.Round on a decimal rounds half to
			// even, so 12.345 becomes 12.34 and 12.355 becomes 12.36. The response status is only
			// logged; the amount alone decides the outcome.
			decimal available = balance == null ? 0M : Math.Round(balance.AvailableBalance, 2);
			var status = balance == null ? "no response" : balance.Status.ToString();
			ReportLogHelper.LogLocal($"TenderEvent_After: {label} balance check status={status}, " +
				$"available={available}, requested={tender.Amount}");

			// Requested 20.00 with 30.46 available passes unchanged. A request exactly equal to
			// the available amount also passes.
			if (tender.Amount <= available)
			{
				return true;
			}

			// Partial cover: requested 50.00 with 30.25 available sets the tender to 30.25, saves
			// it, cancels settlement and tells the cashier to take the remaining 19.75 on another
			// tender.
			if (available > 0M)
			{
				// Reduce the tender to what is available; the customer takes the remainder another way.
				tender.Amount = available;
				_transaction.TenderEntry_Save(tender);
				e.Cancel = true;
				ShowTenderRefused($"Only {available:C} of {label} is available, so the tender has been reduced to that amount."
					+ Environment.NewLine + Environment.NewLine
					+ "Take the remaining balance on another tender.");
			}
			else
			{
				// With no balance, or with no response at all, the tender is zeroed and saved, and
				// settlement is cancelled.
				tender.Amount = 0;
				_transaction.TenderEntry_Save(tender);
				e.Cancel = true;
				ShowTenderRefused($"There is no {label} balance available on this transaction.");
			}
			ReportLogHelper.LogLocal($"TenderEvent_After: {label} tender reduced to {tender.Amount}.");
			return false;
		}

		private void ShowTenderRefused(string message)
		{
			var frmError = new frmWarning(message);
			frmError.ShowDialog();
		}

		/// <summary>
		/// Fires for each completed tender. It commits the loyalty-engine cart only once payments
		/// balance, which keeps partial payments from committing.
		/// </summary>
		private void TenderEvent_Completed(ITenderEntry tender, EventArgs e)
		{
			CartCommitment cartCommitment = null;
			try
			{
				var configurations = ConfigurationHelper.Instance;
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection || !configurations.ENABLE_lorlaVel.Equals("true"))
				{
					return;
				}

				if (IsWorkOrder)
				{
					return;
				}

				if (!ArePaymentsBalanced)
				{
					return;
				}

				// The commit needs the state string to be exactly "CalculatedCurrent", which only
				// ApplybLoyalDiscounts writes, and a cart with a real Uid. Any item or discount
				// change after the last calculation flips the state through MarkCartChanged and
				// blocks the commit.
				if (TransactionDictionary.Dictionary != null && TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId) &&
						TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] == "CalculatedCurrent" &&
						_calculatedCart != null && _calculatedCart.Cart != null && _calculatedCart.Cart.Uid != Guid.Empty)
				{
					cartCommitment = _completeHelper.TransactionCommit(_calculatedCart, _transaction);
					// Runs only after a commit. A null commitment, or one without receipt lines,
					// leaves the receipt untouched.
					AddReceiptMessageToRMHReceipt(cartCommitment);
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController TenderEvent_Completed FAILURE ***");
			}
		}

		private void AddReceiptMessageToRMHReceipt(CartCommitment cartCommitment)
		{
			// A null commitment, a null list and an empty list all mean no custom message is set.
			if ((cartCommitment?.ReceiptMessage?.Count ?? 0) == 0)
			{
				return;
			}
			else
			{
				// The lines are joined with the XML character references for carriage return and
				// line feed. Example: ["Thanks", "Points: 40"] becomes "Thanks&#13;&#10;Points:
				// 40".
				var message = string.Join("&#13;&#10;", cartCommitment?.ReceiptMessage ?? Enumerable.Empty<string>());
				// The message always goes into custom receipt message slot 2. A later commit in
				// the same sale overwrites it rather than adding to it.
				_transaction.ReceiptMessage_SetCustomMessage(2, message);
			}
		}

		private void Transaction_ItemEvent_QuantityChanged(ITransactionItem changedItem, double oldItemQuantity, double newItemQuantity, CancelEventArgs e)
		{
			// The item and discount handlers check only the two connection tests, not
			// ENABLE_lorlaVel. The cart state is tracked even while the integration is switched
			// off.
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			// A line whose ExtendedDescription is "lorlaVelShippingProduct" doesn't mark the cart,
			// so the create-order flow can add or remove that line without staling the
			// calculation. A line with no Item, or with a null ExtendedDescription, doesn't mark
			// it either.
			if (changedItem.Item != null && changedItem.Item.ExtendedDescription != null && changedItem.Item.ExtendedDescription != "lorlaVelShippingProduct")
			{
				MarkCartChanged();
			}
		}

		private void Transaction_ItemEvent_PriceChanged(ITransactionItem changedItem, decimal oldItemPrice, decimal newItemPrice, PriceSource oldItemPriceSource, PriceSource newItemPriceSource, CancelEventArgs e)
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			if (changedItem.Item != null && changedItem.Item.ExtendedDescription != null && changedItem.Item.ExtendedDescription != "lorlaVelShippingProduct")
			{
				MarkCartChanged();
			}

		}

		private void Transaction_ItemEvent_Changed(ITransactionItem item, EventArgs e)
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			if (item.Item != null && item.Item.ExtendedDescription != null && item.Item.ExtendedDescription != "lorlaVelShippingProduct")
			{
				MarkCartChanged();
			}
		}


		private void Transaction_ItemEvent_Deleted(ITransactionItem item, EventArgs e)
		{
			try
			{
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
					!ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					return;
				}

				if (item.Item != null && item.Item.ExtendedDescription != null && item.Item.ExtendedDescription != "lorlaVelShippingProduct")
				{
					MarkCartChanged();
				}

				// Once the last line is deleted, IsCalculatedCurrentByCO is reset, so the next
				// calculation isn't treated as already done by create-order.
				if (_transaction.TransactionItemCollection != null && _transaction.TransactionItemCollection.Count == 0)
				{
					TransactionDictionary.IsCalculatedCurrentByCO = false;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController Transaction_ItemEvent_Deleted FAILURE ***");
			}
		}

		private void Transaction_ItemEvent_Added(ITransactionItem item, EventArgs e)
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			if (item.Item != null && item.Item.ExtendedDescription != null && item.Item.ExtendedDescription != "lorlaVelShippingProduct")
			{
				MarkCartChanged();
			}
		}

		private void DiscountEvent_AllItemsDiscountApplied()
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			// Discounts on all items, and transaction discounts, always mark the cart because they
			// have no single line to filter on.
			MarkCartChanged();
		}

		private void DiscountEvent_TransactionDiscountApplied()
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			MarkCartChanged();
		}

		private void DiscountEvent_TransactionDiscountCleared()
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			MarkCartChanged();
		}

		private void DiscountEvent_ItemDiscountApplied(ITransactionItem item)
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			// Item discounts use the same shipping-line filter as the item events.
			if (item.Item != null && item.Item.ExtendedDescription != null && item.Item.ExtendedDescription != "lorlaVelShippingProduct")
			{
				MarkCartChanged();
			}
		}

		/// <summary>
		/// Moves this sale's entry in the shared state dictionary. A missing entry becomes
		/// "CalculatedNotCurrent". "CalculatedCurrent" also becomes "CalculatedNotCurrent". Any
		/// other value, including "CalculatedNotCurrent" itself, becomes "NotCalculated". So two
		/// changes after a calculation give "NotCalculated", and only ApplybLoyalDiscounts brings
		/// the entry back to "CalculatedCurrent".
		/// </summary>
		private void MarkCartChanged()
		{
			try
			{
				// The shared dictionary is created on first use, because the item events can fire
				// before any calculation has created it.
				if (TransactionDictionary.Dictionary == null)
				{
					TransactionDictionary.Dictionary = new Dictionary<string, string>();
				}

				// The key is the current cart id. Changes made before TransactionEventBegin
				// assigns one are filed under whatever value the id holds at that moment.
				var key = TransactionDictionary.TransactionCartId;
				if (!TransactionDictionary.Dictionary.ContainsKey(key))
				{
					TransactionDictionary.Dictionary[key] = "CalculatedNotCurrent";
				}
				else
				{
					if (TransactionDictionary.Dictionary[key] == "CalculatedCurrent")
					{
						TransactionDictionary.Dictionary[key] = "CalculatedNotCurrent";
					}
					else
					{
						TransactionDictionary.Dictionary[key] = "NotCalculated";
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController MarkCartChanged FAILURE ***");
			}
		}

		/// <summary>
		/// These four commands are refused on a pure return. They are the ones the snippet methods
		/// map to the coupon, loyalty summary, create-order and exclude-discount forms. The match
		/// is exact and case-sensitive, so the last id must arrive in the same upper case.
		/// </summary>
		private static bool IsBlockedOnReturn(string command)
		{
			return command == "96c68425-e736-4a4c-b1c5-e703c7493068" ||
					command == "772ee61e-211d-46b0-b702-566637b5ee6b" ||
					command == "ceff974f-d437-4b0b-bfd2-c43db9ab48d0" ||
					command == "3339C221-05BB-4B58-9F3D-A75AAB7A0A8C";
		}

		/// <summary>
		/// Handles custom POS buttons. The gates run in a fixed order: parameter type, connection
		/// tests, pure return, cart id, open snippet, missing database settings, and then
		/// enablement. Only after all of them does the command reach ShowDeviceProfileSnippets or
		/// ShowDefaultSnippets.
		/// </summary>
		private void Transaction_CustomActionEvent(object parameter, EventArgs e)
		{
			try
			{
				// Only string parameters are commands; any other custom action is ignored.
				if (!(parameter is string))
				{
					return;
				}

				var configurations = ConfigurationHelper.Instance;
				// When either connection test fails, every command except the one that opens
				// frmConfiguration shows the settings warning and stops. That command falls
				// through, so it can still be used to set the connection up.
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
					!ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					if (parameter.ToString() != "e0f99d3b-4e89-43e9-a97a-8e0df5eaddbd")
					{
						frmConfigurationSettingsWarning frmConfigurationSettings = new frmConfigurationSettingsWarning();
						frmConfigurationSettings.ShowDialog();
						return;
					}
				}

				if (IsPureReturn && IsBlockedOnReturn(parameter.ToString()))
				{
					frmWarning frmError = new frmWarning("This lorlaVel function is not available on a return transaction.");
					frmError.ShowDialog();
					return;
				}

				// A cart id is created before any command runs, because the snippet cases build
				// new Guid(TransactionCartId) and pass the id to their forms.
				if (string.IsNullOrEmpty(TransactionDictionary.TransactionCartId))
				{
					EnsureCartUid();
				}

				// Only one snippet may be open at a time. The create-order cases set this flag to
				// true, and while it stays true every command stops here.
				if (SnippetServiceHelper.IsbLoyalSnippetOpen)
				{
					frmWarning frmError = new frmWarning("You already have a snippet open. Please close it to use another snippet.");
					frmError.ShowDialog();
					return;
				}

				// The check needs all four database settings to be empty, so one filled value is
				// enough to skip it. The settings file is created before either form is shown.
				if (string.IsNullOrEmpty(configurations.DATASOURCE) &&
					string.IsNullOrEmpty(configurations.DBNAME) &&
					string.IsNullOrEmpty(configurations.USERID) &&
					string.IsNullOrEmpty(configurations.PASSWORD))
				{
					var customSettingHelper = new CustomSettingHelper();
					customSettingHelper.CreateConnectorSettingFile();
					if (parameter.ToString() == "e0f99d3b-4e89-43e9-a97a-8e0df5eaddbd")
					{
						var frmConfiguration = new frmConfiguration();
						frmConfiguration.ShowDialog();
						// _services is rebuilt after the configuration form closes, so calls made
						// after that use an instance created after the form.
						_services = new LoyaltyEngineServices();
					}
					else
					{
						var frmError = new frmWarning("Unable to find lorlaVel configuration. Please fill up lorlaVel master setting form.");
						frmError.ShowDialog();
					}
					return;
				}

				// A null ENABLE_lorlaVel, or any value other than "true", falls to the else
				// branches below. The configuration command never goes through the snippet
				// dispatch.
				if (configurations.ENABLE_lorlaVel != null && configurations.ENABLE_lorlaVel.Equals("true") && parameter.ToString() != "e0f99d3b-4e89-43e9-a97a-8e0df5eaddbd")
				{
					// The session is fetched synchronously on the UI thread. An empty key doesn't
					// stop dispatch; each snippet case then shows DisplayServerError instead of
					// its form.
					string deviceSessionKey = AsyncHelper.RunSync(() => _services.GetSessionAsync());
					if (!string.IsNullOrEmpty(deviceSessionKey))
					{
						// The device profile is reloaded only when a session was obtained, so the
						// capability check below sees the current profile.
						DeviceProfileHelper.GetDeviceProfile();
					}

					// These eight commands run only while nothing has been tendered. Once any
					// tender exists, pressing one of them does nothing and shows no message.
					if (_transaction.Transaction_TotalTendered == 0 && (parameter.ToString() == "779d3fca-2163-490f-ba3e-1abf91458f53" || parameter.ToString() == "c5a4d10e-84a0-48c0-b52f-4f28f76a85cb" || parameter.ToString() == "6123559e-9df7-46ef-abf4-a2c273ae145e" || parameter.ToString() == "2c963ac1-7752-4bcc-b567-5c9cf8cb0cfd" || parameter.ToString() == "96c68425-e736-4a4c-b1c5-e703c7493068" || parameter.ToString() == "772ee61e-211d-46b0-b702-566637b5ee6b" || parameter.ToString() == "ceff974f-d437-4b0b-bfd2-c43db9ab48d0" || parameter.ToString() == "3339C221-05BB-4B58-9F3D-A75AAB7A0A8C"))
					{
						// A profile that lists at least one capability switches to the
						// capability-gated dispatch. A missing profile, missing settings or an
						// empty list uses the default dispatch, where every form is offered.
						if (DeviceProfileHelper._deviceProfile != null &&
							DeviceProfileHelper._deviceProfile.POSSnippetSettings != null &&
							DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities != null &&
							DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Count > 0)
						{
							ShowDeviceProfileSnippets(parameter, deviceSessionKey);
						}
						else
						{
							ShowDefaultSnippets(parameter, deviceSessionKey);
						}
						return;
					}
					// These three commands are dispatched whether or not something has been
					// tendered.
					if (parameter.ToString() == "45afad19-2eed-4768-ab9f-70adda5d54bc" ||
						parameter.ToString() == "eaf80838-7ca1-4264-8b4c-b5ceba374765" ||
						parameter.ToString() == "3901d1d9-9abd-429e-a7a4-39875cb3b54a")
					{
						if (DeviceProfileHelper._deviceProfile != null &&
							DeviceProfileHelper._deviceProfile.POSSnippetSettings != null &&
							DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities != null &&
							DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Count > 0)
						{
							ShowDeviceProfileSnippets(parameter, deviceSessionKey);
						}
						else
						{
							ShowDefaultSnippets(parameter, deviceSessionKey);
						}
					}
				}
				else if (parameter.ToString() == "e0f99d3b-4e89-43e9-a97a-8e0df5eaddbd")
				{
					// With the integration disabled, the configuration command still opens its
					// form and rebuilds _services.
					var frmConfiguration = new frmConfiguration();
					frmConfiguration.ShowDialog();
					_services = new LoyaltyEngineServices();
				}
				else
				{
					// Any other command while the integration is disabled, or its setting is null,
					// shows the enable or disable form.
					var frmDisableEnablebLoyal = new frmDisableEnablebLoyal();
					frmDisableEnablebLoyal.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				// Only the messages of the exception and its first inner exception are logged.
				ReportLogHelper.Logger.LogError("**** RMHExtensionController Transaction_CustomActionEvent FAILURE:  Exception Error = " + ex.Message);
				if (ex.InnerException != null)
				{
					ReportLogHelper.Logger.LogError("**** RMHExtensionController Transaction_CustomActionEvent FAILURE:  InnerException Error = " + ex.InnerException.Message);
				}
			}
		}

		/// <summary>
		/// Dispatches a command without capability checks. Each case first needs a non-empty
		/// session key; without one it shows DisplayServerError.
		/// </summary>
		private void ShowDefaultSnippets(object parameter, string deviceSessionKey)
		{
			try
			{
				//Get cart
				_calculatedCart = AsyncHelper.RunSync(() => _calTransaction.CalculateCart(_transaction));

				switch (parameter.ToString())
				{
					case "779d3fca-2163-490f-ba3e-1abf91458f53":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							using (var frmFindCustomer = new frmFindCustomer(TransactionDictionary.TransactionCartId, deviceSessionKey, _transaction))
							{
								frmFindCustomer.ShowDialog();
								// The find-customer form returns its own calculated cart. Passing
								// true below makes ApplybLoyalDiscounts use that cart instead of
								// recalculating, although that method still re-fetches the server
								// copy by cart id afterwards.
								_calculatedCart = frmFindCustomer.CalculatedCart;
							}
							ApplybLoyalDiscounts(_transaction, true);
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "c5a4d10e-84a0-48c0-b52f-4f28f76a85cb":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							using (var frmQuickSignUp = new frmQuickSignUp(TransactionDictionary.TransactionCartId, deviceSessionKey))
							{
								frmQuickSignUp.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "6123559e-9df7-46ef-abf4-a2c273ae145e":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							// The customer is looked up by the cart id. A non-Guid id makes new
							// Guid throw FormatException, which the catch below logs. A null
							// customer and one with an empty Uid show the same prompt.
							Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
							if (transactionCustomer != null)
							{
								if (transactionCustomer.Uid != Guid.Empty)
								{
									using (var frmQuickEdit = new frmQuickEdit(TransactionDictionary.TransactionCartId, deviceSessionKey))
									{
										frmQuickEdit.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "2c963ac1-7752-4bcc-b567-5c9cf8cb0cfd":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
							if (transactionCustomer != null)
							{
								if (transactionCustomer.Uid != Guid.Empty)
								{
									using (var frmViewCustomer = new frmViewCustomer(TransactionDictionary.TransactionCartId, deviceSessionKey))
									{
										frmViewCustomer.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "96c68425-e736-4a4c-b1c5-e703c7493068":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							// The coupon form is offered only when the recalculation above
							// produced a cart. Otherwise the server error dialog is shown.
							if (_calculatedCart != null)
							{
								using (var frmApplyCoupon = new frmApplyCoupon(_calTransaction, TransactionDictionary.TransactionCartId, deviceSessionKey))
								{
									frmApplyCoupon.ShowDialog();
								}
							}
							else
							{
								DisplayServerError();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "772ee61e-211d-46b0-b702-566637b5ee6b":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (_transaction.TransactionItemCollection != null && _transaction.TransactionItemCollection.Count > 0)
							{
								if (_transaction.Transaction_TotalTendered == 0)
								{
									// RemoveDiscountedItem runs while the form's arguments are
									// built, so zero-price duplicate lines are merged into the
									// sale before the summary opens. The form receives the list of
									// zero-price lines that were found, or null.
									using (var frmbLoyalLoyaltySummary = new frmbLoyalLoyaltySummary(_calTransaction, _calculatedCart, _transaction, true, RemoveDiscountedItem(_transaction)))
									{
										frmbLoyalLoyaltySummary.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("lorlaVel services are not available with a partial payment.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Please add at least one item in order to calculate discounts.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "ceff974f-d437-4b0b-bfd2-c43db9ab48d0":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
							if (transactionCustomer != null)
							{
								if (transactionCustomer.Uid != Guid.Empty)
								{
									if (_transaction.TransactionItemCollection != null && _transaction.TransactionItemCollection.Count > 0)
									{
										if (_transaction.Transaction_TotalTendered == 0)
										{
											if (_transaction.TransactionItemCollection != null && _transaction.TransactionItemCollection.Count > 0)
											{
												// Shipping product lines are collected first and
												// removed afterwards, so the live collection isn't
												// changed during the loop. The create-order form
												// then starts from a sale without them.
												List<ITransactionItem> removeItem = new List<ITransactionItem>();
												foreach (var tranItem in new List<ITransactionItem>(_transaction.TransactionItemCollection))
												{
													if (tranItem.Item != null && tranItem.Item.ExtendedDescription != null && tranItem.Item.ExtendedDescription == "lorlaVelShippingProduct")
													{
														removeItem.Add(tranItem);
													}
												}
												foreach (var item in removeItem)
												{
													_transaction.TransactionItem_Remove(item);
												}
												// Setting the snippet flag before
												// ApplybLoyalDiscounts makes that call skip
												// UpdateTransaction and leave the cart state
												// unmarked. IsCalculatedCurrentByCO is also set
												// before the call.
												SnippetServiceHelper.IsbLoyalSnippetOpen = true;
												TransactionDictionary.IsCalculatedCurrentByCO = true;
												ApplybLoyalDiscounts(_transaction);
											}
											using (var frmCreateOrder = new frmCreateOrder(_calTransaction, TransactionDictionary.TransactionCartId, deviceSessionKey))
											{
												frmCreateOrder.ShowDialog();
											}
										}
										else
										{
											var frmError = new frmWarning("lorlaVel services are not available on a transaction with a partial payment.");
											frmError.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please add at least one item in transaction to create order.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "45afad19-2eed-4768-ab9f-70adda5d54bc":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							// The gift card balance form needs the gift card tender to be
							// configured.
							if (TenderResolver.IsGiftCardTenderAvailable)
							{
								var frmbLoyalCheckGiftCardBalance = new frmbLoyalCheckGiftCardBalance();
								frmbLoyalCheckGiftCardBalance.ShowDialog();
							}
							else
							{
								var frmError = new frmWarning("Please configure the gift card tender code from the lorlaVel Master Settings.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "eaf80838-7ca1-4264-8b4c-b5ceba374765":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (TenderResolver.IsLoyaltyTenderAvailable)
							{
								Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
								if (transactionCustomer != null)
								{
									if (transactionCustomer.Uid != Guid.Empty)
									{
										// A return of -1 means GetLoyaltyBalance has already shown
										// its own message, so no balance form follows. A real zero
										// balance never reaches here because that method returns
										// -1 for it.
										var balance = GetLoyaltyBalance(transactionCustomer);
										if (balance != -1)
										{
											var frmCheckLorlavelLoyaltyBalance = new frmCheckLorlavelLoyaltyBalance(balance);
											frmCheckLorlavelLoyaltyBalance.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Please configure the loyalty tender code from the lorlaVel Master Settings.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "3901d1d9-9abd-429e-a7a4-39875cb3b54a":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							using (var frmCheckInventory = new frmCheckInventory(TransactionDictionary.TransactionCartId, deviceSessionKey))
							{
								frmCheckInventory.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "3339C221-05BB-4B58-9F3D-A75AAB7A0A8C":
						// This case alone tests for whitespace rather than only for empty.
						if (string.IsNullOrWhiteSpace(deviceSessionKey))
						{
							DisplayServerError();
						}
						else
						{
							using (var excludeForm = new frmExcludeDiscount(_calTransaction, TransactionDictionary.TransactionCartId, deviceSessionKey))
							{
								excludeForm.ShowDialog();
							}
						}
						break;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogError("**** RMHExtensionController ShowDefaultSnippets FAILURE:  Exception Error = " + ex.Message);
				if (ex.InnerException != null)
				{
					ReportLogHelper.Logger.LogError("**** RMHExtensionController ShowDefaultSnippets FAILURE:  InnerException Error = " + ex.InnerException.Message);
				}
			}
		}

		/// <summary>
		/// Same dispatch as ShowDefaultSnippets, but most commands also need their capability name
		/// in the device profile. List.Find returns null when the name is absent, which the
		/// IsNullOrEmpty test treats as not available.
		/// </summary>
		private void ShowDeviceProfileSnippets(object parameter, string deviceSessionKey)
		{
			try
			{
				//Get cart
				_calculatedCart = AsyncHelper.RunSync(() => _calTransaction.CalculateCart(_transaction));

				switch (parameter.ToString())
				{
					case "779d3fca-2163-490f-ba3e-1abf91458f53":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							// The capability names are matched exactly and case-sensitively
							// against the profile list.
							if (!string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "FindCustomer")))
							{
								using (var frmFindCustomer = new frmFindCustomer(TransactionDictionary.TransactionCartId, deviceSessionKey, _transaction))
								{
									frmFindCustomer.ShowDialog();
									_calculatedCart = frmFindCustomer.CalculatedCart;
								}
								ApplybLoyalDiscounts(_transaction, true);
							}
							else
							{
								var frmError = new frmWarning("Find Customer snippet is not available. Please configure from lorlaVel Director.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "c5a4d10e-84a0-48c0-b52f-4f28f76a85cb":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (!string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "QuickSignup")))
							{
								using (var frmQuickSignUp = new frmQuickSignUp(TransactionDictionary.TransactionCartId, deviceSessionKey))
								{
									frmQuickSignUp.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Quick Sign Up snippet is not available. Please configure from lorlaVel Director.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "6123559e-9df7-46ef-abf4-a2c273ae145e":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (!string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "QuickEdit")))
							{
								Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
								if (transactionCustomer != null)
								{
									if (transactionCustomer.Uid != Guid.Empty)
									{
										using (var frmQuickEdit = new frmQuickEdit(TransactionDictionary.TransactionCartId, deviceSessionKey))
										{
											frmQuickEdit.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Quick Edit snippet is not available. Please configure from lorlaVel Director.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "2c963ac1-7752-4bcc-b567-5c9cf8cb0cfd":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (!string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "ViewCustomer")))
							{
								Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
								if (transactionCustomer != null)
								{
									if (transactionCustomer.Uid != Guid.Empty)
									{
										using (var frmViewCustomer = new frmViewCustomer(TransactionDictionary.TransactionCartId, deviceSessionKey))
										{
											frmViewCustomer.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("View Customer snippet is not available. Please configure from lorlaVel Director.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "96c68425-e736-4a4c-b1c5-e703c7493068":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							// This branch gates the coupon form only on the "ApplyCoupon"
							// capability and doesn't test _calculatedCart.
							if (!string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "ApplyCoupon")))
							{
								using (var frmApplyCoupon = new frmApplyCoupon(_calTransaction, TransactionDictionary.TransactionCartId, deviceSessionKey))
								{
									frmApplyCoupon.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Apply Coupon snippet is not available. Please configure from lorlaVel Director.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "772ee61e-211d-46b0-b702-566637b5ee6b":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							// The loyalty summary, gift card balance, loyalty balance and
							// exclude-discount commands have no capability name here, so any
							// profile offers them.
							if (_transaction.TransactionItemCollection != null && _transaction.TransactionItemCollection.Count > 0)
							{
								if (_transaction.Transaction_TotalTendered == 0)
								{
									using (var frmbLoyalLoyaltySummary = new frmbLoyalLoyaltySummary(_calTransaction, _calculatedCart, _transaction, true, RemoveDiscountedItem(_transaction)))
									{
										frmbLoyalLoyaltySummary.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("lorlaVel services are not available with a partial or full payment.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Please add at least one item in order to calculate discounts.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "ceff974f-d437-4b0b-bfd2-c43db9ab48d0":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (!string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "CreateOrder")))
							{
								Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
								if (transactionCustomer != null)
								{
									if (transactionCustomer.Uid != Guid.Empty)
									{
										if (_transaction.TransactionItemCollection != null && _transaction.TransactionItemCollection.Count > 0)
										{
											if (_transaction.Transaction_TotalTendered == 0)
											{
												if (_transaction.TransactionItemCollection != null && _transaction.TransactionItemCollection.Count > 0)
												{
													List<ITransactionItem> removeItem = new List<ITransactionItem>();
													foreach (var tranItem in new List<ITransactionItem>(_transaction.TransactionItemCollection))
													{
														if (tranItem.Item != null && tranItem.Item.ExtendedDescription != null && tranItem.Item.ExtendedDescription == "lorlaVelShippingProduct")
														{
															removeItem.Add(tranItem);
														}
													}
													foreach (var item in removeItem)
													{
														_transaction.TransactionItem_Remove(item);
													}
													SnippetServiceHelper.IsbLoyalSnippetOpen = true;
													TransactionDictionary.IsCalculatedCurrentByCO = true;
													ApplybLoyalDiscounts(_transaction);
												}
												using (var frmCreateOrder = new frmCreateOrder(_calTransaction, TransactionDictionary.TransactionCartId, deviceSessionKey))
												{
													frmCreateOrder.ShowDialog();
												}
											}
											else
											{
												var frmError = new frmWarning("lorlaVel services are not available on a transaction with a partial payment.");
												frmError.ShowDialog();
											}
										}
										else
										{
											var frmError = new frmWarning("Please add at least one item in transaction to create order.");
											frmError.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Create Order snippet is not available. Please configure from lorlaVel Director.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "45afad19-2eed-4768-ab9f-70adda5d54bc":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (TenderResolver.IsGiftCardTenderAvailable)
							{
								var frmbLoyalCheckGiftCardBalance = new frmbLoyalCheckGiftCardBalance();
								frmbLoyalCheckGiftCardBalance.ShowDialog();
							}
							else
							{
								var frmError = new frmWarning("Please configure the gift card tender code from the lorlaVel Master Settings.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "eaf80838-7ca1-4264-8b4c-b5ceba374765":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (TenderResolver.IsLoyaltyTenderAvailable)
							{
								Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
								if (transactionCustomer != null)
								{
									if (transactionCustomer.Uid != Guid.Empty)
									{
										var balance = GetLoyaltyBalance(transactionCustomer);
										if (balance != -1)
										{
											var frmCheckLorlavelLoyaltyBalance = new frmCheckLorlavelLoyaltyBalance(balance);
											frmCheckLorlavelLoyaltyBalance.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
									frmError.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Please configure the loyalty tender code from the lorlaVel Master Settings.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "3901d1d9-9abd-429e-a7a4-39875cb3b54a":
						if (!string.IsNullOrEmpty(deviceSessionKey))
						{
							if (!string.IsNullOrEmpty(DeviceProfileHelper._deviceProfile.POSSnippetSettings.Capabilities.Find(t => t == "CheckInventory")))
							{
								using (var frmCheckInventory = new frmCheckInventory(TransactionDictionary.TransactionCartId, deviceSessionKey))
								{
									frmCheckInventory.ShowDialog();
								}
							}
							else
							{
								var frmError = new frmWarning("Check Inventory snippet is not available. Please configure from lorlaVel Director.");
								frmError.ShowDialog();
							}
						}
						else
						{
							DisplayServerError();
						}
						break;
					case "3339C221-05BB-4B58-9F3D-A75AAB7A0A8C":
						if (string.IsNullOrWhiteSpace(deviceSessionKey))
						{
							DisplayServerError();
						}
						else
						{
							using (var excludeForm = new frmExcludeDiscount(_calTransaction, TransactionDictionary.TransactionCartId, deviceSessionKey))
							{
								excludeForm.ShowDialog();
							}
						}
						break;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogError("**** RMHExtensionController ShowDeviceProfileSnippets FAILURE:  Exception Error = " + ex.Message);
				if (ex.InnerException != null)
				{
					ReportLogHelper.Logger.LogError("**** RMHExtensionController ShowDeviceProfileSnippets FAILURE:  InnerException Error = " + ex.InnerException.Message);
				}
			}
		}

		/// <summary>
		/// Returns the rounded loyalty balance when the engine approves a positive amount, and -1
		/// in every other case after telling the cashier why. Callers treat -1 as "already
		/// reported, show nothing".
		/// </summary>
		private decimal GetLoyaltyBalance(Customer transactionCustomer)
		{
			decimal loyaltyBalance = decimal.Zero;
			try
			{
				var settings = ConfigurationHelper.Instance;

				var paymentEngine = new PaymentEngineConnector(settings.LOGIN_DOMAIN, settings.ACCESS_KEY, String.Empty, String.Empty, null);
				// The lookup passes an empty card number, the configured TENDERCODE and the
				// customer Uid, so the balance is found by customer rather than by card.
				var cardResponse = paymentEngine.GetCardBalance(string.Empty, settings.TENDERCODE, transactionCustomer.Uid);
				if (cardResponse != null && cardResponse.AvailableBalance > 0 && cardResponse.Status == PaymentEngine.CardRequestStatus.Approved)
				{
					if (cardResponse.AvailableBalance != 0)
					{
						// Rounding is half to even, so 25.125 becomes 25.12 and 25.135 becomes
						// 25.14.
						loyaltyBalance = Math.Round(cardResponse.AvailableBalance, 2);
					}
				}
				else
				{
					if (cardResponse != null && cardResponse.AvailableBalance == 0 && cardResponse.Status == PaymentEngine.CardRequestStatus.Approved)
					{
						// An approved zero balance has its message rewritten. A message starting
						// "Current balance is $0.00" becomes "Available balance is $0.00.". An
						// empty message becomes the tender configuration hint. Any other message
						// is shown as it stands.
						string balance = !string.IsNullOrEmpty(cardResponse.Message) && cardResponse.Message.StartsWith("Current balance is $0.00") ? "Available balance is $0.00." :
										(string.IsNullOrEmpty(cardResponse.Message) ? "Please check tender configurations in master setting." : cardResponse.Message);
						// The gift-number-not-found message is also turned into the tender
						// configuration hint. A bare "Approved" message becomes the zero-balance
						// text.
						balance = !string.IsNullOrEmpty(cardResponse.Message) && cardResponse.Message.StartsWith("Invalid: Gift number () was not found.") ? "Please check tender configurations in master setting." : balance;
						if (balance == "Approved")
						{
							balance = "Available balance is $0.00.";
						}
						var frmError = new frmWarning(balance);
						frmError.ShowDialog();
						return -1;
					}
					else if (cardResponse != null && cardResponse.Status == PaymentEngine.CardRequestStatus.Declined)
					{
						// A declined response shows the engine's own message, except the not-found
						// case, which becomes the configuration hint.
						var frmError = new frmWarning(!string.IsNullOrEmpty(cardResponse.Message) && cardResponse.Message.StartsWith("Invalid: Gift number () was not found.") ? "Please check tender configurations in master setting." : cardResponse.Message);
						frmError.ShowDialog();
						return -1;
					}

					// Any other outcome, including a null response or an approved negative
					// balance, shows the generic unavailable message.
					var formError = new frmWarning("Service unavailable. Please try again later.");
					formError.ShowDialog();
					return -1;
				}
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				// Exception messages that start with "Tender Code" are shown to the cashier with
				// the "Type='0'" fragment removed. All other exceptions are only logged.
				if (!string.IsNullOrEmpty(message) && message.StartsWith("Tender Code"))
				{
					var frmError = new frmWarning(message.Replace("Type='0'", string.Empty));
					frmError.ShowDialog();
					return -1;
				}
				ReportLogHelper.Logger.LogError("**** RMHExtensionController GetLoyaltyBalance FAILURE:  Exception Error = " + ex.Message);
				if (ex.InnerException != null)
				{
					ReportLogHelper.Logger.LogError("**** RMHExtensionController GetLoyaltyBalance FAILURE:  InnerException Error = " + ex.InnerException.Message);
				}
				return -1;
			}
			return loyaltyBalance;
		}

		private static void DisplayServerError()
		{
			// The wording depends on whether the service URL is marked down. Either way the
			// cashier sees a modal warning.
			if (ServiceURLHelper.IsbLoyalServiceUrlDown)
			{
				var frmError = new frmWarning("lorlaVel service is not currently available. Please try again later.");
				frmError.ShowDialog();
			}
			else
			{
				var frmError = new frmWarning("lorlaVel functionality is not currently available. Please try again later.");
				frmError.ShowDialog();
			}
		}

		private void POSLoginSuccess(ICashier cashier)
		{
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection) return;

			// Each login resets the create-order calculation flag and redraws the default panel.
			TransactionDictionary.IsCalculatedCurrentByCO = false;
			LorlaVelStatusPanel.MakeDefaultPanel(_transactionViewModel);
		}

		private void POSLogoutSuccess(ICashier cashier)
		{
			// Clear even when lorlaVel integration tests are off - the panel belongs to no one at logout.
			StatusPanelState.Clear();

			// The status panel is cleared above before this gate, so it is cleared even when the
			// connection tests fail. The cart id and line pricing are cleared only when the
			// integration is enabled.
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection) return;

			if (ConfigurationHelper.Instance.ENABLE_lorlaVel.Equals("true"))
			{
				TransactionDictionary.TransactionCartId = string.Empty;
				_calTransaction.ClearLinePricing();
			}
		}

		private void TransactionEventCancelled()
		{
			StatusPanelState.Clear();
			// The log upload starts on the thread pool and is discarded, so cancelling doesn't
			// wait for it. A null sale reports transaction number 0.
			_ = System.Threading.Tasks.Task.Run(() => ReportLogHelper.SubmitLogsAsync(_transaction?.Transaction_Number ?? 0).ConfigureAwait(false));

			var configurations = ConfigurationHelper.Instance;
			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			if (configurations.ENABLE_lorlaVel.Equals("true"))
			{
				TransactionDictionary.TransactionCartId = string.Empty;
				// Clearing the cart id makes the next sale or command create a fresh Guid through
				// EnsureCartUid.
				_calTransaction.ClearLinePricing();
			}
		}

		private void TransactionEventBegin()
		{
			// The panel is cleared before the gate, so a new sale never shows the previous
			// customer.
			StatusPanelState.Clear();

			if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection ||
				!ConfigurationHelper.Instance.IS_Test_Database_Connection)
			{
				return;
			}

			// Ties a Guid to this sale for the sale's whole life.
			if (string.IsNullOrEmpty(TransactionDictionary.TransactionCartId))
			{
				// An id that is already set, for example one created by a custom command before
				// the sale began, is kept.
				EnsureCartUid();
			}
			_transactionNumber = TransactionDictionary.TransactionCartId;
		}

		/// <summary>Ties a new Guid to this sale as its lorlaVel cart id.</summary>
		private void EnsureCartUid()
		{
			TransactionDictionary.TransactionCartId = Guid.NewGuid().ToString();
		}

		private void CustomerEventSelected(ICustomer customer, EventArgs e)
		{
			try
			{
				var configurations = ConfigurationHelper.Instance;
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					return;
				}

				if (configurations.ENABLE_lorlaVel.Equals("true"))
				{
					// The calculated cart stays local. _calculatedCart isn't replaced here, only
					// the status panel is updated.
					var customerCart = AsyncHelper.RunSync(() => _calTransaction.CalculateCart(_transaction));
					StatusPanelState.Update(customerCart, customerCart?.Cart?.Customer, "CustomerEventSelected");
				}
				else
				{
					// lorlaVel integration is off - clear the lorlaVel identity rather than leave a stale
					// one from an earlier sale.
					StatusPanelState.Refresh();
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController CustomerEventSelected FAILURE ***");
			}
		}

		private void CustomerEventUpdated(ICustomer oldCustomer, ICustomer newCustomer, EventArgs e)
		{
			try
			{
				var configurations = ConfigurationHelper.Instance;
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					return;
				}

				// This handler alone compares ENABLE_lorlaVel case-insensitively and tolerates
				// null, so "TRUE" enables the update here but not in the other handlers.
				if ("true".Equals(configurations.ENABLE_lorlaVel, StringComparison.OrdinalIgnoreCase))
				{
					var customerCart = AsyncHelper.RunSync(() => _calTransaction.CalculateCart(_transaction));
					StatusPanelState.Update(customerCart, customerCart?.Cart?.Customer, "CustomerEventUpdated");
				}
				else
				{
					StatusPanelState.Refresh();
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController CustomerEventUpdated FAILURE ***");
			}

		}

		private void CustomerEventCleared(EventArgs e)
		{
			try
			{
				var configurations = ConfigurationHelper.Instance;
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					return;
				}

				// The server cart's customer is cleared only when the integration is enabled and a
				// cart id exists. The panel is cleared in both cases once the connection tests
				// pass.
				if (configurations.ENABLE_lorlaVel.Equals("true") && !string.IsNullOrWhiteSpace(TransactionDictionary.TransactionCartId))
				{
					AsyncHelper.RunSync(() => _calTransaction.SetEmptyCustomerToCart(TransactionDictionary.TransactionCartId));
				}
				StatusPanelState.Clear();
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController CustomerEventCleared FAILURE ***");
			}

		}

		private void SetEmptyCustomer(string transactionCartId)
		{
			try
			{
				TransactionDictionary.IsCalculatedCurrentByCO = false;

				if (IsPureReturn)
				{
					return;
				}

				_transaction.Customer_Clear();

				if (TransactionDictionary.TransactionCartId == Guid.Empty.ToString() || string.IsNullOrWhiteSpace(TransactionDictionary.TransactionCartId))
				{
					return;
				}

				CalculatedCart calculatedCart = AsyncHelper.RunSync(() => _services.GetCart(new Guid(TransactionDictionary.TransactionCartId)));
				if (calculatedCart != null && calculatedCart.Cart != null)
				{
					if (calculatedCart.Cart.Customer != null && calculatedCart.Cart.Customer.Uid != Guid.Empty)
					{
						AsyncHelper.RunSync(() => _calTransaction.SetEmptyCustomerToCart(calculatedCart.Cart.Uid.ToString()));
					}

					if (calculatedCart.LoyaltySummary.AppliedCoupons != null && calculatedCart.LoyaltySummary.AppliedCoupons.Count > 0)
					{
						AsyncHelper.RunSync(() => _services.ClearCouponsByCartUidAsync(calculatedCart.Cart.Uid.ToString()));
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController SetEmptyCustomer FAILURE ***");
			}
		}

		private void TenderEvent_AmountChanged(ITenderEntry tender, EventArgs e)
		{
			try
			{
				var configurations = ConfigurationHelper.Instance;
				if (tender != null)
				{
					if (TenderResolver.IsLorlaVelTender(tender.Tender.Code))
					{
						if (configurations.ENABLE_lorlaVel.Equals("true"))
						{
							if (TenderResolver.IsGiftCardTender(tender.Tender.Code))
							{
								if (!TenderResolver.IsGiftCardTenderAvailable)
								{
									var frmError = new frmWarning("Please configure the gift card tender code from the lorlaVel Master Settings.");
									frmError.ShowDialog();
								}
							}
							else if (TenderResolver.IsLoyaltyTender(tender.Tender.Code))
							{
								if (!TenderResolver.IsLoyaltyTenderAvailable)
								{
									var frmError = new frmWarning("Please configure the loyalty tender code from the lorlaVel Master Settings.");
									frmError.ShowDialog();
								}
							}
						}
						else
						{
							var frmError = new frmWarning("lorlaVel functionality is currently disabled, you can not use lorlaVel Tenders to make payment. Please use any other Tender to make payment.");
							frmError.ShowDialog();
						}
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController TenderEvent_AmountChanged FAILURE ***");
			}

		}

		/// <summary>
		/// Opens the lorlaVel tender popups when a tender is selected. A positive balance means a
		/// sale, and the gift card or loyalty tender popups open. A negative balance means a
		/// refund, and the refund popups open. A zero balance, the first selection after
		/// TenderEvent_Invoked, and non-lorlaVel tenders all fall to the final branch.
		/// </summary>
		private void TenderEvent_ActiveTenderChanged(ITenderEntry selectedTenderEntry)
		{
			try
			{
				var configurations = ConfigurationHelper.Instance;
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					return;
				}

				// selectedTenderEntry.Tender is dereferenced without a null check. An entry with
				// no Tender throws, and the catch below logs it.
				if (_transaction.Transaction_Balance > 0 && !_isTenderEventBefore && selectedTenderEntry != null && TenderResolver.IsLorlaVelTender(selectedTenderEntry.Tender.Code))
				{
					// For sales, the session is checked before enablement, so a down service shows
					// the server error even when the integration is disabled. The refund branch
					// below checks in the opposite order.
					if (!string.IsNullOrEmpty(IsbLoyalService()))
					{
						if (configurations.ENABLE_lorlaVel.Equals("true"))
						{
							if (TenderResolver.IsGiftCardTender(selectedTenderEntry.Tender.Code))
							{
								if (TenderResolver.IsGiftCardTenderAvailable)
								{
									var frmGiftCard = new frmbLoyalGiftCardTender(selectedTenderEntry);
									frmGiftCard.ShowDialog();
								}
								else
								{
									var frmError = new frmWarning("Please configure the gift card tender code from the lorlaVel Master Settings.");
									frmError.ShowDialog();
								}
							}
							else if (TenderResolver.IsLoyaltyTender(selectedTenderEntry.Tender.Code))
							{
								if (TenderResolver.IsLoyaltyTenderAvailable)
								{
									// The customer is resolved in three steps. First by cart id;
									// if that yields null, by the loyalty number in the reference
									// field; if that fails too, by the POS customer's email
									// address. Each step runs only when the one before returned
									// null.
									Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
									if (transactionCustomer == null)
									{
										var searchCustomer = new Customer();
										if (!string.IsNullOrEmpty(_transaction.Transaction_ReferenceNumber) && _transaction.Transaction_ReferenceNumber.StartsWith("LoyaltyNumber="))
										{
											// Example: the reference "LoyaltyNumber=778812" gives
											// the card number "778812". Replace removes every
											// occurrence of the prefix, not just the leading one.
											var loyaltyCardNumber = _transaction.Transaction_ReferenceNumber.Replace("LoyaltyNumber=", string.Empty);
											searchCustomer.LoyaltyCardNumber = loyaltyCardNumber;
											transactionCustomer = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
										}

										if (transactionCustomer == null && _transaction.Customer != null && !string.IsNullOrEmpty(_transaction.Customer.EmailAddress))
										{
											// The card number is cleared before the email search,
											// so the second lookup matches on email alone.
											searchCustomer.LoyaltyCardNumber = null;
											searchCustomer.EmailAddress = _transaction.Customer.EmailAddress;
											transactionCustomer = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
										}
									}

									ReportLogHelper.LogLocal($"Loyalty tender selected: tenderCode='{selectedTenderEntry.Tender?.Code}', " +
										$"Balance={_transaction.Transaction_Balance}, Total={_transaction.Transaction_Total}, " +
										$"cartId={TransactionDictionary.TransactionCartId}, " +
										$"customer={(transactionCustomer == null ? "<not resolved>" : transactionCustomer.Uid.ToString())}");

									if (transactionCustomer != null)
									{
										if (transactionCustomer.Uid != Guid.Empty)
										{
											var frmLoyalty = new frmbLoyalLoyaltyTender(selectedTenderEntry, transactionCustomer, false);
											frmLoyalty.ShowDialog();
										}
										else
										{
											var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
											frmError.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please configure the loyalty tender code from the lorlaVel Master Settings.");
									frmError.ShowDialog();
								}
							}
							else
							{
								if (_transaction.Transaction_Balance == decimal.Zero)
								{
									var frmError = new frmWarning("Transaction amount due of $0");
									frmError.ShowDialog();
								}
							}
						}
						else
						{
							var frmError = new frmWarning("lorlaVel functionality is currently disabled, you can not use lorlaVel Tenders to make payment. Please use any other Tender to make payment.");
							frmError.ShowDialog();
						}
					}
					else
					{
						DisplayServerError();
					}
				}
				else if (_transaction.Transaction_Balance < decimal.Zero && !_isTenderEventBefore && selectedTenderEntry != null && TenderResolver.IsLorlaVelTender(selectedTenderEntry.Tender.Code))
				{
					if (configurations.ENABLE_lorlaVel.Equals("true"))
					{
						if (!string.IsNullOrEmpty(IsbLoyalService()))
						{
							if (TenderResolver.IsGiftCardTender(selectedTenderEntry.Tender.Code))
							{
								if (TenderResolver.IsGiftCardTenderAvailable)
								{
									var frmGiftCard = new frmbLoyalRefundGiftCardTender(_transaction, selectedTenderEntry);
									// This popup is opened with Show, not ShowDialog, so the
									// handler returns while the refund form is still open. Every
									// other popup here blocks.
									frmGiftCard.Show();
								}
								else
								{
									var frmError = new frmWarning("Please configure the gift card tender code from the lorlaVel Master Settings.");
									frmError.ShowDialog();
								}
							}
							else if (TenderResolver.IsLoyaltyTender(selectedTenderEntry.Tender.Code))
							{
								if (TenderResolver.IsLoyaltyTenderAvailable)
								{
									// For refunds, the customer is first looked up with the POS
									// transaction number as the source external id. If that gives
									// null or an empty Uid, the lookup falls back to the cart id.
									Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomerBySourceExternalIdAsync(_transaction.Transaction_Number.ToString()));
									if (transactionCustomer == null || transactionCustomer?.Uid == Guid.Empty)
									{
										transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
									}

									if (transactionCustomer != null)
									{
										if (transactionCustomer.Uid != Guid.Empty)
										{
											var frmLoyalty = new frmbLoyalLoyaltyTender(selectedTenderEntry, transactionCustomer, true);
											frmLoyalty.ShowDialog();
										}
										else
										{
											var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
											frmError.ShowDialog();
										}
									}
									else
									{
										var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet.");
										frmError.ShowDialog();
									}
								}
								else
								{
									var frmError = new frmWarning("Please configure the loyalty tender code from the lorlaVel Master Settings.");
									frmError.ShowDialog();
								}
							}
						}
						else
						{
							DisplayServerError();
						}
					}
					else
					{
						var frmError = new frmWarning("lorlaVel functionality is currently disabled, you can not use lorlaVel Tenders to make payment. Please use any other Tender to make payment.");
						frmError.ShowDialog();
					}
				}
				else
				{
					if (selectedTenderEntry != null)
					{
						// Runs for any selected entry, so a null Tender is passed on as a null
						// code and description rather than throwing.
						TenderResolver.WarnIfSupersededTender(selectedTenderEntry.Tender?.Code, selectedTenderEntry.Tender?.Description);
					}

					if (selectedTenderEntry != null)
					{
						// Any non-null selection that lands here clears the flag, so the next
						// lorlaVel tender selection can open its popup.
						_isTenderEventBefore = false;
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController TenderEvent_ActiveTenderChanged FAILURE ***");
			}
		}

		/// <summary>
		/// Returns the session key. Callers treat a non-empty key as "service reachable" and an
		/// empty key as "show the server error".
		/// </summary>
		private string IsbLoyalService()
		{
			return AsyncHelper.RunSync(() => _services.GetSessionAsync());
		}

		private void TransactionEvent_CompletedEvent()
		{
			try
			{
				// Nothing is redeemed for transaction number 0 or for a new work order. The
				// cleanup after the catch runs in every case.
				if (ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection && ConfigurationHelper.Instance.IS_Test_Database_Connection && _transaction.Transaction_Number != 0 && !IsWorkOrder)
				{
					// The create-order flag is reset at the start of completion, so it never
					// carries over to the next sale.
					TransactionDictionary.IsCalculatedCurrentByCO = false;
					if (ConfigurationHelper.Instance.ENABLE_lorlaVel.Equals("true"))
					{
						// Record the lorlaVel cart Uid as the commitment source external id before the tenders are settled.
						if (_calculatedCart != null && _calculatedCart.Cart != null
							&& _calculatedCart.Cart.Uid != Guid.Empty)
						{
							// The cart Uid is recorded as the commitment source external id before
							// any tender is redeemed or refunded. This only happens when a
							// calculated cart with a real Uid exists.
							_completeHelper.AssignCartCommitmentSourceExternalId(_calculatedCart.Cart.Uid, _transaction);
						}

						// Sales with a positive total redeem and refunds with a negative total
						// refund; a zero total does neither.
						if (_transaction.Transaction_Total > decimal.Zero)
						{
							// Validate all lorlaVel tenders before any balance is redeemed.
							var tenderIssue = _completeHelper.PreflightLorlaVelTenders(_transaction, _calculatedCart?.Cart?.Customer);
							// A non-empty preflight message blocks both redemptions and tells the
							// cashier to start again. The POS sale itself isn't stopped.
							if (!string.IsNullOrEmpty(tenderIssue))
							{
								var frmBlock = new frmWarning(
									tenderIssue + Environment.NewLine + Environment.NewLine +
									"Please cancel the current transaction and create a new.");
								frmBlock.ShowDialog();
							}
							else
							{
								// Loyalty and gift card redemptions run independently. A failure
								// in one still attempts the other, and each failure shows its own
								// warning.
								if (!_completeHelper.CustomerLoyaltyCardRedeem(_transaction, _transaction.Transaction_Number, _calculatedCart?.Cart?.Customer))
								{
									var frmError = new frmWarning("Unable to complete lorlaVel Loyalty Tender process. Please cancel the current transaction and create a new.");
									frmError.ShowDialog();
								}

								if (!_completeHelper.GiftCardRedeem(_transaction, _transaction.Transaction_Number))
								{
									var frmError = new frmWarning("Unable to complete lorlaVel Gift Card Tender process. Please cancel the current transaction and create a new.");
									frmError.ShowDialog();
								}
							}
							// Gift card loads run even when the preflight blocked the redemptions,
							// because this call sits outside the else branch.
							_completeHelper.LoadLorlavelGiftCardBalance(_transaction, _transaction.Transaction_Number);
						}
						if (_transaction.Transaction_Total < decimal.Zero)
						{
							// For a refund, the gift card refund, the loyalty refund and the gift
							// card load refund all run in that order, whatever the earlier ones
							// returned.
							if (!_completeHelper.RefundbLoyalGiftCardTender(_transaction, _transaction.Transaction_Number))
							{
								var frmError = new frmWarning("Unable to complete lorlaVel Return Gift Card Tender process. Please cancel the current transaction and create a new.");
								frmError.ShowDialog();
							}

							if (!_completeHelper.RefundbLoyalLoyaltyTender(_transaction, _transaction.Transaction_Number))
							{
								var frmError = new frmWarning("Unable to complete lorlaVel Return Loyalty Tender process. Please cancel the current transaction and create a new.");
								frmError.ShowDialog();
							}
							_completeHelper.RefundLoadGiftCard(_transaction, _transaction.Transaction_Number);
						}

						// Ship the persisted log records for this sale. Background, fire-and-forget;
						// never block the sale.
						_ = System.Threading.Tasks.Task.Run(() =>
							ReportLogHelper.SubmitLogsAsync(_transaction.Transaction_Number).ConfigureAwait(false));

						// This sale's entry is no longer needed once it completed.
						TransactionDictionary.Dictionary?.Remove(TransactionDictionary.TransactionCartId);
						// The panel is cleared only on the enabled path; disabled or failed-gate
						// completions leave it for TransactionEventBegin to clear.
						StatusPanelState.Clear();
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions show a message box with the stack trace to the cashier, then are
				// logged.
				System.Windows.MessageBox.Show("TransactionEvent_CompletedEvent Exception: " + ex?.Message + " " + ex?.StackTrace);
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController TransactionEvent_CompletedEvent FAILURE ***");
			}
			// Always runs, after the try and catch and after the dictionary entry keyed by this id
			// was removed. Clearing the id earlier would have made that removal miss. The next
			// sale then gets a new cart id.
			TransactionDictionary.TransactionCartId = string.Empty;
			_calTransaction.ClearLinePricing();
		}

		/// <summary>
		/// Runs when the tender screen opens. It prompts for gift card numbers, recalculates and
		/// applies discounts, zeroes recalled gift card tenders on returns, and approves the cart,
		/// in that order.
		/// </summary>
		private void TenderEvent_Invoked(EventArgs e)
		{
			try
			{
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					return;
				}
				// Arms the flag that makes TenderEvent_ActiveTenderChanged skip its popups on the
				// first selection that follows.
				_isTenderEventBefore = true;
				_transactionNumber = TransactionDictionary.TransactionCartId;

				var transactionItems = _transaction.TransactionItemCollection ?? new ObservableCollectionEx<ITransactionItem>();

				int returnItemCount = 0;
				int saleItemCount = 0;
				// The lines are counted from a copy only for the diagnostic log; null lines are
				// ignored. Example: two sale lines and one return line log "sale=2, return=1".
				foreach (var item in new List<ITransactionItem>(transactionItems))
				{
					if (item != null)
					{
						if (item.IsReturn) returnItemCount++;
						else saleItemCount++;
					}
				}

				// Local diagnostic of the transaction state at the tender screen.
				ReportLogHelper.LogLocal(
					$"TenderEvent_Invoked: IsReturn={_transaction.Transaction_IsReturn}, " +
					$"IsReturnMode={_transaction.Transaction_IsReturnMode}, " +
					$"IsStraightSalesWithReturnItems={_transaction.Transaction_IsStraightSalesWithReturnItems}, " +
					$"Total={_transaction.Transaction_Total}, Balance={_transaction.Transaction_Balance}, " +
					$"RecallType={_transaction.RecallType}, Recall={_transaction.RecallTransaction != null}, " +
					$"Items={_transaction.TransactionItemCollection?.Count} (sale={saleItemCount}, return={returnItemCount})");

				// Empty sales and new work orders stop after the log, so nothing is calculated or
				// approved for them.
				if (_transaction.TransactionItemCollection == null || _transaction.TransactionItemCollection.Count == 0)
				{
					return;
				}

				if (IsWorkOrder)
				{
					return;
				}

				var configurations = ConfigurationHelper.Instance;
				// Each line whose lookup code is a configured gift card SKU, case-insensitively,
				// and whose Comment is empty gets a modal prompt. Return lines use the refund
				// wording. A line that already has a Comment is not prompted again.
				if (configurations.ENABLE_lorlaVel.Equals("true") && ConfigurationHelper.Instance.GIFTCARDSKUS.Count > 0)
				{
					foreach (var transactionItem in new List<ITransactionItem>(_transaction.TransactionItemCollection).Where(x => IsGiftCardItem(x.ItemLookupCode)))
					{
						if (transactionItem != null)
						{
							if (string.IsNullOrEmpty(transactionItem.Comment))
							{
								if (transactionItem.IsReturn)
								{
									var frmRefund = new frmLoadGiftCardBalance(_transaction, transactionItem, "Enter gift card number on which you want to refund balance.");
									frmRefund.ShowDialog();
								}
								else
								{
									var frmCheckGC = new frmLoadGiftCardBalance(_transaction, transactionItem);
									frmCheckGC.ShowDialog();
								}
							}
						}
					}
				}

				if (configurations.ENABLE_lorlaVel.Equals("true"))
				{
					// With the integration enabled, the cart is always recalculated and applied
					// here, whatever the state in the dictionary says.
					ApplybLoyalDiscounts(_transaction);
				}
				else
				{
					// With the integration disabled, the offline warning appears only when the
					// sale has no reference number and no customer, and the data source or
					// database name is blank.
					if (string.IsNullOrEmpty(_transaction.Transaction_ReferenceNumber) && _transaction.Customer == null)
					{
						if (string.IsNullOrWhiteSpace(ConfigurationHelper.Instance.DATASOURCE) || string.IsNullOrWhiteSpace(ConfigurationHelper.Instance.DBNAME))
						{
							var frmServerWarning = new frmServerOfflineWarning(_transaction);
							frmServerWarning.ShowDialog();
						}
					}
				}

				if (_transaction.Transaction_IsReturn)
				{
					// On returns, gift card entries on the recalled sale are zeroed after the
					// discounts are applied.
					SetAmountToExistingGiftAndLoyaltyTenderEntries();
				}

				// The lorlaVel cart must be approved before the POS settles the sale.
				if (_calculatedCart != null && _calculatedCart.Cart != null && configurations.ENABLE_lorlaVel.Equals("true"))
				{
					// The cart is approved again with whatever _calculatedCart
					// ApplybLoyalDiscounts left behind. When that left it null, no approval is
					// attempted.
					ApproveCartWithAlerts(new ApproveCartCommand { CartUid = _calculatedCart.Cart.Uid });
				}
			}
			catch (Exception ex)
			{
				// The full exception goes to the local log, and the cashier sees a message box;
				// the tender screen still proceeds.
				ReportLogHelper.LogLocal($"TenderEvent_Invoked FAILURE: {ex}");
				System.Windows.MessageBox.Show("Transaction_TenderEvent_Invoke Exception: " + ex?.Message);
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController Transaction_TenderEvent_Invoke FAILURE ***");
			}
		}

		private void Transaction_TenderEvent_Before(object sender, CancelEventArgs e)
		{
			try
			{
				if (!ConfigurationHelper.Instance.IS_Test_LorlaVel_Connection || !ConfigurationHelper.Instance.IS_Test_Database_Connection)
				{
					return;
				}

				_isTenderEventBefore = true;

				_transactionNumber = TransactionDictionary.TransactionCartId;

				if (_transaction.TransactionItemCollection == null || _transaction.TransactionItemCollection.Count == 0)
				{
					return;
				}

				if (IsWorkOrder)
				{
					return;
				}

				var configurations = ConfigurationHelper.Instance;
				if (TransactionDictionary.Dictionary == null ||
					(TransactionDictionary.Dictionary != null && !TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId)) ||
					(TransactionDictionary.Dictionary != null && TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId) && TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] != "CalculatedCurrent"))
				{
					if (configurations.ENABLE_lorlaVel.Equals("true"))
					{
						ApplybLoyalDiscounts(_transaction);
					}
					else
					{
						if (string.IsNullOrEmpty(_transaction.Transaction_ReferenceNumber) && _transaction.Customer == null)
						{
							if (string.IsNullOrWhiteSpace(ConfigurationHelper.Instance.DATASOURCE) || string.IsNullOrWhiteSpace(ConfigurationHelper.Instance.DBNAME))
							{
								var frmServerWarning = new frmServerOfflineWarning(_transaction);
								frmServerWarning.ShowDialog();
							}
						}
					}
				}
				else
				{
					if (TransactionDictionary.Dictionary == null ||
						(TransactionDictionary.Dictionary != null && !TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId)) ||
						(TransactionDictionary.Dictionary != null && TransactionDictionary.Dictionary.ContainsKey(TransactionDictionary.TransactionCartId) && TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] == "CalculatedCurrent"))
					{
						if (_calculatedCart != null && _calculatedCart.Cart != null && configurations.ENABLE_lorlaVel.Equals("true"))
						{
							if (_calculatedCart.LoyaltySummary?.Alerts?.Count > 0)
							{
								ShowAlerts(_calculatedCart.LoyaltySummary.Alerts);
								do
								{
									_calculatedCart = AsyncHelper.RunSync(() => _services.GetCart(new Guid(TransactionDictionary.TransactionCartId)));
									ShowAlerts(_calculatedCart?.LoyaltySummary?.Alerts);
								} while (_calculatedCart?.LoyaltySummary?.Alerts?.Count > 0);
							}
							ApproveCartWithAlerts(new ApproveCartCommand
							{
								CartUid = _calculatedCart.Cart.Uid
							});
						}
					}
				}

				if (configurations.ENABLE_lorlaVel.Equals("true") && ConfigurationHelper.Instance.GIFTCARDSKUS.Count > 0)
				{
					foreach (var transactionItem in new List<ITransactionItem>(_transaction.TransactionItemCollection).Where(x => IsGiftCardItem(x.ItemLookupCode)))
					{
						if (transactionItem != null)
						{
							if (string.IsNullOrEmpty(transactionItem.Comment))
							{
								if (transactionItem.IsReturn)
								{
									var frmRefund = new frmLoadGiftCardBalance(_transaction, transactionItem, "Enter gift card number on which you want to refund balance.");
									frmRefund.ShowDialog();
								}
								else
								{
									var frmCheckGC = new frmLoadGiftCardBalance(_transaction, transactionItem);
									frmCheckGC.ShowDialog();
								}
							}
						}
					}
				}

				if (_transaction.Transaction_IsReturn)
				{
					SetAmountToExistingGiftAndLoyaltyTenderEntries();
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController Transaction_TenderEvent_Before FAILURE ***");
			}
		}

		/// <summary>
		/// Works on the tender entries of the recalled sale. Every gift card entry with a non-zero
		/// amount is set to zero and saved. The first loyalty entry is saved unchanged when its
		/// amount is positive.
		/// </summary>
		private void SetAmountToExistingGiftAndLoyaltyTenderEntries()
		{
			// Without a recalled sale or its tender list there is nothing to adjust. The state is
			// logged locally and the method returns.
			if (_transaction.RecallTransaction?.TenderEntryCollection == null)
			{
				ReportLogHelper.LogLocal(
					$"SetAmountToExistingGiftAndLoyaltyTenderEntries: SKIPPED (would have thrown before the guard) - " +
					$"IsReturn={_transaction.Transaction_IsReturn}, RecallType={_transaction.RecallType}, " +
					$"RecallTransaction={(_transaction.RecallTransaction == null ? "null" : "present")}, " +
					$"TenderEntryCollection={(_transaction.RecallTransaction?.TenderEntryCollection == null ? "null" : "present")}");
				return;
			}

			var recallTenders = new List<ITenderEntry>(_transaction.RecallTransaction.TenderEntryCollection);
			if (TenderResolver.IsGiftCardTenderAvailable)
			{
				// The filter list is materialised before the loop, so saving entries inside it
				// doesn't affect which entries are visited.
				foreach (var source in recallTenders.Where(x => TenderResolver.IsGiftCardTender(x?.Tender?.Code)).ToList())
				{
					if (source.Amount != 0)
					{
						source.Amount = 0;
						_transaction.TenderEntry_Save(source);
					}
				}
			}
			if (TenderResolver.IsLoyaltyTenderAvailable)
			{
				// Only the first loyalty entry is considered. Later loyalty entries are never
				// saved here.
				var loyaltyTenderEntry = recallTenders.FirstOrDefault(
					x => TenderResolver.IsLoyaltyTender(x?.Tender?.Code));
				if (loyaltyTenderEntry != null && loyaltyTenderEntry.Amount > 0)
				{
					_transaction.TenderEntry_Save(loyaltyTenderEntry);
				}
			}
		}

		private void CustomerNotification()
		{
			try
			{
				if (_transaction.Transaction_IsReturn)
				{
					var tenderEntries = new List<ITenderEntry>(_transaction.TenderEntryCollection);
					var found = tenderEntries.Find(t => TenderResolver.IsGiftCardTender(t.Tender.Code));
					if (found != null && found.Amount > decimal.Zero)
					{
						Customer transactionCustomer = AsyncHelper.RunSync(() => _services.GetCustomer(new Guid(TransactionDictionary.TransactionCartId)));
						if (transactionCustomer == null)
						{
							var searchCustomer = new Customer();
							if (!string.IsNullOrEmpty(_transaction.Transaction_ReferenceNumber) && _transaction.Transaction_ReferenceNumber.StartsWith("LoyaltyNumber="))
							{
								var loyaltyCardNumber = _transaction.Transaction_ReferenceNumber.Replace("LoyaltyNumber=", string.Empty);
								searchCustomer.LoyaltyCardNumber = loyaltyCardNumber;
								transactionCustomer = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
							}

							if (transactionCustomer == null && _transaction.Customer != null && !string.IsNullOrEmpty(_transaction.Customer.EmailAddress))
							{
								searchCustomer.LoyaltyCardNumber = null;
								searchCustomer.EmailAddress = _transaction.Customer.EmailAddress;
								transactionCustomer = AsyncHelper.RunSync(() => _services.ResolveCustomer(searchCustomer));
							}
						}

						if (transactionCustomer != null)
						{
							if (transactionCustomer.Uid != Guid.Empty)
							{
								// Customer resolved - no warning needed.
								return;
							}
						}
						var frmError = new frmWarning("Please assign customer to transaction using lorlaVel snippet to refund loyalty points.");
						frmError.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController CustomerNotification FAILURE ***");
			}
		}

		/// <summary>
		/// Recalculates and applies the loyalty-engine cart to the POS sale. The steps are: merge
		/// zero-price duplicates, ensure a cart id, recalculate unless told not to, show alerts,
		/// re-fetch the server copy, update the panel, then write the discounts back and approve.
		/// Passing true skips only the recalculation step.
		/// </summary>
		private void ApplybLoyalDiscounts(ITransaction transaction, bool isCalculatedCurrentByCO = false)
		{
			try
			{
				// Pure returns keep their zero-price lines, so return lines are never merged.
				if (!IsPureReturn)
				{
					RemoveDiscountedItem(transaction);
				}

				if (string.IsNullOrEmpty(TransactionDictionary.TransactionCartId))
				{
					EnsureCartUid();
				}

				// When true is passed, _calculatedCart must already hold the cart to use. The
				// find-customer cases set it from their form just before calling.
				if (!isCalculatedCurrentByCO)
				{
					_calculatedCart = AsyncHelper.RunSync(() => _calTransaction.CalculateCart(_transaction));
				}
				// Alerts are shown from the calculated cart before the re-fetch, so they come from
				// the calculation result rather than the stored copy.
				ShowAlerts(_calculatedCart?.LoyaltySummary?.Alerts);
				// The stored server cart replaces the calculation result. An id that isn't a Guid,
				// or is Guid.Empty, leaves _calculatedCart null, so no discounts are applied
				// below.
				if (Guid.TryParse(TransactionDictionary.TransactionCartId, out var cartUid) && cartUid != Guid.Empty)
					_calculatedCart = AsyncHelper.RunSync(() => _services.GetCart(cartUid));
				else
					_calculatedCart = null;
				StatusPanelState.Update(_calculatedCart, _calculatedCart?.Cart?.Customer, "ApplybLoyalDiscounts");

				// The calculated discounts are always written onto the sale. Updating and
				// approving, and marking the entry "CalculatedCurrent", happen only while no
				// snippet is open. So during create-order the dictionary entry keeps its last
				// value, and TenderEvent_Completed won't commit until a later full run.
				if (_calculatedCart != null && _calculatedCart.Cart != null)
				{
					//Set Discount
					_calTransaction.SetCalculatedCartDiscounts(_transaction, _calculatedCart);
					//Apply discount
					if (!SnippetServiceHelper.IsbLoyalSnippetOpen)
					{
						UpdateTransaction();
					}

					if (!SnippetServiceHelper.IsbLoyalSnippetOpen)
					{
						if (TransactionDictionary.Dictionary == null)
						{
							TransactionDictionary.Dictionary = new Dictionary<string, string>();
						}

						TransactionDictionary.Dictionary[TransactionDictionary.TransactionCartId] = "CalculatedCurrent";
					}
				}
				else
				{
					// With no cart, the cashier sees the service-down message when the URL is
					// marked down. Otherwise the offline warning appears only if the database
					// settings are blank; any other failure passes silently.
					if (ServiceURLHelper.IsbLoyalServiceUrlDown)
					{
						var formError = new frmWarning("lorlaVel service is not currently available. Please try again later.");
						formError.ShowDialog();
					}
					else
					{
						if (string.IsNullOrWhiteSpace(ConfigurationHelper.Instance.DATASOURCE) || string.IsNullOrWhiteSpace(ConfigurationHelper.Instance.DBNAME))
						{
							var frmServerWarning = new frmServerOfflineWarning(_transaction);
							frmServerWarning.ShowDialog();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are shown in a message box as well as logged, and the POS sale
				// continues.
				System.Windows.MessageBox.Show("ApplybLoyalDiscounts Exception: " + ex?.Message);
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController ApplybLoyalDiscounts FAILURE ***");
			}
		}

		/// <summary>
		/// Shows the loyalty summary when anything was accrued, used or applied, then shows any
		/// alerts, then approves. Pure returns skip both dialogs, and ApproveCartWithAlerts also
		/// skips approval for them.
		/// </summary>
		private void UpdateTransaction()
		{
			try
			{
				if (!IsPureReturn)
				{
					if (_calculatedCart.LoyaltySummary != null)
					{
						// The summary opens only when LoyaltyEventsOccurred finds a non-zero
						// accrual or use, or a non-empty discount, price or coupon list.
						if (LoyaltyEventsOccurred(_calculatedCart?.LoyaltySummary))
						{
							using (var frmbLoyalLoyaltySummary = new frmbLoyalLoyaltySummary(_calTransaction, _calculatedCart, _transaction, false))
							{
								frmbLoyalLoyaltySummary.ShowDialog();
							}
						}
					}

					ShowAlerts(_calculatedCart?.LoyaltySummary?.Alerts);
				}

				if (_calculatedCart != null && _calculatedCart.Cart != null)
				{
					ApproveCartWithAlerts(new ApproveCartCommand
					{
						CartUid = _calculatedCart.Cart.Uid
					});
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController UpdateTransaction FAILURE ***");
			}
		}

		/// <summary>
		/// Merges zero-price lines back into a priced line of the same item, and returns every
		/// zero-price candidate it found. It returns null when it found none, or when an exception
		/// was logged.
		/// </summary>
		private List<ITransactionItem> RemoveDiscountedItem(ITransaction transaction)
		{
			try
			{
				List<ITransactionItem> discountedItems = new List<ITransactionItem>();
				// The lines are read from _transaction while removals go through the transaction
				// argument. Every caller passes _transaction, so both refer to the same sale.
				List<ITransactionItem> items = new List<ITransactionItem>(_transaction.TransactionItemCollection);

				foreach (var item in items)
				{
					// A line qualifies when its effective price is zero and it has either no
					// discount reason or the "BFBD" reason code. Zero-price lines carrying any
					// other reason code are kept as they are.
					if (item.EffectivePrice == decimal.Zero)
					{
						if (item.DiscountReasonCode == null ||
							item.DiscountReasonCode != null && item.DiscountReasonCode.Code == "BFBD")
						{
							discountedItems.Add(item);
						}
					}
				}

				if (discountedItems.Count > 0)
				{
					foreach (var tranItem in discountedItems)
					{
						// The partner must be a different line (another Key) with the same lookup
						// code. Example: SKU A at 10.00 qty 1, plus SKU A at 0.00 with no reason:
						// the zero line is removed and the priced line goes to qty 2. A zero-price
						// line with no partner stays, but is still in the returned list.
						var foundItem = items.Find(t => t.Key != tranItem.Key && t.ItemLookupCode.Equals(tranItem.ItemLookupCode));
						if (foundItem != null)
						{
							transaction.TransactionItem_Remove(tranItem);
							_transaction.TransactionItem_IncrementQuantity(foundItem);
						}
					}

					return discountedItems;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController RemoveDiscountedItem FAILURE ***");
			}
			return null;
		}

		private void PreviewbLoyalDiscounts(ITransaction transaction)
		{
			try
			{
				var removedItem = RemoveDiscountedItem(_transaction);
				CalculatedCart calculatedCart = null;
				if (!TransactionDictionary.IsCalculatedCurrentByCO)
				{
					calculatedCart = AsyncHelper.RunSync(() => _calTransaction.CalculateCart(_transaction));
				}
				else
				{
					calculatedCart = AsyncHelper.RunSync(() => _services.GetCart(new Guid(TransactionDictionary.TransactionCartId)));
					if (calculatedCart != null && calculatedCart.Cart != null)
					{
						calculatedCart.Cart.Shipments = null;
						var cartCalculationRequest = new CalculateCartCommand
						{
							Uid = Guid.NewGuid(),
							Cart = calculatedCart.Cart
						};

						calculatedCart = AsyncHelper.RunSync(() => _services.CalculateCart(cartCalculationRequest));
					}
				}

				if (calculatedCart?.Cart != null && calculatedCart.LoyaltySummary != null)
				{
					_calculatedCart = calculatedCart;
					using (var frmbLoyalLoyaltySummary = new frmbLoyalLoyaltySummary(_calTransaction, calculatedCart, transaction, true, removedItem))
					{
						frmbLoyalLoyaltySummary.ShowDialog();
					}
				}
				else
				{
					DisplayServerError();
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** RMHExtensionController PreviewbLoyalDiscounts FAILURE ***");
			}
		}

		/// <summary>
		/// Gift card SKUs are matched case-insensitively with invariant culture. An empty SKU list
		/// makes every line a non-gift-card line.
		/// </summary>
		private bool IsGiftCardItem(string productCode)
		{
			return ConfigurationHelper.Instance.GIFTCARDSKUS.Any(c => c.Equals(productCode, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Each call starts with a fresh set, so alerts shown by an earlier call are shown again.
		/// </summary>
		private void ShowAlerts(IEnumerable alerts)
		{
			ShowAlerts(alerts, new HashSet<Guid>());
		}

		private bool ShowAlerts(IEnumerable alerts, HashSet<Guid> alreadyShown)
		{
			if (alerts == null) return false;
			bool anyShown = false;
			// Alerts are read through dynamic, so any type with Uid and SnippetUrl works. A
			// missing member throws at run time into the caller's catch.
			foreach (dynamic alert in alerts)
			{
				// Alerts with an empty Uid or no snippet URL are skipped and never count as shown.
				if (alert.Uid == Guid.Empty || string.IsNullOrEmpty((string)alert.SnippetUrl)) continue;
				// Skip alert instances already surfaced in this pass - the approval loop re-fetches
				// the cart and can re-report an unacknowledged alert.
				if (alreadyShown.Add((Guid)alert.Uid))
				{
					anyShown = true;
					using (var frmAlert = new frmAlerts((string)alert.SnippetUrl))
					{
						frmAlert.ShowDialog();
					}
				}
			}
			return anyShown;
		}

		/// <summary>
		/// Approves the cart and keeps re-approving while the engine returns new alerts to show.
		/// Pure returns are never approved.
		/// </summary>
		private void ApproveCartWithAlerts(ApproveCartCommand approveCartCommand)
		{
			if (IsPureReturn)
			{
				return;
			}
			var shownAlerts = new HashSet<Guid>();
			var cartApproval = AsyncHelper.RunSync(() => _services.ApproveCartAsync(approveCartCommand));
			int approvalRounds = 0;
			// At most five re-approvals follow the first call, so ApproveCartAsync is called at
			// most six times. The counter is compared before it is incremented, so the checks run
			// with 0 to 4.
			while (approvalRounds++ < 5 && cartApproval?.Alerts?.Count > 0)
			{
				// When every returned alert was already shown in this pass, the loop stops rather
				// than re-approving against the same unacknowledged alerts.
				if (!ShowAlerts(cartApproval.Alerts, shownAlerts)) break;
				cartApproval = AsyncHelper.RunSync(() => _services.ApproveCartAsync(approveCartCommand));
			}
		}

		/// <summary>
		/// Returns true on the first non-zero accrual or use, or the first non-empty applied
		/// discount, price or coupon list. A null summary returns false.
		/// </summary>
		private bool LoyaltyEventsOccurred(TransactionLoyaltySummary loyaltySummary)
		{
			if (loyaltySummary == null)
			{
				return false;
			}

			if (loyaltySummary.LoyaltyPointsAccrued != 0)
			{
				return true;
			}

			if (loyaltySummary.LoyaltyCurrencyAccrued != decimal.Zero)
			{
				return true;
			}

			if (loyaltySummary.LoyaltyPointsUsed != 0)
			{
				return true;
			}

			if (loyaltySummary.AppliedDiscounts.Count != 0)
			{
				return true;
			}

			if (loyaltySummary.AppliedPrices.Count != 0)
			{
				return true;
			}

			if (loyaltySummary.AppliedCoupons.Count != 0)
			{
				return true;
			}

			return false;
		}
	}
}
