// Stands in for the store's Magento 2 REST server: the store's data (seeded from data.json) and what its calls compute from it.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MagentoServer;

// An answer other than 200: written as {"message": ...} with its status.
public class StoreError : Exception
{
    public int Status;
    public StoreError(int status, string message) : base(message) { Status = status; }
}

#region data.json
public class StoreData
{
    public string currency = "SAR";
    public Account admin = new();
    public List<Category> categories = new();
    public List<Product> products = new();
    public List<CmsPage> cms_pages = new();
    public List<Country> countries = new();
    public List<Carrier> carriers = new();
    public List<PaymentMethod> payment_methods = new();
    public List<Coupon> coupons = new();
    public List<Customer> customers = new();
    public List<OrderSeed> orders = new();
    public List<JsonObject> shipments = new();
}

public class Account { public string username, password; }

public class Category
{
    public int id, parent_id, position;
    public string name, name_ar, image;
    public bool is_active = true;
}

public class Product
{
    public int id, visibility = 4, qty;
    public string sku, name, name_ar, type_id = "simple", created_at;
    public double price;
    public Dictionary<string, JsonNode> custom_attributes = new();
    public List<BundleOption> bundle_options;

    /// <summary>
    /// FinalPrice below takes special_price with no from or to dates and ignores catalog price
    /// rules and tier prices, unlike Magento, where a special price counts only within its date
    /// range and those rules can lower the price further.
    /// </summary>
    public string Attr(string code) => custom_attributes.TryGetValue(code, out var v) && v != null ? v.ToString() : null;

    // The special price counts when it is below the price.
    public double FinalPrice => double.TryParse(Attr("special_price"), NumberStyles.Float, CultureInfo.InvariantCulture, out var sp) && sp > 0 && sp < price ? sp : price;
}

public class BundleOption
{
    public int option_id;
    public string title;
    public List<BundleLink> links = new();
}

public class BundleLink { public int id; public string sku; public bool is_default; }

public class CmsPage { public int id; public string identifier, title, content; }

public class Country
{
    public string id, iso3, name, name_ar, calling_code;
    public List<Region> regions = new();
}

public class Region { public int id; public string code, name; }

public class Carrier { public string carrier_code, method_code, carrier_title, method_title; public double price; }

public class PaymentMethod { public string code, title, order_status; }

public class Coupon { public string code; public double discount_percent; }

public class Customer
{
    public int id;
    public string email, password, firstname, lastname, created_at, default_billing, default_shipping;
    public bool is_subscribed;
    public List<JsonObject> addresses = new();
}

public class OrderSeed
{
    public int entity_id, customer_id;
    public string status, created_at, payment_method, carrier_code;
    public List<JsonObject> items = new();
    public List<string> comments = new();
}
#endregion

#region carts
public class Cart
{
    public int id;
    public string masked_id;
    public int? customer_id;
    public bool is_active = true;
    public List<CartLine> lines = new();
    public JsonObject billing_address, shipping_address;
    public Carrier carrier;
    public Coupon coupon;
}

public class CartLine
{
    public int item_id, qty;
    public Product product;
    public List<BundleChoice> choices = new();
    public string ChoiceKey => string.Join(";", choices.Select(c => c.option_id + ":" + c.option_qty + ":" + string.Join(",", c.selections)));
}

public class BundleChoice { public int option_id, option_qty = 1; public List<int> selections = new(); }
#endregion

public class StoreState
{
    public const string NotAvailable = "Not all of your products are available in the requested quantity.";
    public const string EmailTaken = "A customer with the same email address already exists in an associated website.";
    public const string SignInIncorrect = "The account sign-in was incorrect or your account is disabled temporarily. Please wait and try again later.";
    public const string NotAuthorized = "The consumer isn't authorized to access %resources.";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public StoreData Data;
    /// <summary>
    /// These tokens live only in memory and never expire, unlike Magento, whose customer and admin
    /// access tokens expire after a configured lifetime.
    /// </summary>
    public readonly Dictionary<string, int?> Tokens = new();   // token → customer id; null = admin
    public readonly List<Cart> Carts = new();
    public readonly List<JsonObject> Orders = new();
    int lastId = 100;

    public int NextId() => ++lastId;

