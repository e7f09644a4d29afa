/*
 * Runs two scripted app starts through one shared AppRun fixture and checks their printed output,
 * so the second start relies on the language kept from the first.
 */
using Xunit;

namespace evderel.Tests
{
    // J0, J1: the first start asks for the language, later starts open the home page in it.
    public class StartTests : IClassFixture<AppRun>
    {
        readonly AppRun _run;

        public StartTests(AppRun run)
        {
            _run = run;
        }

        [Fact]
        public void FirstStartChoosesTheLanguageThenShowsHomeAndASecondStartGoesStraightHome()
        {
            var first = _run.Start("tap lang_en");

            // Only output before the echoed tap is searched; a missing echo makes IndexOf return
            // -1 and Substring throw.
            Assert.Contains("(image) lang_ar", first.Substring(0, first.IndexOf("> tap lang_en")));
            var home = AppRun.After(first, "tap lang_en");
            Assert.Contains("New Products", home);
            Assert.Contains("Acuvue Daily 30 pack", home);
            Assert.Contains("Best Sellers", home);

            var second = _run.Start("show");

            var again = AppRun.After(second, "show");
            // Searches the whole second output, so any language prompt fails.
            Assert.DoesNotContain("lang_en", second);
            Assert.Contains("Acuvue Daily 30 pack", again);
        }
    }
}
