// Stands in for the store's Magento 2 REST server: the web app, its loopback address and every path the app calls (served by path only).
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using static MagentoServer.StoreState;

namespace MagentoServer;

/// <summary>
/// Serves the store's REST paths from one in-memory StoreState loaded from data.json, through a
/// single middleware that rewrites store-view paths, runs one request at a time and turns
/// StoreError and JSON errors into a {"message"} answer. Tests steer it through the static
/// PayNextPayment, RefuseNext and RefuseNextPayment flags, each cleared once used.
/// </summary>
public static class MagentoServerApp
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    // The payment gateways answer unpaid. Only a test sets this: the next payment page visited then answers paid (and clears it).
    public static bool PayNextPayment;

    // Only a test sets this: the next call whose path and query contain it answers 503 (and clears it), as a dropped connection would fail.
    public static string RefuseNext;

    // Only a test sets this: the next KNET make-payment call then answers unsuccessful (and clears it).
    public static bool RefuseNextPayment;

    static readonly JsonSerializerOptions Output = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // For tests: a server with fresh state on a free loopback port.
    public static async Task<(WebApplication App, string BaseUrl)> StartAsync()
    {
        var app = Build(new[] { "--urls", "http://127.0.0.1:0" });
        await app.StartAsync();
        return (app, app.Urls.First());
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var urls = builder.Configuration["urls"] ?? DefaultUrl;
        foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !(uri.IsLoopback || uri.Host == "localhost"))
                throw new ArgumentException("The store server binds to loopback only: " + url);
        builder.WebHost.UseUrls(urls);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        var store = StoreState.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
        var gate = new SemaphoreSlim(1);

        // rest/<store>/V1/... is rest/V1/... seen from a store view (ar: the Arabic one). One call at a time; errors become {"message"}.
        app.Use(async (context, next) =>
        {
            var m = Regex.Match(context.Request.Path.Value ?? "", @"^/rest/(\w+)/V1/(.*)$", RegexOptions.IgnoreCase);
            if (m.Success && !m.Groups[1].Value.Equals("V1", StringComparison.OrdinalIgnoreCase))
            {
                context.Items["store"] = m.Groups[1].Value.ToLowerInvariant();
                context.Request.Path = "/rest/V1/" + m.Groups[2].Value;
            }
            // Every request waits on this one semaphore, so calls run strictly one after another,
            // whereas Magento serves concurrent requests in parallel.
            await gate.WaitAsync();
            try
            {
                if (RefuseNext != null && Uri.UnescapeDataString(context.Request.Path + context.Request.QueryString).Contains(RefuseNext))
                {
                    RefuseNext = null;
                    throw new StoreError(503, "Service Unavailable");
                }
                await next(context);
            }
            catch (StoreError e) { await Message(e.Status, e.Message).ExecuteAsync(context); }
            catch (JsonException e) { await Message(400, "Decoding error: " + e.Message).ExecuteAsync(context); }
            finally { gate.Release(); }
        });
        app.UseRouting();

        bool Arabic(HttpContext c) => c.Items["store"] as string == "ar";
        void Admin(HttpContext c) { if (!store.IsAdmin(Bearer(c))) throw new StoreError(401, NotAuthorized); }
        Customer Me(HttpContext c) => store.CustomerOf(Bearer(c)) ?? throw new StoreError(401, NotAuthorized);

        #region tokens, customers, countries
        app.MapPost("/rest/V1/integration/admin/token", async (HttpContext c) =>
        {
            var b = await Body(c);
            return Json(store.AdminToken(Str(b?["username"]), Str(b?["password"])));
        });
        app.MapPost("/rest/V1/integration/customer/token", async (HttpContext c) =>
        {
            var b = await Body(c);
            return Json(store.CustomerToken(Str(b?["username"]), Str(b?["password"])));
        });
        // Magento revokes per customer: every token of the caller's customer stops signing in.
        app.MapPost("/rest/V1/integration/customer/revoke-customer-token", (HttpContext c) =>
        {
            var id = Me(c).id;
            foreach (var token in store.Tokens.Where(t => t.Value == id).Select(t => t.Key).ToList()) store.Tokens.Remove(token);
            return Json(true);
        });
        app.MapGet("/rest/V1/customers/me", (HttpContext c) => Json(store.CustomerJson(Me(c))));
        app.MapPost("/rest/V1/customers", async (HttpContext c) =>
        {
            var body = await Body(c);
            return Json(store.CustomerJson(store.CreateCustomer(body)));
        });
        app.MapPut("/rest/V1/customers/{id:int}", async (HttpContext c, int id) =>
        {
            Admin(c);
            var customer = store.Data.customers.FirstOrDefault(x => x.id == id) ?? throw new StoreError(404, $"No such entity with customerId = {id}");
            return Json(store.CustomerJson(store.UpdateCustomer(customer, await Body(c))));
        });
        app.MapPost("/rest/V1/customers/isEmailAvailable", async (HttpContext c) =>
        {
            var b = await Body(c);
            return Json(store.CustomerByEmail(Str(b?["customerEmail"])) == null);
        });
        app.MapPut("/rest/V1/customers/me/password", async (HttpContext c) =>
        {
            store.ChangePassword(Me(c), await Body(c));
            return Json(true);
        });
        app.MapPut("/rest/V1/customers/password", async (HttpContext c) =>
        {
            store.RequestPasswordReset(await Body(c));
            return Json(true);
        });
        app.MapGet("/rest/V1/directory/countries", (HttpContext c) => Json(store.CountriesJson(Arabic(c))));
        // This country lookup answers only name, alpha2Code, alpha3Code and callingCodes, where
        // the public country service it imitates answers many more fields per country.
        app.MapGet("/rest/v2/alpha/{code}", (string code) =>
        {
            var country = store.Data.countries.FirstOrDefault(x => x.id.Equals(code, StringComparison.OrdinalIgnoreCase) || x.iso3 == code.ToUpperInvariant());
            return country == null
                ? Json(new JsonObject { ["status"] = 404, ["message"] = "Not Found" }, 404)
                : Json(new JsonObject { ["name"] = country.name, ["alpha2Code"] = country.id, ["alpha3Code"] = country.iso3, ["callingCodes"] = new JsonArray(country.calling_code) });
        });
        #endregion

        #region catalogue, CMS pages, contact
        app.MapGet("/rest/V1/categories/list", (HttpContext c) =>
        {
            Admin(c);
            return Json(SearchCriteria.Parse(c.Request.Query).Apply(store.Data.categories.Select(x => store.CategoryJson(x, Arabic(c)))));
        });
        app.MapGet("/rest/V1/products", (HttpContext c) =>
        {
            Admin(c);
            return Json(SearchCriteria.Parse(c.Request.Query).Apply(store.Data.products.Select(p => store.ProductJson(p, Arabic(c)))));
        });
        app.MapGet("/rest/V1/products/{sku}", (HttpContext c, string sku) =>
        {
            Admin(c);
            return Json(store.ProductJson(store.ProductBySku(sku), Arabic(c)));
        });
        app.MapGet("/rest/V1/cmsPage/{id:int}", (HttpContext c, int id) =>
        {
            Admin(c);
            return Json(store.CmsPageJson(id));
        });
        app.MapGet("/rest/V1/contactus/{name}/{email}/{telephone}/{**comment}", (string name, string email, string telephone, string comment) =>
        {
            if (string.IsNullOrWhiteSpace(name) || !email.Contains('@') || string.IsNullOrWhiteSpace(comment))
                throw new StoreError(400, "Enter the name, a valid email address and the comment, and try again.");
            return Json(new JsonObject { ["message"] = "Thanks for contacting us with your comments and questions. We'll respond to you very soon." });
        });
        app.MapGet("/contact", (HttpContext c) =>
        {
            var arabic = c.Request.Query["___store"] == "ar";
            var action = BaseUrl(c) + "/contact/index";
            string Field(string name, string label, string type = "text") =>
                $"<p><label for=\"{name}\">{label}</label><br><input id=\"{name}\" name=\"{name}\" type=\"{type}\"></p>";
            return Html(arabic ? "اتصل بنا" : "Contact Us",
                $"<form method=\"post\" action=\"{action}\">" +
                Field("name", arabic ? "الاسم" : "Name") + Field("email", arabic ? "البريد الإلكتروني" : "Email", "email") +
                Field("telephone", arabic ? "رقم الهاتف" : "Phone Number", "tel") +
                $"<p><label for=\"comment\">{(arabic ? "ما الذي يدور في ذهنك؟" : "What's on your mind?")}</label><br><textarea id=\"comment\" name=\"comment\"></textarea></p>" +
                $"<p><button type=\"submit\">{(arabic ? "إرسال" : "Submit")}</button></p></form>");
        });
        app.MapMethods("/contact/index", new[] { "GET", "POST" }, () =>
            Html("Contact Us", "<p>Thanks for contacting us with your comments and questions. We'll respond to you very soon.</p>"));
        #endregion

        #region carts
        app.MapPost("/rest/V1/guest-carts", () => Json(store.NewCart(null).masked_id));
        app.MapPost("/rest/V1/carts/mine", (HttpContext c) => Json(store.CustomerCart(Me(c), create: true).id));
        MapCart("/rest/V1/guest-carts/{cartId}", c => store.GuestCart(c.Request.RouteValues["cartId"]?.ToString()), c => null);
        MapCart("/rest/V1/carts/mine", c => store.CustomerCart(Me(c)), Me);
        app.MapGet("/rest/V1/carts/{id:int}/totals", (HttpContext c, int id) =>
        {
            Admin(c);
            return Json(store.TotalsJson(store.CartById(id)));
        });
        app.MapPut("/rest/V1/carts/{id:int}/coupons/{code}", (HttpContext c, int id, string code) =>
        {
            Admin(c);
            store.ApplyCoupon(store.CartById(id), code);
            return Json(true);
        });

        void MapCart(string prefix, Func<HttpContext, Cart> cartOf, Func<HttpContext, Customer> customerOf)
        {
            app.MapGet(prefix + "/items", (HttpContext c) =>
            {
                var cart = cartOf(c);
                return Json(new JsonArray(cart.lines.Select(l => (JsonNode)store.ItemJson(cart, l)).ToArray()));
            });
            app.MapPost(prefix + "/items", async (HttpContext c) =>
            {
                var cart = cartOf(c);
                var b = await Body(c);
                return Json(store.ItemJson(cart, store.AddItem(cart, b?["cartItem"])));
            });
            app.MapPut(prefix + "/items/{itemId:int}", async (HttpContext c, int itemId) =>
            {
                var cart = cartOf(c);
                var b = await Body(c);
                return Json(store.ItemJson(cart, store.UpdateItem(cart, itemId, Int(b?["cartItem"]?["qty"]))));
            });
            app.MapDelete(prefix + "/items/{itemId:int}", (HttpContext c, int itemId) =>
            {
                store.DeleteItem(cartOf(c), itemId);
                return Json(true);
            });
            app.MapGet(prefix + "/totals", (HttpContext c) => Json(store.TotalsJson(cartOf(c))));
            app.MapPut(prefix + "/coupons/{code}", (HttpContext c, string code) =>
            {
                store.ApplyCoupon(cartOf(c), code);
                return Json(true);
            });
            app.MapPost(prefix + "/billing-address", async (HttpContext c) =>
            {
                var cart = cartOf(c);
                return Json(store.SetBilling(cart, await Body(c)));
            });
            app.MapGet(prefix + "/shipping-methods", (HttpContext c) => Json(store.ShippingMethods(cartOf(c))));
            app.MapPost(prefix + "/shipping-information", async (HttpContext c) =>
            {
                var cart = cartOf(c);
                return Json(store.SetShipping(cart, await Body(c)));
            });
            app.MapPost(prefix + "/payment-information", async (HttpContext c) =>
            {
                var cart = cartOf(c);
                var order = store.PlaceOrder(cart, customerOf(c), await Body(c));
                return Json(order["entity_id"].ToString());
            });
        }
        #endregion

        #region orders, shipments, reorder
        app.MapGet("/rest/V1/orders", (HttpContext c) =>
        {
            Admin(c);
            return Json(SearchCriteria.Parse(c.Request.Query).Apply(store.Orders));
        });
        app.MapGet("/rest/V1/orders/{id:int}", (HttpContext c, int id) =>
        {
            Admin(c);
            return Json(store.Order(id));
        });
        app.MapGet("/rest/V1/shipments", (HttpContext c) =>
        {
            Admin(c);
            return Json(SearchCriteria.Parse(c.Request.Query).Apply(store.Data.shipments));
        });
        app.MapPost("/rest/V1/reorder/{id:int}", (HttpContext c, int id) =>
        {
            store.Reorder(Me(c), id);
            return Json(true);
        });
        #endregion

        #region payment gateways (KNET, UPayments): a billing service that answers unpaid
        app.MapGet("/knet/payment/redirect/geturl/1", (HttpContext c) => Redirect(c, "knet"));
        app.MapGet("/upayments/payment/redirect/geturl/1", (HttpContext c) => Redirect(c, "upayments"));
        app.MapPost("/knet/payment/makepayment/geturl/1", (HttpContext c) =>
        {
            var order = RefuseNextPayment ? null : store.AwaitingPayment("knet");
            RefuseNextPayment = false;
            return Json(new JsonObject { ["sucees"] = order != null, ["url"] = order == null ? null : PayPage(c, "knet", order) });
        });
        foreach (var gateway in new[] { "knet", "upayments" })
            app.MapGet($"/{gateway}/payment/pay/{{id:int}}", (HttpContext c, int id) =>
            {
                var order = store.Order(id);
                if (StoreState.AwaitsPayment(order, gateway))
                {
                    var paid = PayNextPayment;
                    PayNextPayment = false;
                    store.SettlePayment(order, paid);
                }
                var increment = Str(order["increment_id"]);
                // KNET returns to its result page either way (the order's comment tells the result); UPayments sends an unpaid one to the cart.
                var target = gateway == "knet" ? "/default/knet/payment/success?order_id=" + increment
                    : Str(order["status"]) != "processing" ? "/default/checkout/cart/"
                    : "/default/upayments/payment/response?OrderID=" + increment + "&Result=CAPTURED";
                return Results.Redirect(BaseUrl(c) + target);
            });
        app.MapGet("/default/checkout/cart", () => Html("Shopping Cart", "<p>The payment was not completed. Your order has been canceled.</p>"));
        app.MapGet("/default/knet/payment/success", (HttpContext c) => Html("Payment", $"<p>KNET payment finished for order #{WebUtility.HtmlEncode(c.Request.Query["order_id"])}.</p>"));
        app.MapGet("/default/upayments/payment/response", (HttpContext c) => Html("Payment", $"<p>Payment result: {WebUtility.HtmlEncode(c.Request.Query["Result"])}.</p>"));

        IResult Redirect(HttpContext c, string gateway)
        {
            var order = store.AwaitingPayment(gateway);
            return Json(order == null
                ? new JsonObject { ["status"] = "error", ["message"] = "No order is waiting for payment." }
                : new JsonObject { ["status"] = "success", ["paymentURL"] = PayPage(c, gateway, order) });
        }
        #endregion

        app.MapFallback(() => Message(404, "Request does not match any route."));
        return app;
    }

    static string PayPage(HttpContext c, string gateway, JsonObject order) => $"{BaseUrl(c)}/{gateway}/payment/pay/{order["entity_id"]}";

    // This server's own address (as bound), whatever host the request named.
    static string BaseUrl(HttpContext c) =>
        c.RequestServices.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().TrimEnd('/');

    static string Bearer(HttpContext c)
    {
        var header = c.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim().Trim('"') : null;
    }

    static async Task<JsonNode> Body(HttpContext c)
    {
        var text = await new StreamReader(c.Request.Body).ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
    }

    static IResult Json(JsonNode node, int status = 200) =>
        Results.Text(node?.ToJsonString(Output) ?? "null", "application/json; charset=utf-8", null, status);

    static IResult Message(int status, string message) => Json(new JsonObject { ["message"] = message }, status);

    static IResult Html(string title, string body) =>
        Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>", "text/html; charset=utf-8");
}
