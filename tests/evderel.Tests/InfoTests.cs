/*
 * Plays scripted user sessions through the shared AppRun fixture and checks the rendered screens
 * for the contact form, the website contact page, the info pages, language, settings and the side
 * drawer. Each command string, such as "tap X" or "type Field = value", is one step.
 * AppRun.Screens gives the screen after each step by its index from 0, and AppRun.After gives the
 * screen following a named step. StartFresh begins on a new device, while the second session in
 * the language and settings tests uses Start so it sees what the first session stored.
 */
using Xunit;

namespace evderel.Tests
{
    // J26-J29, J31: contact us (form and website page), info pages, language, settings and the side drawer.
    public class InfoTests : IClassFixture<AppRun>
    {
        readonly AppRun _run;

        public InfoTests(AppRun run)
        {
            _run = run;
        }

        [Fact]
        public void ContactFormChecksItsFieldsThenSendsTheMessage()
        {
            // There are three sends: with empty fields, with an email lacking "@", and with the
            // corrected email. Counting steps from 0, Screens[3] follows the first "tap Send" and
            // Screens[9] the second. The comment goes into the field named 7.
            var run = _run.StartFresh("tap lang_en", "tap Other", "tap Contact Us", "tap Send", "tap OK",
                "type Name = Ali", "type Email = ali.example", "type Phone Number = 5551234", "type 7 = Where is my order?",
                "tap Send", "tap OK", "type Email = ali@mail.example", "tap Send", "tap OK");

            Assert.Contains("Please fill in all required fields.", AppRun.Screens(run)[3]);
            Assert.Contains("Please enter a valid email address.", AppRun.Screens(run)[9]);
            Assert.Contains("Thank you! Your message has been sent.", AppRun.After(run, "tap Send"));
            var back = AppRun.After(run, "tap OK");
            Assert.Contains("About Us", back);
            // After the final OK the app is back on the page listing About Us, with no input field
            // left on screen.
            Assert.DoesNotContain("(input)", back);
        }

        [Fact]
        public void ContactFormSendsACommentThatStartsWithAHash()
        {
            // A comment beginning with "#" must still be sent like any other message.
            var run = _run.StartFresh("tap lang_en", "tap Other", "tap Contact Us", "type Name = Ali", "type Email = ali@mail.example",
                "type Phone Number = 5551234", "type 7 = #1024 has not arrived yet", "tap Send");

            Assert.Contains("Thank you! Your message has been sent.", AppRun.After(run, "tap Send"));
        }

        [Fact]
        public void WebsiteContactPagePostsItsFormAndShowsTheSuccessMessage()
        {
            var run = _run.StartFresh("tap lang_en", "tap menu", "tap Contact Us",
                "submit name=Ali&email=ali@mail.example&telephone=5551234&comment=Hello", "tap OK");

            // The drawer's Contact Us opens the website's /contact/index page with every field
            // empty. The "submit" step then posts the fields given as a query-style string.
            Assert.Contains("/contact/index: name=, email=, telephone=, comment=)", AppRun.After(run, "tap Contact Us"));
            var sent = AppRun.After(run, "submit");
            Assert.Contains("Thanks for contacting us", sent);
            Assert.Contains("Email sent successfully.", sent);
            // Dismissing the success alert lands on the home screen, which lists New Products.
            Assert.Contains("New Products", AppRun.After(run, "tap OK"));
        }

        [Fact]
        public void InfoPagesComeFromTheStoreInTheAppsLanguage()
        {
            // The same three pages are opened with "back" between them, so each page's text is
            // checked against the language chosen at the start.
            var english = _run.StartFresh("tap lang_en", "tap Other", "tap About Us", "back", "tap Privacy Policy", "back", "tap Terms");

            Assert.Contains("evderel sells contact lenses", AppRun.After(english, "tap About Us"));
            Assert.Contains("to deliver your orders", AppRun.After(english, "tap Privacy Policy"));
            Assert.Contains("Unopened products can be returned", AppRun.After(english, "tap Terms"));

            // Taps use Arabic labels because after lang_ar the screen shows only Arabic labels.
            var arabic = _run.StartFresh("tap lang_ar", "tap أخرى", "tap من نحن", "back", "tap سياسة الخصوصية", "back", "tap الشروط");

            Assert.Contains("يبيع إيفديرل العدسات اللاصقة", AppRun.After(arabic, "tap من نحن"));
            Assert.Contains("لتوصيل طلباتك", AppRun.After(arabic, "tap سياسة الخصوصية"));
            Assert.Contains("يمكن إرجاع المنتجات غير المفتوحة", AppRun.After(arabic, "tap الشروط"));
        }

