// Stand-in for the PaymentEngine's SOAP 1.1 endpoint (see Cloud.cs): the operations the plug-in's
// PaymentEngineConnector calls, on the gift card and loyalty balances of the store. A loyalty
// request names no card, only the customer; a gift card request names the card.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace LorlaVelCloud
{
    public static class PaymentEngineSoap
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://service.lorlavel.com/3.5";
        private static readonly XNamespace Schema = "http://schema.lorlavel.com/3.5";

        private class Response
        {
            public string Status = "Approved";
            public decimal Balance;
            public string Message;
            public string TransactionCode;
        }

        public static string Answer(Store store, string soapAction, string body, out int status)
        {
            status = 200;
            string operation = (soapAction ?? "").Trim('"').Split('/').Last();
            try
            {
                var call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
                if (!store.IsAccessKey((string)call.Element(Service + "deviceAccessKey")))
                    throw new InvalidOperationException("The device access key is not valid.");
                var request = call.Element(Service + "request");
                Func<string, string> field = name => (string)request.Element(Schema + name);
                // The sign of Amount is dropped, so the operation alone decides whether a balance
                // goes up or down.
                decimal amount = Math.Abs(decimal.Parse(field("Amount") ?? "0", CultureInfo.InvariantCulture));
                Response response;
                string commandUid = field("CommandUid");
                if (!string.IsNullOrEmpty(commandUid) && store.Answered.ContainsKey(commandUid))
                    return store.Answered[commandUid];
                switch (operation)
                {
                    case "GetCardBalance":
                        response = Balance(store, field);
                        break;
                    case "CardRedeem":
                        response = Move(store, field, -amount);
                        break;
                    case "CardCredit":
                        response = Move(store, field, amount);
                        break;
                    case "GiftCardActivate":
                        response = Activate(store, field("CardNumber"), amount);
                        break;
                    default:
                        // Only these four operations are answered; any other SOAP action comes
                        // back as a fault.
                        throw new InvalidOperationException(operation + " is not offered by this PaymentEngine.");
                }
                string xml = Envelope(new XElement(Service + (operation + "Response"), new XElement(Service + (operation + "Result"),
                    new XAttribute(XNamespace.Xmlns + "a", Schema),
                    new XElement(Schema + "AvailableBalance", response.Balance.ToString(CultureInfo.InvariantCulture)),
                    new XElement(Schema + "CurrentBalance", response.Balance.ToString(CultureInfo.InvariantCulture)),
                    new XElement(Schema + "Message", response.Message),
                    new XElement(Schema + "Status", response.Status),
                    new XElement(Schema + "TransactionCode", response.TransactionCode))));
                if (!string.IsNullOrEmpty(commandUid))
                    store.Answered[commandUid] = xml;
                return xml;
            }
            catch (Exception ex)
            {
                status = 500;
                return Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", ex.Message)));
            }
        }

        private static string Envelope(XElement content)
        {
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", content))).ToString(SaveOptions.DisableFormatting);
        }

        // The tender code must be one of the store's, of the kind the request is for.
        private static void CheckTender(Store store, string tenderCode, bool giftCard)
        {
            string type = giftCard ? "GiftCard" : "LoyaltyCoupon";
            if (!store.Tenders.Any(t => string.Equals(t.Code, tenderCode, StringComparison.OrdinalIgnoreCase) && string.Equals(t.Type, type, StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException("Tender Code '" + tenderCode + "' is not a " + type + " tender of this store. Type='" + (giftCard ? 1 : 0) + "'");
        }

        private static SeedCustomer Customer(Store store, Func<string, string> field)
        {
            Guid uid;
            return Guid.TryParse(field("CustomerUid"), out uid) ? store.Customer(uid) : null;
        }

        private static Response Balance(Store store, Func<string, string> field)
        {
            string card = field("CardNumber");
            bool giftCard = !string.IsNullOrEmpty(card);
            CheckTender(store, field("TenderCode"), giftCard);
            if (!giftCard)
            {
                var customer = Customer(store, field);
                return customer == null
                    ? new Response { Status = "Declined", Message = "Invalid: Gift number () was not found." }
                    : new Response { Balance = customer.LoyaltyBalance, Message = "Current balance is $" + customer.LoyaltyBalance.ToString("0.00", CultureInfo.InvariantCulture) };
            }
            decimal balance;
            if (store.GiftCards.TryGetValue(card, out balance))
                return new Response { Balance = balance, Message = "Current balance is $" + balance.ToString("0.00", CultureInfo.InvariantCulture) };
            // With auto-provisioning on, a balance query for an unknown card is approved with a
            // zero balance and no transaction code. The card is not added to the store.
            return store.GiftCardAutoProvision
                ? new Response { Message = "Gift card is not provisioned - number is auto provisioned enabled" }
                : new Response { Status = "Declined", Message = "Invalid: Gift number (" + card + ") was not found." };
        }

        // A redeem (negative change) is declined past the available balance; a credit raises it.
        private static Response Move(Store store, Func<string, string> field, decimal change)
        {
            string card = field("CardNumber");
            bool giftCard = !string.IsNullOrEmpty(card);
            CheckTender(store, field("TenderCode"), giftCard);
            decimal balance;
            SeedCustomer customer = null;
            if (giftCard)
            {
                if (!store.GiftCards.TryGetValue(card, out balance) && !(change > 0 && store.GiftCardAutoProvision))
                    return new Response { Status = "Declined", Message = "Invalid: Gift number (" + card + ") was not found." };
            }
            else
            {
                customer = Customer(store, field);
                if (customer == null)
                    return new Response { Status = "Declined", Message = "Invalid: Gift number () was not found." };
                balance = customer.LoyaltyBalance;
            }
            if (balance + change < 0)
                return new Response { Status = "Declined", Balance = balance, Message = "Declined: only $" + balance.ToString("0.00", CultureInfo.InvariantCulture) + " is available." };
            balance += change;
            if (giftCard)
                store.GiftCards[card] = balance;
            else
                customer.LoyaltyBalance = balance;
            return new Response { Balance = balance, Message = "Approved: balance is $" + balance.ToString("0.00", CultureInfo.InvariantCulture), TransactionCode = store.NextTransactionCode() };
        }

        private static Response Activate(Store store, string card, decimal amount)
        {
            decimal balance;
            // Activation checks no tender code and adds the amount to any balance the card already
            // holds.
            store.GiftCards.TryGetValue(card ?? "", out balance);
            store.GiftCards[card] = balance + amount;
            return new Response { Balance = balance + amount, Message = "Approved: gift card " + card + " holds $" + (balance + amount).ToString("0.00", CultureInfo.InvariantCulture), TransactionCode = store.NextTransactionCode() };
        }
    }
}
