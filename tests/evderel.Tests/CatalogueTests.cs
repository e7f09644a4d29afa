/*
 * Runs the app through browsing (home, categories, brands, offers, currency, paged lists, search,
 * product detail, bundles and quick add) and asserts on the printed screens. Numbered taps use the
 * numbers of the screen shown before the command. Some tests set the static
 * MagentoServerApp.RefuseNext so a request fails, then check the app's error screens. The fixture
 * clears that flag only in DisposeAsync, after all of the class's tests have run.
 */
using MagentoServer;
using Xunit;

namespace evderel.Tests
{
    // J2-J11: the home tab, banner boxes, "More", brands, offers, product lists, search, product
    // detail and quick add, run through the app as a person runs them. Each test starts on a new
    // device (a guest with an empty cart); numbers are those of the screen before the command.
    public class CatalogueTests : IClassFixture<AppRun>
    {
        readonly AppRun _run;

        public CatalogueTests(AppRun run)
        {
            _run = run;
        }

        [Fact]
        public void HomeShowsSliderBannersStripsAndTheUpdatePromptWhoseOkOpensTheStore()
        {
            // The update prompt appears on the first home screen; its OK prints the link the app
            // opens, and the prompt does not come back.
            var run = _run.StartFresh("tap lang_en", "tap OK");

            var home = AppRun.After(run, "tap lang_en");
            Assert.Contains("(picture) slider-summer.jpg", home);
            Assert.Contains("Monthly Lenses", home);
            Assert.Contains("Trending", home);
            Assert.Contains("Lens Solution 360 ml | 6.000 SAR", home);
            Assert.Contains("A new version of the app is available", home);
            var ok = AppRun.After(run, "tap OK");
            Assert.Contains("[open] https://play.store.example/", ok);
            Assert.DoesNotContain("A new version", ok);
        }

        [Fact]
        public void BannerBoxesMoreAndBrandsOpenSubCategoriesOrProducts()
        {
            // A parent category or brand opens its sub-categories, with no prices; a leaf one
            // opens its products. Each "back" returns to the screen the next tap needs.
            var run = _run.StartFresh("tap lang_en", "tap Contact Lenses", "back", "tap Sunglasses", "back", "tap More", "back",
                "tap Shop", "tap brand-optika.png", "back", "tap brand-rayban.png");

            var parent = AppRun.After(run, "tap Contact Lenses");
            Assert.Contains("Daily Lenses", parent);
            Assert.DoesNotContain("SAR", parent);
            var leaf = AppRun.After(run, "tap Sunglasses");
            Assert.Contains("Optika Sport Sunglasses | 40.000 SAR", leaf);
            Assert.DoesNotContain("Acuvue", leaf);
            var more = AppRun.After(run, "tap More");
            Assert.Contains("New Products", more);
            Assert.Contains("Cat Eye Frame Women", more);
            Assert.DoesNotContain("Lens Case", more);
            Assert.DoesNotContain("Trending", more);
            var brandParent = AppRun.After(run, "tap brand-optika.png");
            Assert.Contains("Optika Classic", brandParent);
            Assert.Contains("Optika Sport", brandParent);
            var brandLeaf = AppRun.After(run, "tap brand-rayban.png");
            Assert.Contains("Ray-Ban Wayfarer | 85.000 SAR", brandLeaf);
            Assert.DoesNotContain("Optika", brandLeaf);
        }

        [Fact]
        public void OffersTabListsTheProductsOnOffer()
        {
            // The product on offer shows its list price and then its special price; a product not
            // on offer is absent.
            var offers = AppRun.After(_run.StartFresh("tap lang_en", "tap Offers"), "tap Offers");

            Assert.Contains("Ray-Ban Aviator Classic | 95.000 SAR | 79.000 SAR", offers);
            Assert.Contains("Cat Eye Frame Women", offers);
            Assert.DoesNotContain("Ray-Ban Wayfarer", offers);
        }

