/*
 * Checks the signed-in customer's order screens: current orders and history split by status, order
 * details, shipment tracking, and reorder. Each test starts a new device and signs in through
 * SignedIn. Tests that need data the server lacks first create it through AppRun.Rest, which calls
 * the server's REST API directly. The reorder test also reads the server's cart back through that
 * API. The expected text assumes the shared customer's order 2 is still processing and order 1 is
 * complete.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace evderel.Tests
{
    // J23-J25: the signed-in customer's current orders and history, order details, tracking and reorder.
    public class OrderTests : IClassFixture<AppRun>
    {
        readonly AppRun _run;

        public OrderTests(AppRun run)
        {
            _run = run;
        }

        /// <summary>
        /// A new device: English, then sign in on the Login tab (its button is [11]), then the commands.
        /// </summary>
        string SignedIn(string email, string password, params string[] commands)
        {
            // The caller's commands run after the five sign-in steps, so whatever they open is
            // reached as the signed-in customer.
            return _run.StartFresh(new[] { "tap lang_en", "tap Login", "type Email = " + email, "type Enter your password = " + password, "tap 11" }
                .Concat(commands).ToArray());
        }

        async Task<string> NewCustomer(string email)
        {
            // Creates the account with a fixed password that SignedIn later uses, then returns the
            // body of the customer token request.
            await _run.Rest(HttpMethod.Post, "rest/V1/customers", "{\"customer\":{\"email\":\"" + email + "\",\"firstname\":\"Omar\",\"lastname\":\"Ali\"},\"password\":\"Omar1234\"}");
            return await _run.Rest(HttpMethod.Post, "rest/V1/integration/customer/token", "{\"username\":\"" + email + "\",\"password\":\"Omar1234\"}");
        }

        [Fact]
        public void CurrentOrdersAndHistoryListTheCustomersOrdersByStatus()
        {
            var run = SignedIn("sara@shop.example", "Sara1234", "tap Current Orders", "back", "tap Order History");

            // Orders still in progress appear only under Current Orders and finished ones only
            // under Order History, so each list is checked for the other's order as well.
            var current = AppRun.After(run, "tap Current Orders");
            Assert.Contains("#000000002 | 130 SAR | Status: | processing | 2025-06-01", current);
            Assert.DoesNotContain("#000000001", current);
            var history = AppRun.After(run, "tap Order History");
            Assert.Contains("#000000001 | 62 SAR | Status: | complete | 2024-11-02", history);
            Assert.DoesNotContain("#000000002", history);
        }

        [Fact]
        public async Task ACustomerWithoutOrdersSeesTheEmptyMessage()
        {
            // A separate email for this customer guarantees an account with no orders.
            await NewCustomer("empty@shop.example");

            var run = SignedIn("empty@shop.example", "Omar1234", "tap Current Orders", "back", "tap Order History");

            // Both lists show the empty message rather than a blank screen.
            Assert.Contains("No items found", AppRun.After(run, "tap Current Orders"));
            Assert.Contains("No items found", AppRun.After(run, "tap Order History"));
        }

        [Fact]
        public void ViewOrderShowsItsItemsAddressPaymentAndTotals()
        {
            var run = SignedIn("sara@shop.example", "Sara1234", "tap Current Orders", "tap View Order");

            // View Order opens the order listed under Current Orders, order 2.
            var details = AppRun.After(run, "tap View Order");
            Assert.Contains("ORDER DETAILS", details);
            Assert.Contains("Ray-Ban Wayfarer | Price: | 85 SAR | Quantity | 1", details);
            Assert.Contains("Acuvue Oasys Monthly (left and right eye) (Acuvue Oasys -1.00) | Price: | 15 SAR", details);
            Assert.Contains("Sara Hamad", details);
            Assert.Contains("knet", details);
            // Carriage returns are removed so the check holds whether lines end in \r\n or \n. The
            // totals add up as 115 subtotal plus 15 shipping = 130.
            Assert.Contains("Shipping\n  15 SAR\n  Subtotal\n  115 SAR\n  Total\n  130 SAR", details.Replace("\r", ""));
        }

        [Fact]
        public void TrackMyOrderShowsTheOrdersShipment()
        {
            var run = SignedIn("sara@shop.example", "Sara1234", "tap Current Orders", "tap Track My Order");

            var tracking = AppRun.After(run, "tap Track My Order");
            Assert.Contains("Track My Order", tracking);
            // The first shipment has a carrier and a time. The second has no track, so its line
            // ends right after "Carrier:".
            Assert.Contains("#2 | Carrier: | Aramex | 2025-06-03 16:20:00", tracking);
            // The order's second shipment has no track yet.
            Assert.Contains("#2 | Carrier:\n", tracking);
            // "Loading..." must be gone, showing the screen was read after the tracking data
            // arrived.
            Assert.DoesNotContain("Loading...", tracking);
        }

        [Fact]
        public async Task APlacedOrderShowsInCurrentOrdersAndWithoutAShipmentHasNoTracking()
        {
            var token = await NewCustomer("new@shop.example");
            // Creates a cart, adds one item, sets a flat-rate shipping address, then pays cash on
            // delivery. Every call carries the new customer's token.
            var cart = await _run.Rest(HttpMethod.Post, "rest/V1/carts/mine", "", token);
            // 10.50 and 20.00 shipping: the amount due has a fraction, as money amounts usually do.
            await _run.Rest(HttpMethod.Post, "rest/V1/carts/mine/items", "{\"cartItem\":{\"sku\":\"ACU-D30\",\"qty\":1,\"quote_id\":\"" + cart + "\"}}", token);
            await _run.Rest(HttpMethod.Post, "rest/V1/carts/mine/shipping-information", "{\"addressInformation\":{\"shipping_address\":{\"firstname\":\"Omar\",\"lastname\":\"Ali\"," +
                "\"city\":\"Salmiya\",\"telephone\":\"55500000\",\"street\":[\"Block 1\"],\"country_id\":\"KW\"},\"shipping_carrier_code\":\"flatrate\",\"shipping_method_code\":\"flatrate\"}}", token);
            // The response is the new order's id, e.g. "3", which the list shows padded to nine
            // digits as #000000003.
            var order = await _run.Rest(HttpMethod.Post, "rest/V1/carts/mine/payment-information", "{\"paymentMethod\":{\"method\":\"cashondelivery\"}}", token);

            var run = SignedIn("new@shop.example", "Omar1234", "tap Current Orders", "tap Track My Order");

            // 10.50 plus 20.00 shipping shows as 30.5 SAR, with the trailing zero dropped.
            Assert.Contains("#" + order.PadLeft(9, '0') + " | 30.5 SAR | Status: | pending", AppRun.After(run, "tap Current Orders"));
            var tracking = AppRun.After(run, "tap Track My Order");
            // An order without a shipment shows an alert and no carrier lines.
            Assert.Contains("(alert) No tracking information is available for this order yet.", tracking);
            Assert.DoesNotContain("Carrier:", tracking);
        }

        [Fact]
        public async Task ReorderPutsTheOrdersItemsInTheCartAndOpensIt()
        {
            var run = SignedIn("sara@shop.example", "Sara1234", "tap Order History", "tap Reorder");

            var cart = AppRun.After(run, "tap Reorder");
            Assert.Contains("Acuvue Monthly 6 pack | Quantity | 2", cart);
            Assert.Contains("Lens Solution 360 ml | Quantity | 1", cart);
            // A new token is fetched to read the customer's cart on the server, so the check
            // covers the server's cart and not only the screen.
            var token = await _run.Rest(HttpMethod.Post, "rest/V1/integration/customer/token", "{\"username\":\"sara@shop.example\",\"password\":\"Sara1234\"}");
            var items = await _run.Rest(HttpMethod.Get, "rest/V1/carts/mine/items", null, token);
            Assert.Contains("\"sku\":\"ACU-M6\",\"qty\":2", items);
            Assert.Contains("\"sku\":\"SOL-360\",\"qty\":1", items);
        }
    }
}
