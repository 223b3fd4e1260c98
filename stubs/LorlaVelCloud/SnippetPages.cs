// Stand-in for the POS snippet pages (see Cloud.cs): plain HTML pages at
// /POS/<page>?SessionKey=...&LoginDomain=...&CartUID=..., each with a form that posts to
// /POS/<page>/Submit and does what the snippet does on the cart: pick or create its customer,
// edit it, apply a coupon, exclude lines from discounts, create an order, look up stock,
// acknowledge an alert. A result page links back to the start page, which closes the POS window.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using lorlaVel.Connectors.LoyaltyEngine;

namespace LorlaVelCloud
{
    public static class SnippetPages
    {
        public static string Answer(Store store, string path, NameValueCollection query, Dictionary<string, string> form)
        {
            bool submit = path.EndsWith("/Submit", StringComparison.OrdinalIgnoreCase);
            string page = submit ? path.Substring(0, path.Length - "/Submit".Length) : path;
            string start = store.BaseUrl + "POS/" + page + "?" + string.Join("&", query.AllKeys.Select(k => k + "=" + Uri.EscapeDataString(query[k] ?? "")));
            Guid session, cartUid;
            if (!page.Equals("Alert", StringComparison.OrdinalIgnoreCase) && (!Guid.TryParse(query["SessionKey"], out session) || !store.Sessions.Contains(session)))
                return Html(page, "<p>This session has expired. Please open the snippet again.</p>", null);
            if (!Guid.TryParse(query["CartUID"], out cartUid))
                return Html(page, "<p>No cart was given.</p>", null);
            var cart = store.Cart(cartUid);
            var customer = cart.CustomerUid.HasValue ? store.Customer(cart.CustomerUid.Value) : null;
            string action = store.BaseUrl + "POS/" + page + "/Submit?" + start.Substring(start.IndexOf('?') + 1);
            string F(string name) => form.TryGetValue(name, out var value) ? value.Trim() : "";

            switch (page.ToLowerInvariant())
            {
                case "findcustomer":
                    if (!submit)
                        return Html("Find Customer", Form(action, Input("search", "Email, loyalty card number or customer code", "")), null);
                    var found = store.Customers.Where(c => !string.IsNullOrEmpty(F("code")) ? string.Equals(c.Code, F("code"), StringComparison.OrdinalIgnoreCase)
                        : new[] { c.EmailAddress, c.LoyaltyCardNumber, c.Code, c.LastName }.Any(v => string.Equals(v, F("search"), StringComparison.OrdinalIgnoreCase))).ToList();
                    if (found.Count == 1)
                    {
                        cart.CustomerUid = found[0].Uid;
                        return Html("Find Customer", "<p>" + Encode(Name(found[0])) + " is now the customer of this sale.</p>", start);
                    }
                    return Html("Find Customer", found.Count == 0 ? "<p>No customer was found.</p>"
                        : string.Concat(found.Select(c => Form(action, Hidden("code", c.Code), Name(c) + " (" + c.EmailAddress + ")", "Select"))), null);
                case "quicksignup":
                    if (!submit)
                        return Html("Quick Sign Up", Form(action, CustomerFields(null)), null);
                    if (string.IsNullOrEmpty(F("EmailAddress")) || store.Find(null, F("EmailAddress")) != null)
                        return Html("Quick Sign Up", "<p>Please enter an email address that is not yet a member's.</p>" + Form(action, CustomerFields(null)), null);
                    var member = store.Enrol(new Customer { FirstName = F("FirstName"), LastName = F("LastName"), EmailAddress = F("EmailAddress") });
                    member.LoyaltyCardNumber = "LC" + (1000 + store.Customers.Count).ToString(CultureInfo.InvariantCulture);
                    Update(member, F);
                    cart.CustomerUid = member.Uid;
                    return Html("Quick Sign Up", "<p>" + Encode(Name(member)) + " has joined, with card " + member.LoyaltyCardNumber + ", and is the customer of this sale.</p>", start);
                case "quickedit":
                    if (customer == null)
                        return Html("Quick Edit", "<p>There is no customer on this sale.</p>", start);
                    if (submit)
                        Update(customer, F);
                    return Html("Quick Edit", (submit ? "<p>Saved.</p>" : "") + Form(action, CustomerFields(customer)), submit ? start : null);
                case "viewcustomer":
                    return Html("View Customer", customer == null ? "<p>There is no customer on this sale.</p>"
                        : "<p>" + Encode(Name(customer)) + ", customer " + Encode(customer.Code) + ", card " + Encode(customer.LoyaltyCardNumber) + ", " + Encode(customer.EmailAddress)
                          + "</p><p>Loyalty balance $" + customer.LoyaltyBalance.ToString("0.00", CultureInfo.InvariantCulture) + ", points " + customer.Points.ToString("0", CultureInfo.InvariantCulture)
                          + "</p><p>Clubs: " + Encode(string.Join(", ", customer.Clubs.Select(c => c.Name))) + "</p>", start);
                case "applycoupon":
                    string applied = "<p>Applied: " + Encode(string.Join(", ", cart.Coupons)) + "</p>";
                    if (!submit)
                        return Html("Apply Coupon", applied + Form(action, Input("coupon", "Coupon code", "")), null);
                    var coupon = store.Coupons.FirstOrDefault(c => string.Equals(c.Code, F("coupon"), StringComparison.OrdinalIgnoreCase));
                    if (coupon == null)
                        return Html("Apply Coupon", "<p>Coupon " + Encode(F("coupon")) + " was not found.</p>" + Form(action, Input("coupon", "Coupon code", "")), null);
                    if (!cart.Coupons.Contains(coupon.Code))
                        cart.Coupons.Add(coupon.Code);
                    return Html("Apply Coupon", "<p>" + Encode(coupon.Name) + " is applied.</p>", start);
                case "excludediscount":
                    if (submit)
                    {
                        cart.Excluded.Clear();
                        foreach (var line in cart.Lines.Where(l => F("exclude_" + l.ExternalId) != ""))
                            cart.Excluded.Add(line.ExternalId);
                        return Html("Exclude Discount", "<p>" + cart.Excluded.Count + " line(s) are excluded from discounts.</p>", start);
                    }
                    return Html("Exclude Discount", Form(action, string.Concat(cart.Lines.Select(l => "<p><label><input type=\"checkbox\" name=\"exclude_" + Encode(l.ExternalId) + "\"" + (cart.Excluded.Contains(l.ExternalId) ? " checked" : "") + "> " + Encode(l.ProductCode + " " + l.ProductName) + "</label></p>"))), null);
                case "createorder":
                    if (customer == null)
                        return Html("Create Order", "<p>There is no customer on this sale.</p>", start);
                    if (!submit)
                        return Html("Create Order", "<p>" + cart.Lines.Count + " line(s) for " + Encode(Name(customer)) + ", to " + Encode(customer.Address?.Address1 + " " + customer.Address?.City) + "</p>" + Form(action, "", null, "Create order"), null);
                    cart.OrderNumber = cart.OrderNumber ?? "O" + (1 + store.Carts.Values.Count(c => c.OrderNumber != null)).ToString("D5", CultureInfo.InvariantCulture);
                    return Html("Create Order", "<p>Order " + cart.OrderNumber + " is created.</p>", start);
                case "checkinventory":
                    if (!submit)
                        return Html("Check Inventory", Form(action, Input("product", "Product code", "")), null);
                    decimal onHand;
                    return Html("Check Inventory", "<p>" + Encode(F("product")) + ": " + (store.Inventory.TryGetValue(F("product"), out onHand) ? onHand.ToString("0", CultureInfo.InvariantCulture) + " on hand" : "not stocked") + "</p>" + Form(action, Input("product", "Product code", "")), null);
                case "alert":
                    Guid alertUid;
                    Guid.TryParse(query["AlertUID"], out alertUid);
                    var alert = store.PendingAlerts(cart).FirstOrDefault(a => a.Uid == alertUid);
                    if (submit || alert == null)
                    {
                        cart.Acknowledged.Add(alertUid);
                        return Html("Alert", "<p>Acknowledged.</p><script>window.close();</script>", null);
                    }
                    return Html("Alert", "<p>" + Encode(string.Join(" ", alert.Message)) + "</p>" + Form(action, "", null, "OK"), null);
            }
            return Html(page, "<p>There is no such snippet.</p>", null);
        }

