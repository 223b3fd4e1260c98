// Stand-in for the vendor's cloud services, which cannot be had here: one HTTP server on
// 127.0.0.1 that answers every path that 003's clients and the plug-in's PaymentEngine client call
// (README, "Service paths"): the domain service, the key dispenser, logging, the loyalty engine,
// the grid, the PaymentEngine's SOAP endpoint and the POS snippet pages. Its state lives in
// memory, seeded from a JSON file (sample-seed.json); every answer is worked out from that state
// and the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using lorlaVel.Access;
using lorlaVel.Connectors;
using lorlaVel.Connectors.Grid;
using lorlaVel.Connectors.Grid.Common.DM;
using lorlaVel.Connectors.LoyaltyEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorlaVelCloud
{
    public static class Program
    {
        /// <summary>Arguments: [port, default 8080] [seed file, default sample-seed.json]</summary>
        public static void Main(string[] args)
        {
            var seed = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-seed.json");
            var cloud = new CloudServer(Store.Load(File.ReadAllText(seed)));
            cloud.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Console.WriteLine("lorlaVel cloud stand-in on " + cloud.Store.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public sealed class CloudServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public CloudServer(Store store)
        {
            Store = store;
        }

        public Store Store { get; }

        public void Start(int port)
        {
            Store.BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Store.BaseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath.Trim('/'));
            string contentType = "application/json";
            string reply;
            int status = 200;
            try
            {
                lock (Store)
                {
                    if (path.Equals("ws35/PaymentEngine.svc", StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = "text/xml; charset=utf-8";
                        reply = PaymentEngineSoap.Answer(Store, request.Headers["SOAPAction"], body, out status);
                    }
                    else if (path.StartsWith("POS/", StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = "text/html; charset=utf-8";
                        reply = SnippetPages.Answer(Store, path.Substring(4), request.QueryString, request.HttpMethod == "POST" ? ParseForm(body) : new Dictionary<string, string>());
                    }
                    else
                    {
                        reply = Success(Rest(request.HttpMethod, path, body));
                    }
                }
            }
            catch (ServiceError error)
            {
                reply = JsonConvert.SerializeObject(new { status = "error", code = error.Code, message = error.Message });
            }
            catch (Exception ex)
            {
                // Any other failure, such as a body that does not deserialize, is reported with
                // code BadRequest. REST errors still go out with HTTP status 200, so only the
                // envelope's status tells them apart.
                reply = JsonConvert.SerializeObject(new { status = "error", code = "BadRequest", message = ex.Message });
            }
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Success(object data)
        {
            return JsonConvert.SerializeObject(new JObject { ["status"] = "success", ["data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data) });
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            return body.Split('&').Where(p => p.Length > 0).Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Decode(p[0]), p => p.Length > 1 ? Decode(p[1]) : "");
        }

        private static string Decode(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));

        private object Rest(string method, string path, string body)
        {
            Match match;
            if ((match = Regex.Match(path, "^api/v4/ServiceUrls/(.+)$")).Success)
            {
                if (!string.Equals(match.Groups[1].Value, Store.LoginDomain, StringComparison.OrdinalIgnoreCase))
                    throw new ServiceError("LoginDomainNotFound", "Login domain '" + match.Groups[1].Value + "' is not known.");
                // Every service URL handed out for the seed's single login domain is this one
                // server's base URL, so all clients come back here. The payment and snippet URLs
                // lose their trailing slash.
                string url = Store.BaseUrl;
                return new ServiceUrls { LoginDomain = Store.LoginDomain, LoyaltyEngineApiUrl = url, GridApiUrl = url, PaymentApiUrl = url.TrimEnd('/'), LoggingApiUrl = url, POSSnippetsUrl = url.TrimEnd('/') };
            }
            if (path == "api/v4/KeyDispenser")
            {
                var keys = JsonConvert.DeserializeObject<AccessKeyRequest>(body);
                string accessKey;
                // The connector key must equal the seed's single one. The access key returned is
                // whatever the seed maps the API key to.
                if (!string.Equals(keys.LoginDomain, Store.LoginDomain, StringComparison.OrdinalIgnoreCase) || keys.ConnectorKey != Store.ConnectorKey
                    || keys.ApiKey == null || !Store.ApiKeys.TryGetValue(keys.ApiKey, out accessKey))
                    throw new ServiceError("InvalidApiKey", "The API key or connector key is not valid for this login domain.");
                return accessKey;
            }
            if (!(match = Regex.Match(path, "^api/v4/([^/]+)/(.+)$")).Success)
                throw new ServiceError("NotFound", "No service at " + path + ".");
            if (!Store.IsAccessKey(match.Groups[1].Value))
                throw new ServiceError("InvalidAccessKey", "The access key is not valid.");
            return Resource(method, match.Groups[2].Value, body);
        }

        private object Resource(string method, string resource, string body)
        {
            Match match;
            // Any resource starting with Logger is read as a JSON array of entries. Only each
            // entry's Message is kept, and the answer carries null data.
            if (resource.StartsWith("Logger"))
            {
                Store.Logs.AddRange(JArray.Parse(body).Select(e => (string)e["Message"]));
                return null;
            }
            switch (resource)
            {
                case "ContextInfo":
                    // This is a fixed answer: every valid access key is reported as a device key
                    // of the seed's login domain. GridService, by contrast, describes this call as
                    // telling which kind of key the access key is.
                    return new ContextInfo { KeyType = ContextKeyType.Device, LoginDomain = Store.LoginDomain };
                case "Company/Tenders":
                    return Store.Tenders.Select(t => new Tender { Code = t.Code, TenderType = (TenderCodeType)Enum.Parse(typeof(TenderCodeType), t.Type, true) }).ToList();
                case "System/Devices":
                    return new DeviceProfile
                    {
                        POSSnippetSettings = new POSSnippetSettings { Capabilities = Store.Capabilities },
                        OrderDiscountAllocationCode = Store.OrderDiscountAllocationCode,
                        CapabilityOrderedLists = new Dictionary<string, CapabilityOrderedList>
                        {
                            ["ExcludedItems"] = new CapabilityOrderedList { Fields = Store.ExcludedItems.Select(c => new CapabilityOrderedListField { Code = c }).ToList() }
                        }
                    };
                case "System/Session":
                    // Session keys are fresh random GUIDs recorded in the store; nothing here ever
                    // removes or expires one.
                    var session = new DeviceSession { Key = Guid.NewGuid() };
                    Store.Sessions.Add(session.Key);
                    return session;
                case "Carts/Commands/Calculate":
                    return Calculate(JsonConvert.DeserializeObject<CalculateCartCommand>(body));
                case "Carts/Commands/Approve":
                    return new CartApproval { Alerts = Store.PendingAlerts(KnownCart(JsonConvert.DeserializeObject<ApproveCartCommand>(body).CartUid)) };
                case "Carts/Commands/Commit":
                    return Commit(JsonConvert.DeserializeObject<CommitCartCommand>(body));
                case "Carts/Commands/AssignExternalId":
                    var assign = JsonConvert.DeserializeObject<AssignCartExternalIdCommand>(body);
                    KnownCart(assign.CartUid).SourceExternalId = assign.CartSourceExternalId;
                    return new AssignCartExternalIdResponse();
                case "Carts/Commands/DeleteShipment":
                    return null;
                case "Customers/Commands/Resolve":
                    var search = JsonConvert.DeserializeObject<Customer>(body);
                    return Store.Find(search.LoyaltyCardNumber, search.EmailAddress)?.ToCustomer();
                case "Customers/Commands/Save":
                    var saved = JsonConvert.DeserializeObject<SaveCustomerCommand>(body).Customer;
                    var customer = Store.Enrol(saved);
                    customer.FirstName = saved.FirstName ?? customer.FirstName;
                    customer.LastName = saved.LastName ?? customer.LastName;
                    customer.EmailAddress = saved.EmailAddress ?? customer.EmailAddress;
                    customer.Phone1 = saved.Phone1 ?? customer.Phone1;
                    return new SaveCustomerResponse();
            }
            if ((match = Regex.Match(resource, "^Customers/([0-9a-fA-F-]{36})$")).Success)
                return Store.Customer(Guid.Parse(match.Groups[1].Value))?.ToCustomer() ?? throw new ServiceError("NotFound", "No such customer.");
            if ((match = Regex.Match(resource, "^Carts/(?:([0-9a-fA-F-]{36})|By(?:Source)?ExternalId/([^/]+))(/Customer|/Coupons)?$")).Success)
            {
                var cart = match.Groups[1].Success
                    ? KnownCart(Guid.Parse(match.Groups[1].Value))
                    : Store.Carts.Values.FirstOrDefault(c => c.SourceExternalId == match.Groups[2].Value) ?? throw new ServiceError("NotFound", "No cart for that external id.");
                switch (method + " " + match.Groups[3].Value)
                {
                    case "GET ":
                        return Store.Calculate(cart);
                    case "GET /Customer":
                        return cart.CustomerUid.HasValue ? Store.Customer(cart.CustomerUid.Value)?.ToCustomer() : null;
                    case "DELETE /Customer":
                        cart.CustomerUid = null;
                        return null;
                    case "DELETE /Coupons":
                        cart.Coupons.Clear();
                        return null;
                }
            }
            throw new ServiceError("NotFound", "No resource " + method + " " + resource + ".");
        }

        private CartState KnownCart(Guid uid)
        {
            CartState cart;
            if (!Store.Carts.TryGetValue(uid, out cart))
                throw new ServiceError("CartNotFound", "Cart " + uid + " is not known.");
            return cart;
        }

        private CalculatedCart Calculate(CalculateCartCommand command)
        {
            var cart = Store.Cart(command.Cart.Uid == Guid.Empty ? Guid.NewGuid() : command.Cart.Uid);
            cart.Lines = command.Cart.Lines ?? new List<CartLine>();
            cart.SourceExternalId = command.Cart.SourceExternalId ?? cart.SourceExternalId;
            // The POS sends its customer by account code; without one the cart keeps the customer
            // a snippet gave it.
            if (command.Cart.Customer != null)
                cart.CustomerUid = Store.Enrol(command.Cart.Customer).Uid;
            return Store.Calculate(cart);
        }

        /// <summary>
        /// Records the sale and its payments; the customer earns the loyalty currency and points
        /// of what was paid, and the receipt says so.
        /// </summary>
        private CartCommitment Commit(CommitCartCommand command)
        {
            var cart = KnownCart(command.CartUid);
            var calculated = Store.Calculate(cart);
            var messages = new List<string>();
            if (!cart.Committed && cart.CustomerUid.HasValue)
            {
                var customer = Store.Customer(cart.CustomerUid.Value);
                customer.LoyaltyBalance += calculated.LoyaltySummary.LoyaltyCurrencyAccrued;
                customer.Points += calculated.LoyaltySummary.LoyaltyPointsAccrued;
                messages.Add("lorlaVel member " + customer.FirstName + " " + customer.LastName);
                messages.Add("Points earned: " + calculated.LoyaltySummary.LoyaltyPointsAccrued.ToString("0") + ", total points: " + customer.Points.ToString("0"));
                messages.Add("Loyalty balance: $" + customer.LoyaltyBalance.ToString("0.00"));
            }
            cart.Committed = true;
            cart.Payments = command.Payments;
            return new CartCommitment { ReceiptMessage = messages };
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    /// <summary>An answer with status "error", its code and message.</summary>
    public class ServiceError : Exception
    {
        public ServiceError(string code, string message) : base(message)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