    public static StoreState Load(string path)
    {
        var state = new StoreState { Data = JsonSerializer.Deserialize<StoreData>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true }) };
        var data = state.Data;
        data.customers.ForEach(c => c.addresses = c.addresses.Select(a => state.CustomerAddress(state.FlatAddress(a), (int)a["id"], c.id)).ToList());
        foreach (var seed in data.orders)
        {
            var customer = data.customers.Single(c => c.id == seed.customer_id);
            var address = state.FlatAddress(customer.addresses.FirstOrDefault(a => a["id"].ToString() == customer.default_billing) ?? customer.addresses[0]);
            address["email"] = customer.email;
            var cart = new Cart
            {
                customer_id = customer.id, billing_address = address, shipping_address = address,
                carrier = data.carriers.Single(c => c.carrier_code == seed.carrier_code),
                lines = seed.items.Select(i => state.NewLine(i)).ToList()
            };
            var order = state.BuildOrder(cart, customer.email, customer, data.payment_methods.Single(m => m.code == seed.payment_method), seed.status, seed.entity_id, seed.created_at);
            seed.comments.ForEach(text => AddHistory(order, text, seed.created_at));
            state.Orders.Add(order);
        }
        return state;
    }

    #region helpers
    public static string Str(JsonNode n) => n is JsonValue ? n.ToString() : n?.ToJsonString();
    public static int Int(JsonNode n, int otherwise = 0) => double.TryParse(Str(n), NumberStyles.Float, Inv, out var v) ? (int)v : otherwise;
    public static bool Bool(JsonNode n) => Str(n) is "true" or "True" or "1";
    public static double R(double v) => Math.Round(v, 2);
    public static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", Inv);
    static StoreError Required(string field) => new(400, $"\"{field}\" is required. Enter and try again.");
    static JsonArray Array<T>(IEnumerable<T> items, Func<T, JsonNode> map) => new(items.Select(map).ToArray());
    #endregion

    #region tokens
    public string IssueToken(int? customerId)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        Tokens[token] = customerId;
        return token;
    }

    /// <summary>
    /// Failed admin sign-ins are not counted here, so no lockout ever follows, unlike Magento,
    /// which can lock an admin account after repeated failures.
    /// </summary>
    public string AdminToken(string username, string password) =>
        username == Data.admin.username && password == Data.admin.password ? IssueToken(null) : throw new StoreError(401, SignInIncorrect);

    /// <summary>
    /// This stub keeps no count of failed sign-ins and never locks an account, unlike Magento,
    /// which locks a customer account after a configured number of failures.
    /// </summary>
    public string CustomerToken(string username, string password)
    {
        var customer = CustomerByEmail(username);
        return customer != null && customer.password == password ? IssueToken(customer.id) : throw new StoreError(401, SignInIncorrect);
    }

    public bool IsAdmin(string token) => token != null && Tokens.TryGetValue(token, out var id) && id == null;

    public Customer CustomerOf(string token) =>
        token != null && Tokens.TryGetValue(token, out var id) && id != null ? Data.customers.FirstOrDefault(c => c.id == id) : null;
    #endregion

    #region catalogue
    public Product ProductBySku(string sku) =>
        Data.products.FirstOrDefault(p => string.Equals(p.sku, sku, StringComparison.OrdinalIgnoreCase))
        ?? Data.products.FirstOrDefault(p => string.Equals(p.sku, Uri.UnescapeDataString(sku ?? ""), StringComparison.OrdinalIgnoreCase))
        ?? throw new StoreError(404, "The product that was requested doesn't exist. Verify the product and try again.");

    /// <summary>
    /// Status is fixed at 1 and attribute_set_id at 4, and website_ids and stock_id at 1, whatever
    /// data.json holds, unlike Magento, which reports each product's own values.
    /// </summary>
    public JsonObject ProductJson(Product p, bool arabic)
    {
        var categories = p.custom_attributes.TryGetValue("category_ids", out var ids) && ids is JsonArray list ? list.Select(x => x.ToString()).ToList() : new List<string>();
        var stock = new JsonObject { ["item_id"] = p.id, ["product_id"] = p.id, ["stock_id"] = 1, ["qty"] = p.qty, ["is_in_stock"] = p.qty > 0 };
        var extension = new JsonObject
        {
            ["website_ids"] = new JsonArray(1),
            ["category_links"] = Array(categories, c => new JsonObject { ["position"] = 0, ["category_id"] = c }),
            ["stock_item"] = stock,
            ["qty"] = p.qty
        };
        if (p.bundle_options != null)
            extension["bundle_product_options"] = Array(p.bundle_options, o => new JsonObject
            {
                ["option_id"] = o.option_id, ["title"] = o.title, ["required"] = true, ["type"] = "select", ["position"] = o.option_id, ["sku"] = p.sku,
                ["product_links"] = Array(o.links, l => new JsonObject
                {
                    ["id"] = l.id.ToString(Inv), ["sku"] = l.sku, ["option_id"] = o.option_id, ["qty"] = 1, ["position"] = 0,
                    ["is_default"] = l.is_default, ["price"] = 0, ["price_type"] = null, ["can_change_quantity"] = 0
                })
            });
        var image = p.Attr("image");
        return new JsonObject
        {
            ["id"] = p.id, ["sku"] = p.sku, ["name"] = arabic && p.name_ar != null ? p.name_ar : p.name, ["attribute_set_id"] = 4,
            ["price"] = p.price, ["status"] = 1, ["visibility"] = p.visibility, ["type_id"] = p.type_id,
            ["created_at"] = p.created_at, ["updated_at"] = p.created_at,
            ["extension_attributes"] = extension,
            ["product_links"] = new JsonArray(), ["options"] = new JsonArray(),
            ["media_gallery_entries"] = image == null ? new JsonArray() : new JsonArray(new JsonObject
            {
                ["id"] = p.id, ["media_type"] = "image", ["label"] = p.name, ["position"] = 1, ["disabled"] = false,
                ["types"] = new JsonArray("image", "small_image", "thumbnail"), ["file"] = image
            }),
            ["tier_prices"] = new JsonArray(),
            ["custom_attributes"] = Array(p.custom_attributes, a => new JsonObject { ["attribute_code"] = a.Key, ["value"] = a.Value?.DeepClone() })
        };
    }

    /// <summary>
    /// include_in_menu is always true here, whatever data.json holds, unlike Magento, which reports
    /// each category's own setting.
    /// </summary>
    public JsonObject CategoryJson(Category c, bool arabic)
    {
        var attributes = new JsonArray();
        if (c.image != null) attributes.Add(new JsonObject { ["attribute_code"] = "image", ["value"] = c.image });
        return new JsonObject
        {
            ["id"] = c.id, ["parent_id"] = c.parent_id, ["name"] = arabic && c.name_ar != null ? c.name_ar : c.name,
            ["is_active"] = c.is_active, ["position"] = c.position, ["include_in_menu"] = true,
            ["children"] = string.Join(",", Data.categories.Where(x => x.parent_id == c.id).Select(x => x.id)),
            ["custom_attributes"] = attributes
        };
    }

    /// <summary>
    /// page_layout is fixed to "1column" and active is always true, unlike Magento, which returns
    /// each page's stored layout and active flag.
    /// </summary>
    public JsonObject CmsPageJson(int id)
    {
        var page = Data.cms_pages.FirstOrDefault(p => p.id == id) ?? throw new StoreError(404, $"The CMS page with the \"{id}\" ID doesn't exist.");
        return new JsonObject
        {
            ["id"] = page.id, ["identifier"] = page.identifier, ["title"] = page.title, ["page_layout"] = "1column",
            ["content_heading"] = page.title, ["content"] = page.content, ["active"] = true
        };
    }

    public JsonArray CountriesJson(bool arabic) => Array(Data.countries, c =>
    {
        var o = new JsonObject
        {
            ["id"] = c.id, ["two_letter_abbreviation"] = c.id, ["three_letter_abbreviation"] = c.iso3,
            ["full_name_locale"] = arabic && c.name_ar != null ? c.name_ar : c.name, ["full_name_english"] = c.name
        };
        if (c.regions.Count > 0) o["available_regions"] = Array(c.regions, r => new JsonObject { ["id"] = r.id.ToString(Inv), ["code"] = r.code, ["name"] = r.name });
        return o;
    });
    #endregion

    #region customers
    public Customer CustomerByEmail(string email) => Data.customers.FirstOrDefault(c => string.Equals(c.email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    // An address as carts and orders keep it: region as text, region_id and region_code resolved from the country's regions.
    // Takes either spelling of the country (country_id / countryId) and a region given as text or object.
    public JsonObject FlatAddress(JsonNode a)
    {
        var country = Str(a?["country_id"]) ?? Str(a?["countryId"]);
        foreach (var field in new[] { "firstname", "lastname", "city", "telephone" })
            if (string.IsNullOrWhiteSpace(Str(a?[field]))) throw Required(field);
        if (string.IsNullOrWhiteSpace(Str((a["street"] as JsonArray)?.FirstOrDefault()) ?? Str(a["street"] as JsonValue))) throw Required("street");
        if (string.IsNullOrWhiteSpace(country)) throw Required("countryId");
        var regionId = Int(a["region_id"]);
        var region = Data.countries.FirstOrDefault(c => c.id == country)?.regions.FirstOrDefault(r => r.id == regionId);
        var street = a["street"] is JsonArray lines ? lines.DeepClone() : new JsonArray(Str(a["street"]));
        return new JsonObject
        {
            ["firstname"] = Str(a["firstname"]), ["lastname"] = Str(a["lastname"]), ["prefix"] = Str(a["prefix"]),
            ["street"] = street, ["city"] = Str(a["city"]), ["postcode"] = Str(a["postcode"]), ["country_id"] = country,
            ["region"] = region?.name ?? (a["region"] is JsonObject r ? Str(r["region"]) : Str(a["region"])),
            ["region_id"] = region?.id ?? 0, ["region_code"] = region?.code ?? Str(a["region_code"]),
            ["telephone"] = Str(a["telephone"]), ["email"] = Str(a["email"])
        };
    }

    // An address as a customer's address book keeps it.
    public JsonObject CustomerAddress(JsonObject flat, int id, int customerId)
    {
        var o = (JsonObject)flat.DeepClone();
        o.Remove("email");
        o["region"] = new JsonObject { ["region_code"] = flat["region_code"]?.DeepClone(), ["region"] = flat["region"]?.DeepClone(), ["region_id"] = flat["region_id"]?.DeepClone() };
        o.Remove("region_code");
        o["id"] = id;
        o["customer_id"] = customerId;
        return o;
    }

    /// <summary>
    /// group_id, store_id and website_id are fixed at 1 and created_in at "Default Store View",
    /// unlike Magento, which reports the customer's real group, store and website.
    /// </summary>
    public JsonObject CustomerJson(Customer c) => new()
    {
        ["id"] = c.id, ["group_id"] = 1, ["default_billing"] = c.default_billing, ["default_shipping"] = c.default_shipping,
        ["created_at"] = c.created_at, ["updated_at"] = c.created_at, ["created_in"] = "Default Store View",
        ["email"] = c.email, ["firstname"] = c.firstname, ["lastname"] = c.lastname, ["store_id"] = 1, ["website_id"] = 1,
        ["addresses"] = Array(c.addresses, a =>
        {
            var o = (JsonObject)a.DeepClone();
            if (a["id"].ToString() == c.default_billing) o["default_billing"] = true;
            if (a["id"].ToString() == c.default_shipping) o["default_shipping"] = true;
            return o;
        }),
        ["disable_auto_group_change"] = 0,
        ["extension_attributes"] = new JsonObject { ["is_subscribed"] = c.is_subscribed }
    };

    public Customer CreateCustomer(JsonNode body)
    {
        var email = Str(body?["customer"]?["email"])?.Trim();
        // The only email check is a non-empty value containing '@', unlike Magento, which rejects
        // malformed addresses with a fuller format check.
        if (string.IsNullOrEmpty(email) || !email.Contains('@')) throw new StoreError(400, $"\"{email}\" is not a valid email address. Enter and try again.");
        if (CustomerByEmail(email) != null) throw new StoreError(400, EmailTaken);
        var customer = new Customer { id = Data.customers.Max(c => c.id) + 1, password = NewPassword(body["password"]), created_at = Now() };
        UpdateCustomer(customer, body);
        Data.customers.Add(customer);
        return customer;
    }

    // PUT customers/{id} and a new customer: replaces name, email, newsletter flag, address book and default addresses.
    public Customer UpdateCustomer(Customer c, JsonNode body)
    {
        var b = body?["customer"] as JsonObject ?? throw Required("customer");
        var email = Str(b["email"])?.Trim() ?? c.email;
        if (CustomerByEmail(email) is { } other && other != c) throw new StoreError(400, EmailTaken);
        var firstname = Str(b["firstname"]) ?? c.firstname;
        var lastname = Str(b["lastname"]) ?? c.lastname;
        if (string.IsNullOrWhiteSpace(firstname)) throw Required("firstname");
        if (string.IsNullOrWhiteSpace(lastname)) throw Required("lastname");
        var addresses = c.addresses;
        string flaggedBilling = null, flaggedShipping = null;
        if (b["addresses"] is JsonArray given)
        {
            addresses = new List<JsonObject>();
            foreach (var a in given)
            {
                var id = Int(a?["id"]);
                if (id == 0 || c.addresses.All(x => Int(x["id"]) != id)) id = NextId();
                if (Bool(a?["default_billing"])) flaggedBilling = id.ToString(Inv);
                if (Bool(a?["default_shipping"])) flaggedShipping = id.ToString(Inv);
                addresses.Add(CustomerAddress(FlatAddress(a), id, c.id));
            }
        }
        string Pick(string asked, string flagged, string current)
        {
            foreach (var id in new[] { asked, flagged, current })
                if (id != null && addresses.Any(a => a["id"].ToString() == id)) return id;
            return null;
        }
        c.default_billing = Pick(Str(b["default_billing"]), flaggedBilling, c.default_billing);
        c.default_shipping = Pick(Str(b["default_shipping"]), flaggedShipping, c.default_shipping);
        c.addresses = addresses;
        c.email = email;
        c.firstname = firstname;
        c.lastname = lastname;
        if (b["extension_attributes"]?["is_subscribed"] is JsonNode subscribed) c.is_subscribed = Bool(subscribed);
        return c;
    }

    public void ChangePassword(Customer c, JsonNode body)
    {
        if (Str(body?["currentPassword"]) != c.password) throw new StoreError(401, "The password doesn't match this account. Verify the password and try again.");
        c.password = NewPassword(body["newPassword"]);
    }

    /// <summary>
    /// Only a length of at least 8 is checked, unlike Magento, which by default also requires
    /// several character classes (such as lower case, upper case, digits and symbols) to appear.
    /// </summary>
    static string NewPassword(JsonNode node)
    {
        var password = Str(node) ?? "";
        return password.Length >= 8 ? password : throw new StoreError(400, "The password needs at least 8 characters. Create a new password and try again.");
    }

    /// <summary>
    /// Nothing is sent and no reset token is made, unlike Magento, which emails a reset link; only
    /// the unknown-email 404 is imitated.
    /// </summary>
    public void RequestPasswordReset(JsonNode body)
    {
        var email = Str(body?["email"]);
        if (CustomerByEmail(email) == null) throw new StoreError(404, $"No such entity with email = {email}, websiteId = {Int(body?["websiteId"], 1)}");
    }
    #endregion

    #region carts
    public Cart NewCart(int? customerId)
    {
        var cart = new Cart { id = NextId(), customer_id = customerId, masked_id = customerId == null ? Guid.NewGuid().ToString("N") : null };
        Carts.Add(cart);
        return cart;
    }

    public Cart GuestCart(string maskedId) =>
        Carts.FirstOrDefault(c => c.is_active && c.masked_id == maskedId) ?? throw new StoreError(404, $"No such entity with cartId = {maskedId}");

    public Cart CartById(int id) =>
        Carts.FirstOrDefault(c => c.is_active && c.id == id) ?? throw new StoreError(404, $"No such entity with cartId = {id}");

    public Cart CustomerCart(Customer customer, bool create = false) =>
        Carts.FirstOrDefault(c => c.is_active && c.customer_id == customer.id)
        ?? (create ? NewCart(customer.id) : throw new StoreError(404, "Current customer does not have an active cart."));

    // A cart line from a cartItem body: sku and qty, plus the chosen selections for a bundle.
    public CartLine NewLine(JsonNode cartItem)
    {
        if (cartItem == null) throw Required("cartItem");
        var product = ProductBySku(Str(cartItem["sku"]));
        var line = new CartLine { item_id = NextId(), product = product, qty = Math.Max(Int(cartItem["qty"], 1), 1) };
        if (product.type_id != "bundle") return line;
        var options = cartItem["product_option"]?["extension_attributes"]?["bundle_options"] as JsonArray;
        if (options == null || options.Count == 0) throw new StoreError(400, "Please specify product option(s).");
        foreach (var o in options)
        {
            var option = product.bundle_options.FirstOrDefault(b => b.option_id == Int(o?["option_id"])) ?? throw new StoreError(400, "Please specify product option(s).");
            var selections = (o["option_selections"] as JsonArray)?.Select(s => Int(s)).ToList() ?? new List<int>();
            if (selections.Count == 0 || selections.Any(s => option.links.All(l => l.id != s))) throw new StoreError(400, "Please specify product option(s).");
            line.choices.Add(new BundleChoice { option_id = option.option_id, option_qty = Math.Max(Int(o["option_qty"], 1), 1), selections = selections });
        }
        return line;
    }

    // The simple products a line takes from stock, and how many of each per unit of the line.
    public IEnumerable<(Product product, int qty)> Parts(CartLine l)
    {
        if (l.product.type_id != "bundle") return new[] { (l.product, 1) };
        return l.choices.SelectMany(c => c.selections.Select(s =>
            (ProductBySku(l.product.bundle_options.First(o => o.option_id == c.option_id).links.First(k => k.id == s).sku), c.option_qty)));
    }

    public double UnitPrice(CartLine l) => R(l.product.type_id == "bundle" ? Parts(l).Sum(p => p.product.FinalPrice * p.qty) : l.product.FinalPrice);

    public string LineSku(CartLine l) => l.product.type_id == "bundle" ? l.product.sku + "-" + string.Join("-", Parts(l).Select(p => p.product.sku)) : l.product.sku;

    public bool StockShort(IEnumerable<CartLine> lines)
    {
        var need = new Dictionary<Product, int>();
        foreach (var l in lines)
            foreach (var (product, qty) in Parts(l))
                need[product] = need.GetValueOrDefault(product) + qty * l.qty;
        return need.Any(n => n.Value > n.Key.qty);
    }

    JsonObject BundleOptionJson(CartLine l) => new()
    {
        ["extension_attributes"] = new JsonObject
        {
            ["bundle_options"] = Array(l.choices, c => new JsonObject
            {
                ["option_id"] = c.option_id, ["option_qty"] = c.option_qty, ["option_selections"] = Array(c.selections, s => s)
            })
        }
    };

    public JsonObject ItemJson(Cart cart, CartLine l)
    {
        var o = new JsonObject
        {
            ["item_id"] = l.item_id, ["sku"] = LineSku(l), ["qty"] = l.qty, ["name"] = l.product.name, ["price"] = UnitPrice(l),
            ["product_type"] = l.product.type_id, ["quote_id"] = cart.masked_id ?? cart.id.ToString(Inv)
        };
        if (l.product.type_id == "bundle") o["product_option"] = BundleOptionJson(l);
        return o;
    }

    // The same product with the same bundle choices adds to its line.
    public CartLine AddItem(Cart cart, JsonNode cartItem)
    {
        var added = NewLine(cartItem);
        var line = cart.lines.FirstOrDefault(l => l.product == added.product && l.ChoiceKey == added.ChoiceKey);
        if (line == null) cart.lines.Add(line = added);
        else line.qty += added.qty;
        if (StockShort(cart.lines))
        {
            if (line == added) cart.lines.Remove(added);
            else line.qty -= added.qty;
            throw new StoreError(400, NotAvailable);
        }
        return line;
    }

    CartLine Line(Cart cart, int itemId) =>
        cart.lines.FirstOrDefault(l => l.item_id == itemId) ?? throw new StoreError(404, $"The {cart.id} Cart doesn't contain the {itemId} item.");

    public CartLine UpdateItem(Cart cart, int itemId, int qty)
    {
        var line = Line(cart, itemId);
        if (qty <= 0) throw new StoreError(400, "The qty value is required to update quote item.");
        var old = line.qty;
        line.qty = qty;
        if (StockShort(cart.lines)) { line.qty = old; throw new StoreError(400, NotAvailable); }
        return line;
    }

    public void DeleteItem(Cart cart, int itemId) => cart.lines.Remove(Line(cart, itemId));

    /// <summary>
    /// A coupon here is just a percent taken off each row, with no conditions, dates or usage
    /// limits, unlike Magento cart price rules, which apply these before a code is accepted.
    /// </summary>
    public void ApplyCoupon(Cart cart, string code)
    {
        if (cart.lines.Count == 0) throw new StoreError(404, $"The \"{cart.id}\" Cart doesn't contain products.");
        // As Magento does, an unknown code clears the applied coupon before it is refused.
        cart.coupon = Data.coupons.FirstOrDefault(c => string.Equals(c.code, code, StringComparison.OrdinalIgnoreCase));
        if (cart.coupon == null) throw new StoreError(404, "The coupon code isn't valid. Verify the code and try again.");
    }

    /// <summary>
    /// Tax is always zero in this stub and in every total built from these sums, unlike Magento,
    /// which applies its tax rules to items and shipping.
    /// </summary>
    public (double subtotal, double discount, double shipping, double grand, int qty) Sums(Cart cart)
    {
        var percent = cart.coupon?.discount_percent ?? 0;
        double subtotal = 0, discount = 0;
        foreach (var l in cart.lines)
        {
            var (_, row, off) = LineSums(l, percent);
            subtotal += row;
            discount += off;
        }
        var shipping = cart.carrier != null && cart.lines.Count > 0 ? cart.carrier.price : 0;
        return (R(subtotal), R(discount), shipping, R(subtotal - discount + shipping), cart.lines.Sum(l => l.qty));
    }

    // A line's unit price, row total and coupon discount.
    (double price, double row, double off) LineSums(CartLine l, double percent)
    {
        var price = UnitPrice(l);
        var row = R(price * l.qty);
        return (price, row, R(row * percent / 100));
    }

    public JsonObject TotalsJson(Cart cart)
    {
        var (subtotal, discount, shipping, grand, qty) = Sums(cart);
        var percent = cart.coupon?.discount_percent ?? 0;
        var items = Array(cart.lines, l =>
        {
            var (price, row, off) = LineSums(l, percent);
            var options = l.product.type_id != "bundle" ? "[]"
                : JsonSerializer.Serialize(l.choices.Select(c => new { label = l.product.bundle_options.First(o => o.option_id == c.option_id).title, value = string.Join(", ", Parts(new CartLine { product = l.product, choices = new() { c } }).Select(p => p.product.name)) }));
            return new JsonObject
            {
                ["item_id"] = l.item_id, ["price"] = price, ["base_price"] = price, ["qty"] = l.qty, ["row_total"] = row, ["base_row_total"] = row,
                ["row_total_with_discount"] = R(row - off), ["tax_amount"] = 0, ["base_tax_amount"] = 0, ["tax_percent"] = 0,
                ["discount_amount"] = off, ["base_discount_amount"] = off, ["discount_percent"] = percent,
                ["price_incl_tax"] = price, ["base_price_incl_tax"] = price, ["row_total_incl_tax"] = row, ["base_row_total_incl_tax"] = row,
                ["options"] = options, ["weee_tax_applied_amount"] = null, ["weee_tax_applied"] = null, ["name"] = l.product.name
            };
        });
        var minus = discount == 0 ? 0 : -discount;
        var segments = new JsonArray(new JsonObject { ["code"] = "subtotal", ["title"] = "Subtotal", ["value"] = subtotal });
        if (cart.carrier != null) segments.Add(new JsonObject { ["code"] = "shipping", ["title"] = $"Shipping & Handling ({cart.carrier.carrier_title} - {cart.carrier.method_title})", ["value"] = shipping });
        if (cart.coupon != null) segments.Add(new JsonObject { ["code"] = "discount", ["title"] = $"Discount ({cart.coupon.code})", ["value"] = minus });
        segments.Add(new JsonObject { ["code"] = "tax", ["title"] = "Tax", ["value"] = 0, ["extension_attributes"] = new JsonObject { ["tax_grandtotal_details"] = new JsonArray() } });
        segments.Add(new JsonObject { ["code"] = "grand_total", ["title"] = "Grand Total", ["value"] = grand, ["area"] = "footer" });
        return new JsonObject
        {
            ["grand_total"] = grand, ["base_grand_total"] = grand, ["subtotal"] = subtotal, ["base_subtotal"] = subtotal,
            ["discount_amount"] = minus, ["base_discount_amount"] = minus,
            ["subtotal_with_discount"] = R(subtotal - discount), ["base_subtotal_with_discount"] = R(subtotal - discount),
            ["shipping_amount"] = shipping, ["base_shipping_amount"] = shipping, ["shipping_discount_amount"] = 0, ["base_shipping_discount_amount"] = 0,
            ["tax_amount"] = 0, ["base_tax_amount"] = 0, ["weee_tax_applied_amount"] = null, ["shipping_tax_amount"] = 0, ["base_shipping_tax_amount"] = 0,
            ["subtotal_incl_tax"] = subtotal, ["shipping_incl_tax"] = shipping, ["base_shipping_incl_tax"] = shipping,
            ["base_currency_code"] = Data.currency, ["quote_currency_code"] = Data.currency, ["coupon_code"] = cart.coupon?.code,
            ["items_qty"] = qty, ["items"] = items, ["total_segments"] = segments
        };
    }

    // billing-address: answers the address id; useForShipping also makes it the shipping address.
    public int SetBilling(Cart cart, JsonNode body)
    {
        // The id returned is a fresh NextId value on every call, not an id stored with the cart's
        // billing address, unlike Magento, which answers the quote's billing address id and keeps
        // it stable across calls.
        cart.billing_address = FlatAddress(body?["address"] ?? throw Required("address"));
        if (Bool(body["useForShipping"])) cart.shipping_address = cart.billing_address;
        return NextId();
    }

    /// <summary>
    /// Every carrier is offered at its fixed price whatever the address, weight or items, unlike
    /// Magento, which asks each enabled carrier to compute rates for the shipping address.
    /// </summary>
    public JsonArray ShippingMethods(Cart cart)
    {
        if (cart.shipping_address == null) throw new StoreError(400, "The shipping address is missing. Set the address and try again.");
        return cart.lines.Count == 0 ? new JsonArray() : Array(Data.carriers, c => new JsonObject
        {
            ["carrier_code"] = c.carrier_code, ["method_code"] = c.method_code, ["carrier_title"] = c.carrier_title, ["method_title"] = c.method_title,
            ["amount"] = c.price, ["base_amount"] = c.price, ["available"] = true, ["error_message"] = "", ["price_excl_tax"] = c.price, ["price_incl_tax"] = c.price
        });
    }

    /// <summary>
    /// Here the totals answer the shipping address only to set it; no tax or rate is worked out
    /// from it, unlike Magento, where the address can change the carrier price and tax.
    /// </summary>
    public JsonObject SetShipping(Cart cart, JsonNode body)
    {
        var info = body?["addressInformation"] ?? throw Required("addressInformation");
        if (cart.lines.Count == 0) throw new StoreError(400, $"The shipping method can't be set for an empty cart. Add an item to cart and try again.");
        string carrier = Str(info["shipping_carrier_code"]), method = Str(info["shipping_method_code"]);
        if (string.IsNullOrEmpty(carrier) || string.IsNullOrEmpty(method)) throw new StoreError(400, "The shipping method is missing. Select the shipping method and try again.");
        var found = Data.carriers.FirstOrDefault(c => c.carrier_code == carrier && c.method_code == method) ?? throw new StoreError(400, $"Carrier with such method not found: {carrier}, {method}");
        cart.shipping_address = FlatAddress(info["shipping_address"] ?? throw Required("shipping_address"));
        cart.billing_address ??= cart.shipping_address;
        cart.carrier = found;
        return new JsonObject
        {
            ["payment_methods"] = Array(Data.payment_methods, m => new JsonObject { ["code"] = m.code, ["title"] = m.title }),
            ["totals"] = TotalsJson(cart)
        };
    }
    #endregion

    #region orders
    public JsonObject Order(int id) =>
        Orders.FirstOrDefault(o => Int(o["entity_id"]) == id) ?? throw new StoreError(404, "The entity that was requested doesn't exist. Verify the entity and try again.");

    public static void AddHistory(JsonObject order, string comment, string createdAt = null) =>
        ((JsonArray)order["status_histories"]).Add(new JsonObject
        {
            ["comment"] = comment, ["created_at"] = createdAt ?? Now(), ["entity_id"] = ((JsonArray)order["status_histories"]).Count + 1, ["entity_name"] = "order",
            ["is_customer_notified"] = 0, ["is_visible_on_front"] = 0, ["parent_id"] = order["entity_id"]?.DeepClone(), ["status"] = order["status"]?.DeepClone()
        });

    // payment-information: places the order from the cart, takes the products from stock and closes the cart.
    public JsonObject PlaceOrder(Cart cart, Customer customer, JsonNode body)
    {
        if (cart.lines.Count == 0) throw new StoreError(400, "The cart is empty. Add products and try again.");
        var method = Data.payment_methods.FirstOrDefault(m => m.code == Str(body?["paymentMethod"]?["method"])) ?? throw new StoreError(400, "The requested Payment Method is not available.");
        if (cart.carrier == null || cart.shipping_address == null) throw new StoreError(400, "The shipping method is missing. Select the shipping method and try again.");
        var email = customer?.email ?? Str(body["email"]) ?? Str(cart.billing_address?["email"]);
        if (string.IsNullOrWhiteSpace(email)) throw Required("email");
        if (StockShort(cart.lines)) throw new StoreError(400, NotAvailable);
        foreach (var l in cart.lines)
            foreach (var (product, qty) in Parts(l))
            {
                product.qty -= qty * l.qty;
                if (product.custom_attributes.ContainsKey("ordered_qty")) product.custom_attributes["ordered_qty"] = (Int(product.custom_attributes["ordered_qty"]) + qty * l.qty).ToString(Inv);
            }
        var order = BuildOrder(cart, email, customer, method, method.order_status ?? "pending", Orders.Select(o => Int(o["entity_id"])).DefaultIfEmpty(0).Max() + 1, Now());
        Orders.Add(order);
        cart.is_active = false;
        return order;
    }

    public JsonObject BuildOrder(Cart cart, string email, Customer customer, PaymentMethod method, string status, int id, string createdAt)
    {
        var (subtotal, discount, shipping, grand, qty) = Sums(cart);
        var items = new JsonArray();
        foreach (var l in cart.lines)
        {
            var (price, row, _) = LineSums(l, 0);
            var parent = new JsonObject
            {
                ["item_id"] = NextId(), ["order_id"] = id, ["product_id"] = l.product.id, ["sku"] = LineSku(l), ["name"] = l.product.name,
                ["product_type"] = l.product.type_id, ["qty_ordered"] = l.qty, ["price"] = price, ["base_price"] = price,
                ["row_total"] = row, ["base_row_total"] = row
            };
            if (l.product.type_id == "bundle") parent["product_option"] = BundleOptionJson(l);
            items.Add(parent);
            if (l.product.type_id == "bundle")
                foreach (var (product, each) in Parts(l))
                    items.Add(new JsonObject
                    {
                        ["item_id"] = NextId(), ["order_id"] = id, ["product_id"] = product.id, ["sku"] = product.sku, ["name"] = product.name,
                        ["product_type"] = product.type_id, ["qty_ordered"] = each * l.qty, ["price"] = product.FinalPrice, ["base_price"] = product.FinalPrice,
                        ["row_total"] = R(product.FinalPrice * each * l.qty), ["base_row_total"] = R(product.FinalPrice * each * l.qty), ["parent_item"] = parent.DeepClone()
                    });
        }
        var billing = (JsonObject)(cart.billing_address ?? cart.shipping_address).DeepClone();
        billing["email"] ??= email;
        billing["address_type"] = "billing";
        billing["entity_id"] = NextId();
        billing["parent_id"] = id;
        var shippingAddress = (JsonObject)cart.shipping_address.DeepClone();
        shippingAddress["address_type"] = "shipping";
        var state = status is "pending" ? "new" : status is "complete" or "processing" or "canceled" or "closed" ? status : "pending_payment";
        var order = new JsonObject
        {
            ["entity_id"] = id, ["increment_id"] = id.ToString("D9", Inv), ["state"] = state, ["status"] = status,
            ["created_at"] = createdAt, ["updated_at"] = createdAt, ["customer_id"] = customer?.id, ["customer_is_guest"] = customer == null ? 1 : 0,
            ["customer_email"] = email, ["customer_firstname"] = customer?.firstname ?? Str(billing["firstname"]), ["customer_lastname"] = customer?.lastname ?? Str(billing["lastname"]),
            ["base_currency_code"] = Data.currency, ["order_currency_code"] = Data.currency, ["global_currency_code"] = Data.currency, ["store_currency_code"] = Data.currency,
            ["base_subtotal"] = subtotal, ["subtotal"] = subtotal, ["base_discount_amount"] = discount == 0 ? 0 : -discount, ["discount_amount"] = discount == 0 ? 0 : -discount,
            ["coupon_code"] = cart.coupon?.code, ["base_shipping_amount"] = shipping, ["shipping_amount"] = shipping,
            ["shipping_description"] = $"{cart.carrier.carrier_title} - {cart.carrier.method_title}", ["base_tax_amount"] = 0, ["tax_amount"] = 0,
            ["base_grand_total"] = grand, ["grand_total"] = grand, ["base_total_due"] = grand, ["total_due"] = grand, ["total_qty_ordered"] = qty, ["total_item_count"] = cart.lines.Count,
            ["items"] = items, ["billing_address"] = billing,
            ["payment"] = new JsonObject
            {
                ["method"] = method.code, ["base_shipping_amount"] = shipping, ["shipping_amount"] = shipping, ["amount_ordered"] = grand,
                ["base_amount_ordered"] = grand, ["additional_information"] = new JsonArray(method.title)
            },
            ["status_histories"] = new JsonArray(),
            ["extension_attributes"] = new JsonObject
            {
                ["shipping_assignments"] = new JsonArray(new JsonObject
                {
                    ["shipping"] = new JsonObject
                    {
                        ["address"] = shippingAddress, ["method"] = cart.carrier.carrier_code + "_" + cart.carrier.method_code,
                        ["total"] = new JsonObject { ["base_shipping_amount"] = shipping, ["shipping_amount"] = shipping }
                    }
                })
            }
        };
        return order;
    }

    // reorder/{id}: the order's items go into the customer's cart again (those out of stock are left out).
    public void Reorder(Customer customer, int orderId)
    {
        var order = Order(orderId);
        if (Int(order["customer_id"]) != customer.id) throw new StoreError(404, "The entity that was requested doesn't exist. Verify the entity and try again.");
        var cart = CustomerCart(customer, create: true);
        // Items that cannot be added are skipped silently and nothing about them is returned,
        // unlike Magento's reorder endpoint, which reports the errors for the items it could not
        // add.
        foreach (var item in ((JsonArray)order["items"]).Where(i => i["parent_item"] == null))
        {
            var product = Data.products.FirstOrDefault(p => p.id == Int(item["product_id"]));
            if (product == null) continue;
            try { AddItem(cart, new JsonObject { ["sku"] = product.sku, ["qty"] = Int(item["qty_ordered"]), ["product_option"] = item["product_option"]?.DeepClone() }); }
            catch (StoreError) { }
        }
    }

    // The order a gateway's redirect call is about: the newest one still waiting for that payment.
    public JsonObject AwaitingPayment(string method) =>
        Orders.LastOrDefault(o => AwaitsPayment(o, method));

    public static bool AwaitsPayment(JsonObject order, string method) =>
        Str(order["status"]) == "pending_payment" && Str(order["payment"]?["method"]) == method;

    // The gateway's answer for an order: paid moves it to processing, unpaid cancels it and puts the products back.
    public void SettlePayment(JsonObject order, bool paid)
    {
        var status = paid ? "processing" : "canceled";
        order["status"] = status;
        order["state"] = status;
        order["updated_at"] = Now();
        AddHistory(order, paid ? "Result: CAPTURED" : "Result: NOT CAPTURED");
        if (paid) return;
        foreach (var item in ((JsonArray)order["items"]).Where(i => Str(i["product_type"]) == "simple"))
        {
            var product = Data.products.FirstOrDefault(p => p.id == Int(item["product_id"]));
            if (product != null) product.qty += Int(item["qty_ordered"]);
        }
    }
    #endregion
}
