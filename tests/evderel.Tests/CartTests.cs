/*
 * Drives the app through the guest cart and through logging in, then checks the printed screens
 * and, through the store's REST API, the customer's cart on the server. Each class shares one
 * AppRun fixture, so one in-process store serves all its tests in turn. StartFresh wipes the app's
 * data folder to act as a new device, while Start keeps it, so a later start reuses the cart or
 * login of an earlier one. Login tests compare the customer's cart before and after the run, since
 * earlier tests may already have added to it.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace evderel.Tests
{
    // J12, J13: the guest's cart, from product detail to the cart page, kept on the server.
    public class GuestCartTests : IClassFixture<AppRun>
    {
        /// <summary>
        /// Icon characters the app prints for its buttons; tests tap them by appending them to "tap
        /// ", and Cart followed by " | n" is how a screen shows the cart count n.
        /// </summary>
        internal const string Plus = "\U000F0416";
        internal const string Minus = "\U000F0375";
        internal const string Cart = "\U000F0111";
        readonly AppRun _run;

        public GuestCartTests(AppRun run)
        {
            _run = run;
        }

        [Fact]
        public void GuestAddsTheChosenQuantityAndTheBadgeAndCartPageShowIt()
        {
            // Plus raises the detail quantity from 1 to 2 before the add, so the count shows 2 and
            // the line shows 2 × 10.500 = 21.000 SAR, which the cart page also prints as subtotal
            // and total.
            var run = _run.StartFresh("tap lang_en", "tap Acuvue Daily 30 pack", "tap " + Plus, "tap Add to Cart", "tap Go to Cart");

            var added = AppRun.After(run, "tap Add to Cart");
            Assert.Contains("Product added to cart", added);
            Assert.Contains(Cart + " | 2", added);
            var cart = AppRun.After(run, "tap Go to Cart");
            Assert.Contains("Acuvue Daily 30 pack | Quantity | 2 | 21.000 SAR", cart);
            Assert.Contains("Subtotal\n  21.00 SAR", cart);
            Assert.Contains("Total\n  21.00 SAR", cart);
        }

        [Fact]
        public void PlusMinusAndRemoveChangeTheServerCartUntilItIsEmpty()
        {
            // The first start fills the guest cart with one of each product; the next Start keeps
            // the data folder, so the app reopens with that same cart.
            _run.StartFresh("tap lang_en", "tap Acuvue Daily 30 pack", "tap Add to Cart", "tap Continue Shopping",
                "tap Ray-Ban Wayfarer", "tap Add to Cart");

            // After finds only the last of equal commands, so "show" marks the screen between the
            // two minus taps: 1 → 2 → 1, then a minus at 1.
            var run = _run.Start("tap Acuvue Daily 30 pack", "tap Go to Cart", "tap " + Plus, "tap " + Minus, "show",
                "tap " + Minus, "tap Edit My Cart", "tap DELETE_ICON");

            // With the other line at 85.00: 2 × 10.50 + 85.00 = 106.00 after plus, and 10.50 +
            // 85.00 = 95.50 after minus.
            Assert.Contains("Acuvue Daily 30 pack | Quantity | 2 | 21.000 SAR", AppRun.After(run, "tap " + Plus));
            Assert.Contains("106.00 SAR", AppRun.After(run, "tap " + Plus));
            Assert.Contains("Acuvue Daily 30 pack | Quantity | 1 | 10.500 SAR", AppRun.After(run, "show"));
            Assert.Contains("95.50 SAR", AppRun.After(run, "show"));
            // At quantity 1 minus leaves the line to the delete button.
            Assert.Contains("Acuvue Daily 30 pack | Quantity | 1 | 10.500 SAR", AppRun.After(run, "tap " + Minus));
            var removed = AppRun.After(run, "tap DELETE_ICON");
            Assert.DoesNotContain("Acuvue Daily 30 pack", removed);
            Assert.Contains("Ray-Ban Wayfarer | Quantity | 1 | 85.000 SAR", removed);
            Assert.Contains("85.00 SAR", removed);

            // A third start shows whether the deletion reached the server: only the second line
            // comes back, and deleting it empties the cart.
            var again = _run.Start("tap Acuvue Daily 30 pack", "tap Go to Cart", "tap Edit My Cart", "tap DELETE_ICON");

            Assert.Contains("Ray-Ban Wayfarer | Quantity | 1", AppRun.After(again, "tap Go to Cart"));
            var empty = AppRun.After(again, "tap DELETE_ICON");
            Assert.Contains("Your cart is empty", empty);
            Assert.DoesNotContain("Ray-Ban Wayfarer", empty);
        }

        [Fact]
        public void ContinueShoppingGoesHomeAndPayNowOpensCheckout()
        {
            var run = _run.StartFresh("tap lang_en", "tap Acuvue Daily 30 pack", "tap Add to Cart", "tap Go to Cart",
                "tap Continue Shopping", "tap " + Cart, "tap Pay Now");

            // After returns the text from the matching command up to the next prompt, so this is
            // the home screen, whose cart count still shows the one item.
            var home = AppRun.After(run, "tap Continue Shopping");
            Assert.Contains("Best Sellers", home);
            Assert.Contains(Cart + " | 1", home);
            Assert.Contains("PAYMENT", AppRun.After(run, "tap Pay Now"));
        }
    }

    // J17, J12, J30: log in (guest cart merged), the customer's cart over a restart, log out.
    public class LoginCartTests : IClassFixture<AppRun>
    {
        const string Plus = GuestCartTests.Plus;
        const string Cart = GuestCartTests.Cart;
        // The Login tab's numbered lines: its Login button, and My Account's log-out row.
        const string TabLoginButton = "tap 11";
        const string LoginViewButton = "tap 5";
        readonly AppRun _run;

        public LoginCartTests(AppRun run)
        {
            _run = run;
        }

        /// <summary>The customer's cart on the server: each line's sku and quantity, and the quantities' sum.</summary>
        (string Lines, int Count) CustomerCart()
        {
            // Each call signs in afresh for a customer token; Rest asserts success, so a refused
            // login fails the test here.
            var token = _run.Rest(HttpMethod.Post, "rest/V1/integration/customer/token", "{\"username\":\"sara@shop.example\",\"password\":\"Sara1234\"}").Result;
            // Made before reading the items, so the items request has the customer's cart to read.
            _run.Rest(HttpMethod.Post, "rest/V1/carts/mine", "", token).Wait();
            var items = JsonNode.Parse(_run.Rest(HttpMethod.Get, "rest/V1/carts/mine/items", null, token).Result).AsArray();
            // Lines joins each line as sku, "x" and quantity, comma-separated; Count sums the
            // quantities, read as double and truncated to int, so lines of 2 and 1 give 3.
            return (string.Join(",", items.Select(i => i["sku"] + "x" + i["qty"])), items.Sum(i => (int)i["qty"].GetValue<double>()));
        }

        [Fact]
        public void LoginTabLogsInAndMovesTheGuestCartIntoTheCustomersCart()
        {
            // Counted before the app runs, so the check is on the rise of 2, the quantity set with
            // Plus, whatever the cart held before.
            var before = CustomerCart();

            var run = _run.StartFresh("tap lang_en", "tap Acuvue Daily 30 pack", "tap " + Plus, "tap Add to Cart", "back",
                "tap Login", "type Email = sara@shop.example", "type Password = Sara1234", TabLoginButton);

            var account = AppRun.After(run, TabLoginButton);
            Assert.Contains("My Account", account);
            Assert.Contains("Log Out", account);
            var after = CustomerCart();
            Assert.Equal(before.Count + 2, after.Count);
            Assert.Contains("ACU-D30", after.Lines);
            Assert.Contains(Cart + " | " + after.Count, account);
        }

        [Fact]
        public void LoginViewMovesEveryGuestLineBeforeTheBadgeIsCounted()
        {
            // Two guest lines are added before signing in from the Other tab; the count read after
            // going back must equal the server's total, which it does only once every guest line
            // has been merged.
            var run = _run.StartFresh("tap lang_en", "tap Acuvue Daily 30 pack", "tap Add to Cart", "tap Continue Shopping",
                "tap Ray-Ban Wayfarer", "tap Add to Cart", "tap Continue Shopping", "tap Other", "tap Sign In",
                "type Email = sara@shop.example", "type Password = Sara1234", LoginViewButton, "back");

            var home = AppRun.After(run, "back");
            Assert.Contains("My Account", home);
            Assert.Contains("Sign Out", home);
            Assert.Contains(Cart + " | " + CustomerCart().Count, home);
        }

        [Fact]
        public void AnEmptyFieldAndAWrongPasswordAreRefused()
        {
            var run = _run.StartFresh("tap lang_en", "tap Other", "tap Sign In", LoginViewButton, "tap OK",
                "type Email = sara@shop.example", "type Password = wrong", LoginViewButton);

            // Screens index n is the screen after command n + 1: index 3 follows the first Login
            // tap with empty fields, index 7 the second, with the wrong password.
            var screens = AppRun.Screens(run);
            Assert.Contains("Please fill in all required fields.", screens[3]);
            Assert.Contains("Invalid email or password.", screens[7]);
            Assert.Contains("LOGIN", screens[7]);
            Assert.DoesNotContain("My Account", screens[7]);
        }

        [Fact]
        public async Task SignInWhileTheServerIsDownShowsTheFailureAndHidesTheProgress()
        {
            // A store of its own, stopped before the app starts.
            var down = new AppRun();
            // Starting and then stopping this store leaves ServerUrl pointing at an address that
            // no longer answers, and its own data folder keeps this run apart from the shared
            // fixture.
            await down.InitializeAsync();
            await down.DisposeAsync();

            var run = down.StartFresh("tap lang_en", "tap Login", "type Email = sara@shop.example", "type Password = Sara1234", TabLoginButton,
                "tap OK", "tap Other", "tap Sign In", "type Email = sara@shop.example", "type Password = Sara1234", LoginViewButton);

            foreach (var screen in new[] { AppRun.After(run, TabLoginButton), AppRun.After(run, LoginViewButton) })
            {
                Assert.Contains("Connection refused", screen);
                Assert.DoesNotContain("Loading...", screen);
            }
        }

        [Fact]
        public void CustomersAdditionGoesToTheirCartAndStaysOverARestart()
        {
            // The first start signs in; the next Start keeps the data folder, so the app runs as
            // the same customer and the addition goes to that customer's server cart.
            _run.StartFresh("tap lang_en", "tap Login", "type Email = sara@shop.example", "type Password = Sara1234", TabLoginButton);
            var before = CustomerCart();

            var run = _run.Start("tap Titanium Frame Men", "tap Add to Cart");

            var after = CustomerCart();
            Assert.Equal(before.Count + 1, after.Count);
            Assert.Contains(Cart + " | " + after.Count, AppRun.After(run, "tap Add to Cart"));

            var restart = _run.Start("tap " + Cart);

            // The text before the first "> tap" is what the app prints on launch, so My Account
            // there shows the login outlived the restart.
            Assert.Contains("My Account", restart.Substring(0, restart.IndexOf("> tap")));
            Assert.Contains("Titanium Frame Men | Quantity |", AppRun.After(restart, "tap " + Cart));
        }

        [Fact]
        public void LogOutFromMyAccountAndFromTheOtherTabReturnsToGuest()
        {
            // Two log-outs in one run: from My Account, then, after signing in again, from the
            // Other tab; each must bring back the Login tab entry and drop the cart count.
            var run = _run.StartFresh("tap lang_en", "tap Login", "type Email = sara@shop.example", "type Password = Sara1234", TabLoginButton,
                "tap Log Out", "tap OK", "tap Other", "tap Sign In", "type Email = sara@shop.example", "type Password = Sara1234",
                LoginViewButton, "back", "tap Sign Out");

            var first = AppRun.After(run, "tap Log Out");
            Assert.Contains("You have been logged out.", first);
            Assert.Contains("[4] Login", first);
            Assert.DoesNotContain(Cart + " |", first);
            Assert.Contains("Sign Out", AppRun.After(run, "back"));
            var second = AppRun.After(run, "tap Sign Out");
            Assert.Contains("You have been logged out.", second);
            Assert.Contains("[4] Login", second);
            Assert.Contains("Sign In", second);
            Assert.DoesNotContain(Cart + " |", second);

            // A new start still showing the email field shows the log-out was stored, not only
            // displayed.
            var restart = _run.Start("tap Login");
            Assert.Contains("Email Address", AppRun.After(restart, "tap Login"));
        }
    }
}