        private static string Name(SeedCustomer customer) => (customer.FirstName + " " + customer.LastName).Trim();

        private static void Update(SeedCustomer customer, Func<string, string> field)
        {
            customer.FirstName = field("FirstName");
            customer.LastName = field("LastName");
            customer.EmailAddress = field("EmailAddress");
            customer.Phone1 = field("Phone1");
            // A member who gives no address has none, as after a minimal sign-up.
            customer.Address = string.IsNullOrEmpty(field("Address1") + field("City") + field("PostalCode")) ? null
                : new Address { Address1 = field("Address1"), City = field("City"), PostalCode = field("PostalCode") };
        }

        private static string CustomerFields(SeedCustomer c)
        {
            return Input("FirstName", "First name", c?.FirstName) + Input("LastName", "Last name", c?.LastName) + Input("EmailAddress", "Email", c?.EmailAddress)
                + Input("Phone1", "Phone", c?.Phone1) + Input("Address1", "Address", c?.Address?.Address1) + Input("City", "City", c?.Address?.City) + Input("PostalCode", "Postal code", c?.Address?.PostalCode);
        }

        private static string Encode(string text) => WebUtility.HtmlEncode(text ?? "");

        private static string Input(string name, string label, string value) => "<p><label>" + Encode(label) + " <input name=\"" + name + "\" value=\"" + Encode(value) + "\"></label></p>";

        private static string Hidden(string name, string value) => "<input type=\"hidden\" name=\"" + name + "\" value=\"" + Encode(value) + "\">";

        private static string Form(string action, string fields, string text = null, string button = "Submit")
        {
            return "<form method=\"post\" action=\"" + Encode(action) + "\">" + fields + (text == null ? "" : Encode(text) + " ") + "<button type=\"submit\">" + Encode(button) + "</button></form>";
        }

        private static string Html(string title, string content, string doneUrl)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>lorlaVel " + Encode(title) + "</title></head><body><h1>" + Encode(title) + "</h1>" + content
                + (doneUrl == null ? "" : "<p><a href=\"" + Encode(doneUrl) + "\">Done</a></p>") + "</body></html>";
        }
    }
}
