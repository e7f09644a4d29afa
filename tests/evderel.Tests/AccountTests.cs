/*
 * Drives the app's account screens through AppRun, starting from the Login tab, and checks each
 * outcome in two places: in the text of the screens the commands produce, and in what the server
 * keeps, read back through its REST customer endpoints. Setup uses the same REST endpoints in the
 * other direction. NewCustomer creates a customer on the server before a test signs in as that
 * customer in the app. Afterwards Profile signs in over REST and reads the saved customer back,
 * giving null once the password no longer works. Each test that creates or changes a customer uses
 * its own email.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace evderel.Tests
{
    // J18, J19, J21, J22: register, forgot password, edit profile, address book and change
    // password, from the Login tab as a person runs them; each test signs in with its own customer.
    public class AccountTests : IClassFixture<AppRun>
    {
        /// <summary>
        /// Through IClassFixture, xUnit gives every test in this class the same AppRun instance.
        /// </summary>
        readonly AppRun _run;

        public AccountTests(AppRun run)
        {
            _run = run;
        }

        [Fact]
        public async Task RegisterRefusesABadFormWithItsOwnMessageThenCreatesTheCustomerAndSignsIn()
        {
            // The indexes in the assertions below match the zero-based position of a command in
            // this list. screens[6] follows the first "tap 10" and screens[22] follows the last
            // "tap OK". The form is sent five times, and each of the first four attempts stops on
            // a single message.
            var screens = AppRun.Screens(_run.StartFresh("tap lang_en", "tap Login", "tap Create an Account",
                "type 4 = Ali", "type 5 = Hasan", "type 7 = ali.shop.example", "tap 10", "tap OK",
                "type 7 = sara@shop.example", "tap 10", "tap OK",
                "type 7 = ali@shop.example", "type 8 = strong123", "tap 10", "tap OK",
                "type 8 = Strong123", "type 9 = Strong124", "tap 10", "tap OK",
                "type 9 = Strong123", "toggle 6", "tap 10", "tap OK"));

            Assert.Contains("Please enter a valid email address.", screens[6]);
            Assert.Contains("An account with this email already exists.", screens[9]);
            // strong123 has nine characters, so its length is not what is refused. Later,
            // Strong123, which differs only by its capital S, gets past this check.
            // Assert.Contains matches only the start of the message.
            Assert.Contains("Password must be at least 8 characters", screens[13]);
            Assert.Contains("Password and confirmation do not match.", screens[17]);
            Assert.Contains("Your account has been created successfully.", screens[21]);
            Assert.Contains("MY ACCOUNT", screens[22]);
            Assert.Contains("Log Out", screens[22]);
            // Profile signs in with the new password over REST, which shows the account also works
            // outside the app. The last name checked is the one typed by "type 5".
            var profile = (await Profile("ali@shop.example", "Strong123")).Value;
            Assert.Equal("Hasan", profile.GetProperty("lastname").GetString());
            Assert.False(profile.GetProperty("extension_attributes").GetProperty("is_subscribed").GetBoolean());
        }

        [Fact]
        public void ForgotPasswordSendsTheResetForAKnownEmailOnly()
        {
            var screens = AppRun.Screens(_run.StartFresh("tap lang_en", "tap Login",
                "tap Forgot Password?", "type Enter your email = nobody@shop.example", "tap Send", "tap OK",
                "tap Forgot Password?", "type Enter your email = nobody.shop.example", "tap Send", "tap OK",
                "tap Cancel", "tap Forgot Password?", "type Enter your email = sara@shop.example", "tap Send"));

            Assert.Contains("(input) [Enter your email]", screens[2]);
            Assert.Contains("Something went wrong, please try again", screens[4]);
            Assert.Contains("Please enter a valid email address.", screens[8]);
            // screens[13] follows the last "tap Send". Only the success case is checked without a
            // following "tap OK", and the Send button must be gone from that screen.
            Assert.Contains("Email sent successfully.", screens[13]);
            Assert.DoesNotContain("(button) Send", screens[13]);
        }

        [Fact]
        public async Task EditProfileShowsTheServersValuesSavesThemAndRefusesAnEmailInUse()
        {
            // The second customer exists only to supply an email that is already in use when the
            // first customer tries to take it.
            await NewCustomer("lina@shop.example", "Lina1234", "Lina");
            await NewCustomer("nour@shop.example", "Nour1234", "Nour");

            var screens = AppRun.Screens(_run.StartFresh(SignIn("lina@shop.example", "Lina1234",
                "tap Edit Profile", "type 5 = Leena", "toggle 8", "tap Update", "tap OK",
                "type 7 = nour@shop.example", "tap Update")));

            // screens[5] follows "tap Edit Profile", the first command after the five SignIn adds.
            // The form must therefore arrive filled from the server, with the first name, the
            // email and the subscription switch off.
            Assert.Contains("(input) Lina", screens[5]);
            Assert.Contains("(input) lina@shop.example", screens[5]);
            Assert.Contains("(switch) off", screens[5]);
            Assert.Contains("Updated successfully.", screens[8]);
            Assert.Contains("An account with this email already exists.", screens[11]);
            var profile = (await Profile("lina@shop.example", "Lina1234")).Value;
            Assert.Equal("Leena", profile.GetProperty("firstname").GetString());
            Assert.True(profile.GetProperty("extension_attributes").GetProperty("is_subscribed").GetBoolean());
            Assert.Equal("lina@shop.example", profile.GetProperty("email").GetString());
        }

        [Fact]
        public async Task EditProfileWhoseSignInHasExpiredAsksForTheFieldsThenSavesNothing()
        {
            await NewCustomer("rana@shop.example", "Rana1234", "Rana");
            // This run only signs in through the app; its screens are not checked.
            _run.StartFresh(SignIn("rana@shop.example", "Rana1234"));
            // A second token is issued for the same customer over REST and then revoked. After
            // this, the test expects the app's saved sign-in to stop working.
            var token = await _run.Rest(HttpMethod.Post, "rest/V1/integration/customer/token", JsonSerializer.Serialize(new { username = "rana@shop.example", password = "Rana1234" }));
            await _run.Rest(HttpMethod.Post, "rest/V1/integration/customer/revoke-customer-token", token: token);

            // Start is given no sign-in commands yet begins at My Account, so it continues from
            // the state the run above left. Tapping Update on the untouched form gives the
            // required-fields message at screens[2], which shows the form came up empty. Filling
            // it by hand still fails at screens[7].
            var screens = AppRun.Screens(_run.Start("tap My Account", "tap Edit Profile", "tap Update", "tap OK",
                "type 5 = Rana", "type 6 = Test", "type 7 = rana@shop.example", "tap Update"));

            Assert.Contains("Please fill in all required fields.", screens[2]);
            Assert.Contains("Something went wrong, please try again", screens[7]);
            // The busy state must not outlive the failed save.
            Assert.DoesNotContain("(busy)", screens[7]);
        }

        [Fact]
        public async Task AddressBookAddsEditsAndDeletesAnAddressOnTheServer()
        {
            await NewCustomer("omar@shop.example", "Omar1234", "Omar");

            // The phone is typed with no prefix. Yet the telephone the server saves starts with
            // "00965 ", and the Details form at screens[16] shows the number without it again.
            var screens = AppRun.Screens(_run.StartFresh(SignIn("omar@shop.example", "Omar1234",
                "tap Edit Profile", "tap Add New Address", "type 1 = Omar", "type 2 = Home", "type 3 = 55511111",
                "pick 5 = Kuwait", "pick 6 = Hawalli", "type 7 = Block 1, Street 2", "type 8 = Salmiya",
                "tap Add New", "tap OK", "tap Details", "type 8 = Jabriya", "tap Update", "tap OK")));

            Assert.Contains("Updated successfully.", screens[14]);
            // screens[15] follows the "tap OK" that closes the success message. It lists the
            // address on one line, including the region, city, street and prefixed phone.
            Assert.Contains("Omar Home | KW , Hawalli , Salmiya | Block 1, Street 2 , 00965 55511111", screens[15]);
            Assert.Contains("(input) 55511111", screens[16]);
            Assert.Contains("Select Country: Kuwait", screens[16]);
            Assert.Contains("(picker) Hawalli", screens[16]);
            Assert.Contains("Omar Home | KW , Hawalli , Jabriya", screens[19]);
            // Single() also fails the test if the update added a second address instead of
            // changing the first.
            var address = (await Profile("omar@shop.example", "Omar1234")).Value.GetProperty("addresses").EnumerateArray().Single();
            Assert.Equal("Jabriya", address.GetProperty("city").GetString());
            Assert.Equal(1002, address.GetProperty("region_id").GetInt32());
            Assert.Equal("00965 55511111", address.GetProperty("telephone").GetString());

            // This fresh run from My Account taps Delete. The address line must then be missing
            // from what After returns for "tap Delete", and the server must keep no address.
            var after = AppRun.After(_run.Start("tap My Account", "tap Edit Profile", "tap Delete"), "tap Delete");

            Assert.DoesNotContain("Omar Home", after);
            Assert.Empty((await Profile("omar@shop.example", "Omar1234")).Value.GetProperty("addresses").EnumerateArray());
        }

        [Fact]
        public async Task NewAddressInThePreselectedCountryIsSavedWithItsDiallingPrefix()
        {
            await NewCustomer("dana@shop.example", "Dana1234", "Dana");

            // There is no "pick 5" here. The country comes preselected, and the saved address must
            // still get SA and the 00966 prefix from that preselection.
            _run.StartFresh(SignIn("dana@shop.example", "Dana1234", "tap Edit Profile", "tap Add New Address",
                "type 1 = Dana", "type 2 = Home", "type 3 = 55522222", "pick 6 = Riyadh", "type 7 = Street 3",
                "type 8 = Olaya", "tap Add New", "tap OK"));

            var address = (await Profile("dana@shop.example", "Dana1234")).Value.GetProperty("addresses").EnumerateArray().Single();
            Assert.Equal("SA", address.GetProperty("country_id").GetString());
            Assert.Equal("00966 55522222", address.GetProperty("telephone").GetString());
        }

        [Fact]
        public async Task ChangePasswordChecksTheOldAndNewPasswordsThenOnlyTheNewOneSignsIn()
        {
            await NewCustomer("huda@shop.example", "Huda1234", "Huda");

            // The indexes again follow the commands. screens[10] comes after the wrong current
            // password and screens[14] after newpass99. screens[18] comes after a confirmation
            // that differs in its last digit, and screens[21] after the accepted change. newpass99
            // has nine characters, so, as in the register test, it is refused for its letter case
            // and not its length.
            var screens = AppRun.Screens(_run.StartFresh(SignIn("huda@shop.example", "Huda1234",
                "tap Edit Profile", "tap Change Password", "type 12 = Wrong123", "type 13 = NewPass99",
                "type 14 = NewPass99", "tap 15", "tap OK", "type 12 = Huda1234", "type 13 = newpass99", "tap 15", "tap OK",
                "type 13 = NewPass99", "type 14 = NewPass98", "tap 15", "tap OK", "type 14 = NewPass99", "tap 15", "tap OK",
                "tap Back", "tap Log Out", "tap OK", "type Email = huda@shop.example", "type Enter your password = Huda1234",
                "tap 11", "tap OK", "type Enter your password = NewPass99", "tap 11")));

            Assert.Contains("Your current password is incorrect.", screens[10]);
            Assert.Contains("Password must be at least 8 characters", screens[14]);
            Assert.Contains("Password and confirmation do not match.", screens[18]);
            Assert.Contains("Your password has been updated.", screens[21]);
            // screens[28] tries the old password after logging out and must fail. screens[31] uses
            // the new one and must reach MY ACCOUNT. The REST check below shows the server refuses
            // the old password too.
            Assert.Contains("Invalid email or password.", screens[28]);
            Assert.Contains("MY ACCOUNT", screens[31]);
            Assert.Null(await Profile("huda@shop.example", "Huda1234"));
        }

        // Choose English, open the Login tab, sign in, then the given commands.
        static string[] SignIn(string email, string password, params string[] then) =>
            new[] { "tap lang_en", "tap Login", "type Email = " + email, "type Enter your password = " + password, "tap 11" }
                .Concat(then).ToArray();

        /// <summary>
        /// The customer is created directly on the server, always with lastname "Test". The expired
        /// sign-in test types that same value back into the form.
        /// </summary>
        Task NewCustomer(string email, string password, string firstname) =>
            _run.Rest(HttpMethod.Post, "rest/V1/customers", JsonSerializer.Serialize(new { customer = new { email, firstname, lastname = "Test" }, password }));

        // The customer as the server keeps it, or null when the password does not sign in.
        async Task<JsonElement?> Profile(string email, string password)
        {
            // A refused sign-in gives a non-success status, and Profile then returns null, which
            // the change-password test relies on.
            var body = JsonSerializer.Serialize(new { username = email, password });
            using (var client = new HttpClient { BaseAddress = new Uri(_run.ServerUrl) })
            {
                var login = await client.PostAsync("rest/V1/integration/customer/token", new StringContent(body, Encoding.UTF8, "application/json"));
                if (!login.IsSuccessStatusCode)
                {
                    return null;
                }
                // The token comes back as a JSON string with its quotes, so they are trimmed off
                // before it goes into the Bearer header.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + (await login.Content.ReadAsStringAsync()).Trim('"'));
                // The whole customer, including extension_attributes and addresses, is returned as
                // the root element.
                return JsonDocument.Parse(await client.GetStringAsync("rest/V1/customers/me")).RootElement;
            }
        }
    }
}