        [Fact]
        public void InDollarsAListAndTheDetailShowTheSpecialPriceAndTheListPriceConverted()
        {
            // The currency is switched before Offers opens: 95.000 SAR shows as 25.650 USD and
            // 79.000 as 21.330, both a factor of 0.27, and the detail keeps no SAR.
            var run = _run.StartFresh("tap lang_en", "tap menu", "tap Settings", "tap Change currency", "tap Offers", "tap Optika Daily");

            Assert.Contains("Ray-Ban Aviator Classic | 25.650 USD | 21.330 USD", AppRun.After(run, "tap Offers"));
            var detail = AppRun.After(run, "tap Optika Daily");
            Assert.Contains("8.100 USD", detail);
            Assert.DoesNotContain("SAR", detail);
        }

        [Fact]
        public void ProductListLoadsTheNextPageAtItsEndAndARefreshStartsAgain()
        {
            // 34: "More" of the Best Sellers strip.
            var run = _run.StartFresh("tap lang_en", "tap 34", "scroll", "pull");

            // First page only; scroll appends the next page to it, and pull reloads from the first
            // page, dropping the appended items.
            var first = AppRun.After(run, "tap 34");
            Assert.Contains("Best Sellers", first);
            Assert.Contains("Titanium Frame Men", first);
            Assert.DoesNotContain("Lens Case", first);
            var next = AppRun.After(run, "scroll");
            Assert.Contains("Lens Case | 1.500 SAR", next);
            Assert.Contains("Titanium Frame Men", next);
            var refreshed = AppRun.After(run, "pull");
            Assert.Contains("Titanium Frame Men", refreshed);
            Assert.DoesNotContain("Lens Case", refreshed);
        }

        [Fact]
        public void SearchFindsByNameAndSaysSoWhenNothingMatches()
        {
            // 6: the search icon of the navigation bar.
            var run = _run.StartFresh("tap lang_en", "tap 6", "type Type what = Acuvue", "tap Search", "type Type what = zzz", "tap Search");

            // Index 3 is the screen after the first Search; After finds only the last matching
            // command, which here is the second search.
            var found = AppRun.Screens(run)[3];
            Assert.Contains("Acuvue Daily 30 pack", found);
            Assert.Contains("Acuvue Oasys Monthly", found);
            Assert.DoesNotContain("Ray-Ban", found);
            var none = AppRun.After(run, "tap Search");
            Assert.Contains("No data found", none);
            Assert.DoesNotContain("Acuvue", none);
        }

        [Fact]
        public void DetailShowsTheProductAndItsQuantityStaysAtLeastOne()
        {
            // 4 and 5: minus and plus of the quantity.
            var run = _run.StartFresh("tap lang_en", "tap Offers", "tap Optika Daily", "tap 5", "tap 5", "tap 4", "tap 4", "tap 4");

            var detail = AppRun.After(run, "tap Optika Daily");
            Assert.Contains("(picture) opt-d90.jpg", detail);
            Assert.Contains("In Stock", detail);
            Assert.Contains("27.000 SAR", detail);
            Assert.Contains("Daily lenses for three months.", detail);
            // Index 4 follows the second "tap 5": plus twice takes 1 to 3; three minus taps then
            // go to 2, to 1, and stay at 1.
            Assert.Contains("  3\n", AppRun.Screens(run)[4]);
            Assert.Contains("  1\n", AppRun.After(run, "tap 4"));
        }

        [Fact]
        public void ABundleOpenedFromAListIsAddedOnlyOnceBothEyesAreChosen()
        {
            // In the Acuvue list, 4 is the cart button of the bundle; on its page 4 and 5 choose the
            // right and left eye.
            var run = _run.StartFresh("tap lang_en", "tap Shop", "tap brand-acuvue.png", "tap 4", "pick 4 = -2.00",
                "tap Add to Cart", "tap OK", "pick 5 = +1.00", "tap Add to Cart");

            var bundle = AppRun.After(run, "tap 4");
            Assert.Contains("Acuvue Oasys Monthly (left and right eye)", bundle);
            Assert.Contains("(picker) Select right eye prescription: -", bundle);
            // Index 5 follows the first Add to Cart, made with only the right eye chosen, so it is
            // refused with no toast; the last Add to Cart comes after the left eye is picked and
            // adds the bundle.
            var refused = AppRun.Screens(run)[5];
            Assert.Contains("Please select the left eye prescription first.", refused);
            Assert.DoesNotContain("[toast]", refused);
            var added = AppRun.After(run, "tap Add to Cart");
            Assert.Contains("[toast] Product added to cart", added);
            Assert.Contains("30.00 SAR", added);
            // Matches the cart count as any numbered element followed by " | 1".
            Assert.Matches(@"\[\d+\] \S+ \| 1\n", added);
        }