        [Fact]
        public void LanguageChangesToArabicRightToLeftKeepsItAfterARestartAndChangesBack()
        {
            var first = _run.StartFresh("tap lang_en", "tap Other", "tap Language", "tap Change Language");

            // The change takes effect at once: the screen turns right to left, and prices show the
            // Arabic currency sign, e.g. 12.500 ر.س.
            var arabic = AppRun.After(first, "tap Change Language");
            Assert.Contains("(RTL)", arabic);
            Assert.Contains("عدسات لاصقة", arabic);
            Assert.Contains("12.500 ر.س", arabic);

            // Start keeps the first session's stored state, so the app must reopen in Arabic.
            // Changing the language again returns it to English, left to right.
            var second = _run.Start("show", "tap أخرى", "tap اللغة", "tap تغيير اللغة");

            Assert.Contains("(RTL)", AppRun.After(second, "show"));
            Assert.Contains("الرئيسية", AppRun.After(second, "show"));
            var english = AppRun.After(second, "tap تغيير اللغة");
            Assert.DoesNotContain("(RTL)", english);
            Assert.Contains("Contact Lenses", english);
        }

        [Fact]
        public void SettingsKeepTheNotificationSwitchAndSwitchThePricesCurrency()
        {
            // The notification switch starts on and "toggle 1" turns it off; the second session
            // checks that it stays off.
            var first = _run.StartFresh("tap lang_en", "tap menu", "tap Settings", "toggle 1");

            Assert.Contains("(switch) on", AppRun.After(first, "tap Settings"));
            Assert.Contains("(switch) off", AppRun.After(first, "toggle 1"));

            var second = _run.Start("tap menu", "tap Settings", "tap Change currency", "tap menu", "tap Settings", "tap Change currency");

            Assert.Contains("(switch) off", AppRun.After(second, "tap Settings"));
            // Screens(second)[2] follows the first "tap Change currency" (steps 0 menu, 1
            // Settings, 2 Change currency). There a 12.500 SAR price shows as 3.375 USD, only one
            // price is listed, and no SAR appears.
            var dollars = AppRun.Screens(second)[2];
            Assert.Contains("Acuvue Daily 30 pack | 3.375 USD", dollars);
            Assert.DoesNotContain("SAR", dollars);
            // Changing the currency a second time returns to SAR, with both the regular and the
            // lower price.
            Assert.Contains("Acuvue Daily 30 pack | 12.500 SAR | 10.500 SAR", AppRun.After(second, "tap Change currency"));
        }

        [Fact]
        public void MenuButtonOpensTheDrawerWhoseItemsAndLinksOpenTheirTargets()
        {
            // In order, the steps open the drawer, follow an external social link and the
            // powered-by link, then tap menu twice to close and reopen the drawer. They finish
            // with Sign In, back, and What's New.
            var run = _run.StartFresh("tap lang_en", "tap menu", "tap social_twitter", "tap Powered by", "tap menu", "tap menu", "tap Sign In", "back", "tap menu", "tap What's New");

            // Before the menu tap, no drawer item is on screen.
            Assert.DoesNotContain("What's New", AppRun.After(run, "tap lang_en"));
            var open = AppRun.After(run, "tap social_twitter");
            Assert.Contains("What's New", open);
            Assert.Contains("[open] https://twitter.com/examplevendor", open);
            Assert.Contains("[open] http://www.vendor.example/", AppRun.After(run, "tap Powered by"));
            // Screens(run)[4] follows the first of the two later menu taps, which closes the
            // drawer that stayed open through both external links.
            Assert.DoesNotContain("What's New", AppRun.Screens(run)[4]);
            Assert.Contains("Create an Account", AppRun.After(run, "tap Sign In"));
            var whatsNew = AppRun.After(run, "tap What's New");
            // What's New lists new products with their prices: the regular price, and the lower
            // one where there is one. An item that is not new must not appear.
            Assert.Contains("New Products", whatsNew);
            Assert.Contains("Acuvue Oasys Monthly (left and right eye) | 15.000 SAR", whatsNew);
            Assert.Contains("Acuvue Daily 30 pack | 12.500 SAR | 10.500 SAR", whatsNew);
            Assert.DoesNotContain("Titanium Frame Men", whatsNew);
        }
    }
}
