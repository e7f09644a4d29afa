/*
 * Takes the app from a one-item cart through checkout, as a guest and as a signed-in customer,
 * then checks the screens and, for placed orders, the store's order list read through its REST API
 * as the admin. Each test builds its commands with Steps: ToCheckout reaches the checkout page,
 * then SignInAtCheckout or GuestAddress follows. Payment outcomes are set beforehand on static
 * MagentoServerApp flags, which the fixture clears only when the class finishes. The assertions
 * expect a 10.50 item and 20.00 flat-rate shipping, so a guest total is 30.50.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using MagentoServer;
using Xunit;

namespace evderel.Tests
{
    // J14-J16: checkout from the cart (guest and customer), the address form, coupon, placing the
    // order, web payment.
    public class CheckoutTests : IClassFixture<AppRun>
    {
        // First start: English, the first home product into the cart, the cart, its checkout.
        static readonly string[] ToCheckout = { "tap lang_en", "tap 9", "tap 7", "tap Pay Now" };

        static readonly string[] SignInAtCheckout =
            { "tap Log in here", "type Email = sara@shop.example", "type Password = Sara1234", "tap Login" };

        /// <summary>
        /// Opens the guest address form and fills every field but email, which the tests type next.
        /// </summary>
        static readonly string[] GuestAddress =
        {
            "tap View / Edit", "type Enter your first name = Ali", "type Enter your last name = Saleh",
            "type Enter your phone number = 99887766", "pick Select State/Province = Hawalli",
            "type Address = Block 3, Street 7", "type Enter your city = Hawalli"
        };

        readonly AppRun _run;

        public CheckoutTests(AppRun run)
        {
            _run = run;
        }

        /// <summary>
        /// Flattens the command groups in order, so Steps(ToCheckout, GuestAddress, extra) types
        /// all of ToCheckout first.
        /// </summary>
        static string[] Steps(params string[][] parts) => parts.SelectMany(p => p).ToArray();

        [Fact]
        public void GuestFillsTheAddressFormAndSeesTheAddressShippingPaymentAndTotals()
        {
            // "tap update" and "tap Update" are two separate commands to After, whose search is
            // case-sensitive: the first, sent before the email is typed, is refused and keeps the
            // typed fields, and the second saves.
            var run = _run.StartFresh(Steps(ToCheckout, GuestAddress, new[]
            {
                "tap update", "tap OK", "type Enter your email = ali@mail.example", "tap Update",
                "pick Select Shipping Method = Flat Rate - Fixed", "pick Payment Method = Cash On Delivery"
            }));

            var checkout = AppRun.After(run, "tap Pay Now");
            Assert.Contains("Log in here", checkout);
            Assert.Contains("Please enter your address", checkout);
            var form = AppRun.After(run, "tap View / Edit");
            Assert.Contains("[Enter your email]", form);
            Assert.Contains("Select Country: Kuwait", form);
            Assert.Contains("00965", form);
            var withoutEmail = AppRun.After(run, "tap update");
            Assert.Contains("Please fill in all required fields.", withoutEmail);
            Assert.Contains("Saleh", withoutEmail);
            var back = AppRun.After(run, "tap Update");
            Assert.Contains("Ali Saleh", back);
            Assert.Contains("Hawalli - Block 3, Street 7 - 00965 99887766", back);
            // Flat rate 20.00 on top of the 10.50 item gives 30.50.
            Assert.Contains("Shipping\n  20.00 SAR\n  Total\n  30.50 SAR", back);
            Assert.Contains("(button) Place Order", AppRun.After(run, "pick Payment Method"));
        }

        [Fact]
        public void CustomerAddsAnAddressWhichIsSelectedThenSelectsAnother()
        {
            // The signed-in customer already has address [2] selected; adding a new one selects it
            // as [6], and tapping the old one's text selects [2] again.
            var run = _run.StartFresh(Steps(ToCheckout, SignInAtCheckout, new[]
            {
                "tap Add New Address", "type Enter your first name = Sara", "type Enter your last name = Hamad",
                "type Enter your phone number = 66554433", "pick Select Country = Saudi Arabia",
                "pick Select State/Province = Riyadh", "type Address = King Fahd Road 12", "type Enter your city = Riyadh",
                "tap Add New", "tap OK", "tap Salmiya"
            }));

            var checkout = AppRun.After(run, "tap Login");
            Assert.Contains("icon_cart_address_selected\n    [2] Sara Hamad | KW , Salmiya", checkout);
            Assert.DoesNotContain("[Enter your email]", AppRun.After(run, "tap Add New Address"));
            // Choosing the country changes the phone prefix printed on the form.
            Assert.Contains("00966", AppRun.After(run, "pick Select Country"));
            var added = AppRun.After(run, "tap OK");
            Assert.Contains("(image) icon_cart_address\n", added);
            Assert.Contains("icon_cart_address_selected\n    [6] Sara Hamad | SA , Riyadh , Riyadh | King Fahd Road 12 , 00966 66554433", added);
            Assert.Contains("Total", added);
            var selected = AppRun.After(run, "tap Salmiya");
            Assert.Contains("icon_cart_address_selected\n    [2] Sara Hamad | KW , Salmiya", selected);
            Assert.Contains("icon_cart_address\n    [6] Sara Hamad | SA", selected);
        }

        [Fact]
        public void CouponAppliesForACustomerAnUnknownCodeIsRefusedAndAGuestIsSentToLogIn()
        {
            // As a guest, Apply Coupon leads to the login page rather than applying the code.
            var guest = _run.StartFresh(Steps(ToCheckout, GuestAddress, new[]
            {
                "type Enter your email = ali@mail.example", "tap Update", "pick Select Shipping Method = Flat Rate - Fixed",
                "type Enter code here = WELCOME10", "tap Apply Coupon"
            }));
            Assert.Contains("LOGIN", AppRun.After(guest, "tap Apply Coupon"));

            // The three coupon taps are spelled differently so After can find each: an unknown
            // code, the valid one, then the unknown one again.
            var run = _run.StartFresh(Steps(ToCheckout, SignInAtCheckout, new[]
            {
                "pick Select Shipping Method = Flat Rate - Fixed", "type Enter code here = NOPE5",
                "tap Apply Coupon", "tap OK", "type Enter code here = WELCOME10", "tap apply coupon",
                "tap OK", "type Enter code here = NOPE5", "tap APPLY COUPON"
            }));
            var refused = AppRun.After(run, "tap Apply Coupon");
            Assert.Contains("This coupon code is not valid.", refused);
            Assert.DoesNotContain("Discount", refused);
            var applied = AppRun.After(run, "tap apply coupon");
            Assert.Contains("Coupon code applied.", applied);
            // The customer's cart may hold what other tests left in it: 10 % of its subtotal.
            var subtotal = double.Parse(Regex.Match(applied, @"Apply Coupon\n  ([\d.]+) SAR").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.Contains("Discount\n  -" + (subtotal / 10).ToString("0.00", CultureInfo.InvariantCulture) + " SAR", applied);
            Assert.Contains("Total\n  " + (subtotal * 0.9 + 20).ToString("0.00", CultureInfo.InvariantCulture) + " SAR", applied);
            // A refused code drops the coupon applied before, as the server does.
            var dropped = AppRun.After(run, "tap APPLY COUPON");
            Assert.DoesNotContain("Discount", dropped);
            // Without the discount the total goes back to subtotal + 20, for example 30.50.
            Assert.Contains("Total\n  " + (subtotal + 20).ToString("0.00", CultureInfo.InvariantCulture) + " SAR", dropped);
        }

        [Fact]
        public void CashOnDeliveryPlacesTheOrderAndEmptiesTheCart()
        {
            // "tap pay now" is tapped before a payment method is chosen and must be refused; after
            // Place Order, the last "tap 7" opens the cart to show it empty.
            var run = _run.StartFresh(Steps(ToCheckout, GuestAddress, new[]
            {
                "type Enter your email = cod@mail.example", "tap Update", "tap pay now", "tap OK",
                "pick Select Shipping Method = Flat Rate - Fixed", "pick Payment Method = Cash On Delivery",
                "tap Place Order", "tap Continue Shopping", "tap 7"
            }));

            Assert.Contains("Please select a payment method.", AppRun.After(run, "tap pay now"));
            Assert.Contains("Your order has been placed successfully.", AppRun.After(run, "tap Place Order"));
            Assert.Contains("Your cart is empty", AppRun.After(run, "tap 7"));
            // Single finds the order by its guest email and fails on none or several; its grand
            // total is 10.50 + 20.00.
            var order = Orders().Single(o => o.GetProperty("customer_email").GetString() == "cod@mail.example");
            Assert.Equal("cashondelivery", order.GetProperty("payment").GetProperty("method").GetString());
            Assert.Equal(30.5, order.GetProperty("grand_total").GetDouble());
        }

        [Fact]
        public void WebPaymentUnpaidShowsTheFailurePageAndAPaidOneTheSuccessPage()
        {
            // With no payment flag set, the web payment ends unpaid; going back and tapping 1
            // shows the failure page again, and the last order with that method is canceled.
            var unpaid = _run.StartFresh(Steps(ToCheckout, SignInAtCheckout, new[]
            {
                "pick Select Shipping Method = Flat Rate - Fixed", "pick Payment Method = KNET", "tap Pay Now", "back", "tap 1"
            }));
            Assert.Contains("Sorry, your order could not be completed.", AppRun.After(unpaid, "tap Pay Now"));
            Assert.Contains("Sorry, your order could not be completed.", AppRun.After(unpaid, "tap 1"));
            Assert.Equal("canceled", Orders().Last(o => o.GetProperty("payment").GetProperty("method").GetString() == "knet").GetProperty("status").GetString());

            // Set before the second run so that its web payment is paid, which leads to the
            // success page and a processing order.
            MagentoServerApp.PayNextPayment = true;
            var paid = _run.StartFresh(Steps(ToCheckout, SignInAtCheckout, new[]
            {
                "pick Select Shipping Method = Flat Rate - Fixed", "pick Payment Method = UPayments", "tap Pay Now"
            }));
            Assert.Contains("Thank you! Your order has been placed successfully.", AppRun.After(paid, "tap Pay Now"));
            Assert.Equal("processing", Orders().Last(o => o.GetProperty("payment").GetProperty("method").GetString() == "upayments").GetProperty("status").GetString());
        }

        [Fact]
        public void AKnetPaymentTheGatewayRefusesStaysOnCheckoutWithTheFailure()
        {
            // Set before the run so the gateway refuses the payment; the app must stay on the
            // PAYMENT page and show the failure text.
            MagentoServerApp.RefuseNextPayment = true;
            var run = _run.StartFresh(Steps(ToCheckout, SignInAtCheckout, new[]
            {
                "pick Select Shipping Method = Flat Rate - Fixed", "pick Payment Method = KNET", "tap Pay Now"
            }));

            var refused = AppRun.After(run, "tap Pay Now");
            Assert.Contains("== PAYMENT ==", refused);
            Assert.Contains("fail make payment knet", refused);
        }

        // The server's orders, read as the admin.
        JsonElement[] Orders()
        {
            // Takes a new admin token on each call and returns the items array of the order list;
            // the tests pick from it with Single or Last.
            var token = _run.Rest(HttpMethod.Post, "rest/V1/integration/admin/token", "{\"username\":\"<api-user>\",\"password\":\"<api-password>\"}").Result;
            return JsonDocument.Parse(_run.Rest(HttpMethod.Get, "rest/V1/orders", null, token).Result).RootElement.GetProperty("items").EnumerateArray().ToArray();
        }
    }
}