        [Fact]
        public void ABundleOpensWithALeftEyePowerThatIsNoNumber()
        {
            // 5 is the left eye's picker; PLANO is a power named by a word.
            var run = _run.StartFresh("tap lang_en", "tap Shop", "tap brand-acuvue.png", "tap 4", "pick 5 = PLANO");

            Assert.Contains("(picker) Select left eye prescription: PLANO", AppRun.After(run, "pick 5 = PLANO"));
        }

        [Fact]
        public void QuickAddPutsASimpleProductInTheCartAndTheBadgeCountsIt()
        {
            // 9: the cart button of the first New Products card; 4: of the first Sunglasses card.
            var run = _run.StartFresh("tap lang_en", "tap 9", "tap Sunglasses", "tap 4");

            var home = AppRun.After(run, "tap 9");
            Assert.Contains("[toast] Product added to cart", home);
            Assert.Matches(@"\[\d+\] \S+ \| 1\n", home);
            // The second quick add, from the Sunglasses list, brings the same count to 2.
            Assert.Matches(@"\[\d+\] \S+ \| 2\n", AppRun.After(run, "tap 4"));
        }

        [Fact]
        public void ACachedProductListStaysAndSaysSoWhenItsRefreshFails()
        {
            // 410: Sunglasses, whose products the second start shows from the cache while the
            // refresh of them fails.
            _run.StartFresh("tap lang_en", "tap Sunglasses");
            // Set between the two starts, so the first start fills the cache and only the second
            // start's refresh is refused; the cached list must stay, with a message and no [error]
            // line.
            MagentoServerApp.RefuseNext = "[value]=410,";
            var list = AppRun.After(_run.Start("tap Sunglasses"), "tap Sunglasses");

            Assert.Contains("Optika Sport Sunglasses | 40.000 SAR", list);
            Assert.Contains("Something went wrong, please try again", list);
            Assert.DoesNotContain("[error]", list);
        }

        [Fact]
        public void ASubCategoryWhoseProductsFailToLoadIsNotOpened()
        {
            // 401: Daily Lenses, whose products fail to load.
            MagentoServerApp.RefuseNext = "[value]=401,";
            // Set before the start, so opening Daily Lenses fails with an alert, and its OK leaves
            // the parent's sub-category list on screen.
            var run = _run.StartFresh("tap lang_en", "tap Contact Lenses", "tap Daily Lenses", "tap OK");

            Assert.Contains("(alert)", AppRun.After(run, "tap Daily Lenses"));
            Assert.Contains("Monthly Lenses", AppRun.After(run, "tap OK"));
        }

        [Fact]
        public void MoreSaysSoAndStaysWhenItsListFailsToLoad()
        {
            // 8: "More" of New Products; the first OK closes the update prompt.
            MagentoServerApp.RefuseNext = "[1][filters][0][field]=news_to_date";
            var run = _run.StartFresh("tap lang_en", "tap OK", "tap 8", "tap OK");

            // Opening the list fails with a message; its OK must go back to a finished home
            // screen, and no [error] line may appear anywhere in the run.
            Assert.Contains("Something went wrong, please try again", AppRun.After(run, "tap 8"));
            var home = AppRun.After(run, "tap OK");
            Assert.Contains("Best Sellers", home);
            Assert.DoesNotContain("Loading...", home);
            Assert.DoesNotContain("[error]", run);
        }
    }
}
