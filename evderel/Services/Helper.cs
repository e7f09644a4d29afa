/*
 * Holds app-wide static state and helpers for a Xamarin.Forms shop client: layout values that flip
 * with reading direction, platform-specific margins and fonts, and the mapping of catalog product
 * data into display items. Most layout members read IsRtl, and each read of IsRtl also rewrites
 * StoreLanguage, so that value follows the culture at the most recent read. Price formatting in
 * SetItemMenuContent and SetItemDetails depends on CurrentCurrency and CurrentRate, which must be
 * set first for dollar prices to be converted. SelectHomeTabByIndex writes to Global.tabMain, and
 * the font and resource helpers read and write Application.Current.Resources, so they need a
 * running application.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.Services.General;
using evderel.Utility;

using Plugin.DeviceInfo;
using Plugin.Multilingual;

using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.Primitives.SideDrawer;

using Xamarin.Forms;
using System.Collections.Generic;

namespace evderel.Services
{
    /// <summary>
    /// Being static and top-level, the class can hold the ClearObservableCollection extension
    /// method; all of its state is shared process-wide with no locking.
    /// </summary>
    public static class Helper
    {
        #region Translation Related
        /// <summary>
        /// Set only by the IsRtl getter: "ar" followed by a backslash for the Arabic culture, empty
        /// otherwise. It reflects the culture at the last IsRtl read, not at the time it is
        /// assigned.
        /// </summary>
        public static string StoreLanguage { get; set; }
        /// <summary>
        /// Compares the exact culture name with "ar", so a region-qualified name such as "ar-SA" is
        /// treated as left-to-right here.
        /// </summary>
        public static bool IsRtl
        {
            get
            {
                if (CrossMultilingual.Current.CurrentCultureInfo.Name == "ar")
                {
                    StoreLanguage = "ar\\";
                    return true;
                }

                StoreLanguage = "";
                return false;
            }
        }
        /// <summary>
        /// Each direction-dependent member recomputes IsRtl on every read rather than caching it,
        /// so each read also refreshes StoreLanguage.
        /// </summary>
        public static string RightOrLeft => IsRtl ? "Right" : "Left";
        /// <summary>
        /// Returns text, not a LayoutOptions value: "End" for right-to-left and "Start" otherwise.
        /// </summary>
        public static string EndOrStartReverse => IsRtl ? "End" : "Start";
        public static string CultureName => CrossMultilingual.Current.CurrentCultureInfo.Name;
        public static FlowDirection FlowDirection => IsRtl ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        public static SideDrawerLocation DrawerLocation => IsRtl ? SideDrawerLocation.Right : SideDrawerLocation.Left;
        /// <summary>
        /// Right-to-left yields StartAndExpand and left-to-right yields EndAndExpand.
        /// </summary>
        public static LayoutOptions EndOrStart => IsRtl ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand;
        /// <summary>
        /// Example: a screen height of 800 gives 800 / 2 - 100 = 300.
        /// </summary>
        public static double ScreenHeightCenter => (App.ScreenHeight / 2) - 100;
        /// <summary>
        /// Example: a screen width of 400 gives 400 / 2 + 100 = 300.
        /// </summary>
        public static double ScreenWidthCenter => (App.ScreenWidth / 2) + 100;
        public static bool ChangeLanguageFlag { get; set; }
        /// <summary>
        /// Compared with the literal "Dollar" by the item mapping methods; any other value,
        /// including null, formats prices in the store currency without conversion.
        /// </summary>
        public static string CurrentCurrency { get; set; }
        /// <summary>
        /// Multiplier applied to prices only when CurrentCurrency is "Dollar". Left at its default
        /// of 0, it turns every dollar price into 0.000.
        /// </summary>
        public static double CurrentRate { get; set; }
        #endregion Translation Related

        #region Utilities
        /// <summary>
        /// Remove / Hide Html
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string HtmlToPlainText(string html)
        {
            // Matches <br>, <BR>, <br/> and <br /> with at most one space and one slash. Mixed
            // case such as <Br> is not matched here and is later removed as an ordinary tag.
            var lineBreakTags = new Regex(@"<(br|BR)\s{0,1}\/{0,1}>", RegexOptions.Multiline);
            // Matches from any "<" to the next ">". Because [^>] also spans line breaks, an
            // unclosed "<" with no later ">" removes everything up to the end of the text.
            var getEverythingBetweenTagtoGreaterThenSign = new Regex(@"<[^>]*(>|$)", RegexOptions.Multiline);
            // Matches a ">" or a line end, followed by one or more non-word characters, then "<".
            // This is whitespace or punctuation standing alone between two tags.
            var removeBlankLines = new Regex(@"(>|$)(\W|\n|\r)+<", RegexOptions.Multiline);
            //pre-process for better read
            var text = html;
            // Entities are decoded first, so an encoded "&lt;" becomes "<" and is then treated as
            // markup by the tag patterns below.
            text = WebUtility.HtmlDecode(text);
            // Runs before the <br> replacement so that whitespace between tags collapses first.
            // Example: "</p>", a newline and two spaces, then "<p>" becomes "</p><p>", leaving no
            // stray blank line once tags are stripped.
            text = removeBlankLines.Replace(text, "><");
            // Line breaks become Environment.NewLine before tag removal; otherwise the next
            // pattern would delete them along with the other tags. Example: "Hi<br/>there" becomes
            // "Hi", a newline, then "there".
            text = lineBreakTags.Replace(text, Environment.NewLine);
            // Strips every remaining tag and keeps the text between tags. A null input throws at
            // the first Regex.Replace, so callers in this class check for empty text first.
            text = getEverythingBetweenTagtoGreaterThenSign.Replace(text, string.Empty);
            return text;
        }
        #endregion

        #region Helpers
        #region Methods

        /// <summary>
        /// Select Home Tab By Index
        /// </summary>
        /// <param name="index"></param>
        public static void SelectHomeTabByIndex(MainTab index)
        {
            // Stays 0 for any MainTab value not listed, which selects the first tab item.
            var selectedTab = 0;
            // In right-to-left layouts the positions are mirrored: Home is index 4 and Other is
            // index 0, while Offers stays at index 2 in both directions.
            if (IsRtl)
            {
                switch (index)
                {
                    case MainTab.Home:
                        selectedTab = 4;
                        break;
                    case MainTab.Shop:
                        selectedTab = 3;
                        break;
                    case MainTab.Offers:
                        selectedTab = 2;
                        break;
                    case MainTab.Login:
                        selectedTab = 1;
                        break;
                    case MainTab.Other:
                        selectedTab = 0;
                        break;
                }

                // Sets both the control's SelectedItem and the item's own IsSelected flag.
                // Global.tabMain must already be assigned and must hold an item at the chosen
                // index.
                Global.tabMain.SelectedItem = Global.tabMain.Items[selectedTab];
                Global.tabMain.Items[selectedTab].IsSelected = true;
            }
            else
            {
                switch (index)
                {
                    case MainTab.Home:
                        selectedTab = 0;
                        break;
                    case MainTab.Shop:
                        selectedTab = 1;
                        break;
                    case MainTab.Offers:
                        selectedTab = 2;
                        break;
                    case MainTab.Login:
                        selectedTab = 3;
                        break;
                    case MainTab.Other:
                        selectedTab = 4;
                        break;
                }

                Global.tabMain.SelectedItem = Global.tabMain.Items[selectedTab];
                Global.tabMain.Items[selectedTab].IsSelected = true;
            }
        }

        /// <summary>
        /// Get Application Version
        /// </summary>
        /// <returns></returns>
        public static string AppVersion
        {
            get
            {
                // Only iOS and Android get a version string, built from the localized
                // Resources.AppVersion prefix plus the platform-reported version. Every other
                // platform gets an empty string.
                if (Device.RuntimePlatform == "iOS")
                {
                    // IAppVersion is resolved through DependencyService. A platform implementation
                    // must be registered, because Get returns null otherwise and the method call
                    // then throws.
                    var version = DependencyService.Get<IAppVersion>().GetVersion();
                    var build = DependencyService.Get<IAppVersion>().GetBuild();
                    return Resources.AppVersion + version;
                } else if (Device.RuntimePlatform == "Android")
                {
                    var version = DependencyService.Get<IAppVersion>().GetVersion();
                    var build = DependencyService.Get<IAppVersion>().GetBuild();
                    return Resources.AppVersion + version;
                }
                return "";
            }
        }

        /// <summary>
        /// Cancel Caching When Language Changed
        /// </summary>
        public static bool CancelCachingAfterLanguChanged { get; set; }

        /// <summary>
        /// App Version Value
        /// </summary>
        /// <returns></returns>
        public static double AppVersionValue
        {
            get
            {
                double version;
                // TryParse uses the current culture and leaves 0 when the device string is not a
                // single number, so a version string that does not parse reads as 0.
                double.TryParse(CrossDeviceInfo.Current.AppVersion, out version);
                return version;
            }
        }

        /// <summary>
        /// Margin Cart Badge Count
        /// </summary>
        public static Thickness MarginCartCount
        { 
            get
            {
                // Offsets depend on platform, on direction, and on whether the count needs two
                // digits (above 9). Example: 12 items on Android, left-to-right, gives Left 20,
                // Top 5, Right -12, Bottom 0; 3 items gives Left 23.
                var counter = GlobalResources.Current.CartCount;
                if (Device.RuntimePlatform == "iOS")
                {
                    // iOS uses a 22-unit bottom margin instead of a top one. Its right-to-left
                    // values put the negative offset on the left, where left-to-right puts it on
                    // the right.
                    if (IsRtl)
                    {
                        if (counter > 9)
                        {
                            return new Thickness() { Left = -15, Top = 0, Right=15, Bottom = 22 };
                        } else
                        {
                            return new Thickness() { Left = -18, Top = 0, Right=18, Bottom = 22 };
                        }
                    } else
                    {
                        if (counter > 9)
                        {
                            return new Thickness() { Left = 16, Top = 0, Right=-16, Bottom = 22 };
                        } else
                        {
                            return new Thickness() { Left = 18, Top = 0, Right=-18, Bottom = 22 };
                        }
                    }
                }
                else
                {
                    if (IsRtl)
                    {
                        if (counter > 9)
                        {
                            return new Thickness() { Left = -4, Top = 5, Right=33, Bottom = 0 };
                        } else
                        {
                            return new Thickness() { Left = 0, Top = 5, Right = 28, Bottom = 0 };
                        }
                    }
                    else
                    {
                        if (counter > 9)
                        {
                            return new Thickness() { Left = 20, Top = 5, Right=-12, Bottom = 0 };
                        } else
                        {
                            return new Thickness() { Left = 23, Top = 5, Right=-12, Bottom = 0 };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Margin Cart Image
        /// </summary>
        public static Thickness MarginCartImage
        {
            get 
            {   
                // Depends only on platform, not on direction: iOS adds a -7 left offset that other
                // platforms leave at 0.
                if (Device.RuntimePlatform == "iOS")
                {
                    return new Thickness() { Left = -7, Top = 5, Right=-7, Bottom = 0 };
                } else
                {
                    return new Thickness() { Left = 0, Top = 5, Right=-7, Bottom = 0 };
                }
            }
        }

        /// <summary>
        /// Margin Lens Tab Image Right
        /// </summary>
        public static Thickness MarginLensTabImageRight
        {
            get
            {
                // This property and MarginLensTabImageLeft are exact mirrors. Each places the -6
                // offset on the side the other leaves at 0, and the direction swaps which side
                // that is.
                return IsRtl ? new Thickness() { Left = -6, Top = 0, Right=0, Bottom = 0 } : new Thickness() { Left = 0, Top = 0, Right=-6, Bottom = 0 };
            }
        }

        /// <summary>
        /// Margin Lens Tab Image Left
        /// </summary>
        public static Thickness MarginLensTabImageLeft
        {
            get
            {
                return IsRtl ? new Thickness() { Left = 0, Top = 0, Right=-6, Bottom = 0 } : new Thickness() { Left = -6, Top = 0, Right = 0, Bottom = 0 };
            }
        }

        /// <summary>
        /// Vertical Options Cart Count
        /// </summary>
        public static LayoutOptions VerticalOptionsCartCount
        {
            get
            {
                // Centers the badge vertically on iOS and aligns it to the top elsewhere,
                // alongside the iOS badge margins above, which use a bottom offset instead of a
                // top one.
                return Device.RuntimePlatform == "iOS" ? LayoutOptions.Center : LayoutOptions.Start;
            }
        }

        /// <summary>
        /// Translate Shipping Method Title
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static string TranslateShippingMethodTitle(string methodName)
        {
            // Matching is ordinal and case-sensitive, and each rule replaces every occurrence of
            // its phrase with Arabic text. A null methodName throws at the first IndexOf.
            if (methodName.IndexOf("Best Way", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("Best Way", "الطريقة المفضلة للشحن");
            }
            if (methodName.IndexOf("SmsaShipping Method", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("SmsaShipping Method", "شحن سمسا إكسبريس");
            }
            if (methodName.IndexOf("Shipping Way", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("Shipping Way", "طريقة الشحن");
            }
            if (methodName.IndexOf("Smsa Shipping", StringComparison.Ordinal) != -1)
            {
                // This phrase and "Shipping Way" are given the same Arabic replacement.
                methodName = methodName.Replace("Smsa Shipping", "طريقة الشحن");
            }
            if (methodName.IndexOf("DHL", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("DHL", "دي إتش إل");
            }
            if (methodName.IndexOf("Express worldwide", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("Express worldwide", "إكسبريس دولي");
            }
            if (methodName.IndexOf("Economy select", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("Economy select", "إقتصادي");
            }
            if (methodName.IndexOf("Express easy", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("Express easy", "إكسبريس إزي");
            }
            // Runs last among the rules that contain "Express". Compound phrases such as "Express
            // easy" have already been replaced whole, so this rule only catches a remaining bare
            // "Express". Run earlier, it would turn those phrases into an Arabic word followed by
            // untranslated English.
            if (methodName.IndexOf("Express", StringComparison.Ordinal) != -1)
            {
                methodName = methodName.Replace("Express", "إكسبريس");
            }

            return methodName;
        }

        /// <summary>
        /// Load PageContent
        /// </summary>
        /// <returns></returns>
        public static async Task<string> LoadPageContent()
        {
            // The store query parameter picks the content language: the default store normally,
            // the Arabic store when IsRtl is true.
            var url = "http://www.lens-shop.example/contact/?___store=default&ismobile=1";
            if (IsRtl)
            {
                url = "http://www.lens-shop.example/contact/?ismobile=1&___store=ar";
            }
            var realUrl = url.Replace("www.", "");
            try
            {
                // WebRequest throws a WebException for most non-success responses. That and any
                // other failure, including an unknown charset name, end in the catch, and the
                // method then returns an empty string.
                var response = await WebRequest.Create(realUrl).GetResponseAsync();

                var webresponse = (HttpWebResponse)response;

                // Only a 200 response returns its body. Any other status that does not throw also
                // falls through to the empty string.
                if (webresponse.StatusCode == HttpStatusCode.OK)
                {
                    var stream = webresponse.GetResponseStream();
                    // Uses the charset declared by the response when there is one; otherwise it
                    // uses StreamReader's default of UTF-8 with byte-order-mark detection.
                    var readStream = webresponse.CharacterSet == null ? new System.IO.StreamReader(stream) : new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding(webresponse.CharacterSet));
                    var allText = await readStream.ReadToEndAsync(); 
                    webresponse.Close();
                    readStream.Close();

                    return allText;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }

            return "";
        }

        /// <summary>
        /// Example: a screen width of 400 gives 180 on Android and 175 on every other platform.
        /// </summary>
        public static double ScreenWidthDividedByTwo => Device.RuntimePlatform == "Android" ? App.ScreenWidth / 2 - 20 : App.ScreenWidth / 2 - 25;

        /// <summary>
        /// Back Arrow
        /// </summary>
        public static string BackArrow
        {
            get
            {
                // The string is chosen by IsRtl, so reading this property also refreshes
                // StoreLanguage.
                return IsRtl ? "\uDB80\uDC54" : "\uDB80\uDC4D";
            }
        }

        /// <summary>
        /// Resolve Switch Renderer Color
        /// </summary>
        public static object SwitchRendererColor
        {
            get
            {
                // The ThemeDarkColor resource must exist and be a Color. A missing key makes
                // GetStaticResource return null, and unboxing null to the Color struct throws.
                var color = GetStaticResource("ThemeDarkColor");
                // Returns the hex string from Color.ToHex, typed as object, rather than the Color
                // itself.
                return ((Color)color).ToHex();
            }
        }

        /// <summary>
        /// Refresh Font Size With Name
        /// </summary>
        public static void RefreshFontNameSize()
        {
            // Android reads the Android resource strings; every other platform, not just iOS, gets
            // the iOS values. Views pick up the new values only where they reference these keys as
            // dynamic resources.
            if (Device.RuntimePlatform == "Android")
            {
                Application.Current.Resources["FontSizeLarge"] = Convert.ToDouble(Resources.FontSizeLargeAndroid);
                Application.Current.Resources["FontSizeMicro"] = Convert.ToDouble(Resources.FontSizeMicroAndroid);
                Application.Current.Resources["FontSizeSmall"] = Convert.ToDouble(Resources.FontSizeSmallAndroid);
                Application.Current.Resources["FontSizeTitle"] = Convert.ToDouble(Resources.FontSizeTitleAndroid);
                Application.Current.Resources["FontSizeHeader"] = Convert.ToDouble(Resources.FontSizeHeaderAndroid);
                Application.Current.Resources["FontSizeSubtitle"] = Convert.ToDouble(Resources.FontSizeSubtitleAndroid);
                Application.Current.Resources["FontSizeCaption"] = Convert.ToDouble(Resources.FontSizeCaptionAndroid);
                Application.Current.Resources["FontSizeDefault"] = Convert.ToDouble(Resources.FontSizeDefaultAndroid);
                Application.Current.Resources["FontSizeMedium"] = Convert.ToDouble(Resources.FontSizeMediumAndroid);
                Application.Current.Resources["FontSizeDrawer"] = Convert.ToDouble(Resources.FontSizeDrawerAndroid);
                Application.Current.Resources["MainFontFamily"] = Resources.FontNameAndroid;
            }
            else
            {
                Application.Current.Resources["FontSizeLarge"] = Convert.ToDouble(Resources.FontSizeLargeiOS);
                Application.Current.Resources["FontSizeMicro"] = Convert.ToDouble(Resources.FontSizeMicroiOS);
                Application.Current.Resources["FontSizeSmall"] = Convert.ToDouble(Resources.FontSizeSmalliOS);
                Application.Current.Resources["FontSizeTitle"] = Convert.ToDouble(Resources.FontSizeTitleiOS);
                Application.Current.Resources["FontSizeHeader"] = Convert.ToDouble(Resources.FontSizeHeaderiOS);
                Application.Current.Resources["FontSizeSubtitle"] = Convert.ToDouble(Resources.FontSizeSubtitleiOS);
                Application.Current.Resources["FontSizeCaption"] = Convert.ToDouble(Resources.FontSizeCaptioniOS);
                Application.Current.Resources["FontSizeDefault"] = Convert.ToDouble(Resources.FontSizeDefaultiOS);
                Application.Current.Resources["FontSizeMedium"] = Convert.ToDouble(Resources.FontSizeMediumiOS);
                Application.Current.Resources["FontSizeDrawer"] = Convert.ToDouble(Resources.FontSizeDraweriOS);
                Application.Current.Resources["MainFontFamily"] = Resources.FontNameiOS;
            }
        }

        /// <summary>
        /// Resolve Static Resource with Inline String
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static object GetStaticResource(string resourceName)
        {
            // ResourceDictionary's indexer throws KeyNotFoundException for a missing key. The
            // catch turns that into a null return, which callers must handle.
            try
            {
                return Application.Current.Resources[resourceName];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return null;
        }

        /// <summary>
        /// Display notification Alert
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public static void DisplayNotificationAlert(string title, string message)
        {
            // A dialog appears only when ApiConstants.AllowNotification is true and the platform
            // is Android; in every other case the call does nothing.
            if (ApiConstants.AllowNotification)
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    // A fresh DialogService is created for each call, and no instance is kept
                    // between alerts.
                    DialogService dialogService = new DialogService();
                    dialogService.ShowDialog(message, title, Resources.OK);
                }
            }
        }

        /// <summary>
        /// Blank Image
        /// </summary>
        public static string BlankImage { get; set; } = "noimage_product";

        /// <summary>
        /// Go OrgCategory display Product List
        /// </summary>
        /// <param name = "items" ></ param >
        public static ObservableCollection<Item> SetItemMenuContent(List<Item> items)
        {
            // A null list gives an empty collection, because the loop condition checks items
            // before every pass. Each output Item is new; the source items are read but not
            // changed.
            var menuContent = new ObservableCollection<Item>();

            for (int i = 0; items != null && i < items.Count; i++)
            {
                Item item = new Item();
                item.Id = items[i].Id;
                item.Name = items[i].Name;
                item.Sku = items[i].Sku;

                item.Price = items[i].Price;
                item.Type_id = items[i].Type_id;

                // Prices use the format #0.000, so 12.5 prints as 12.500, wrapped in spaces and
                // followed by the currency label. In dollar mode the price is first multiplied by
                // CurrentRate: price 10 at rate 0.27 prints 2.700.
                if (CurrentCurrency == "Dollar")
                {
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.CurrencyDollar, item.Price * CurrentRate);
                }
                else
                {
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.Currency, item.Price);
                }

                // SingleOrDefault throws if an item carries the same attribute code twice, and a
                // null Custom_attributes throws in Where. The same holds for the other attribute
                // lookups below.
                var lowPrice = items[i].Custom_attributes.Where(x => x.attribute_code == "lowest_price").Select(x => x.value)?.SingleOrDefault()?.ToString();
                if (!string.IsNullOrEmpty(lowPrice))
                {
                    if (CurrentCurrency == "Dollar")
                    {
                        double lowestPriceValue = Convert.ToDouble(lowPrice);
                        var lowPriceAfter = lowestPriceValue * CurrentRate;
                        item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.CurrencyDollar, lowPriceAfter);
                    }
                    else
                    {
                        item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.Currency, Convert.ToDouble(lowPrice));
                    }
                }

                // Items default to in stock, and only a quantity of exactly 0 marks them out of
                // stock. A missing qty leaves the item in stock with Quantity 0, and a negative
                // qty also stays in stock.
                item.IsInStock = true;
                int? intQty = items[i]?.extension_attributes?.qty;
                if (intQty == 0)
                {
                    item.IsInStock = false;
                }

                item.Quantity = intQty ?? default(int);

                var specPrice = items[i].Custom_attributes.Where(x => x.attribute_code == "special_price").Select(x => x.value)?.SingleOrDefault()?.ToString();
                if (!string.IsNullOrEmpty(specPrice))
                {
                    item.IsPromotion = true;
                    // The "before" price is taken after any lowest_price override, so it shows
                    // whichever price was displayed before this step. In dollar mode the special
                    // price is converted by CurrentRate, as the regular price is.
                    item.PriceBeforeFormatted = item.PriceFormatted;
                    if (CurrentCurrency == "Dollar")
                    {
                        item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.CurrencyDollar, Convert.ToDouble(specPrice) * CurrentRate);
                    }
                    else
                    {
                        item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.Currency, Convert.ToDouble(specPrice));
                    }
                }
                item.ShortDescription = items[i]?.Custom_attributes?.SingleOrDefault(x => x.attribute_code == "short_description")?.value?.ToString();

                if (!string.IsNullOrEmpty(item.ShortDescription))
                {
                    // Tags are stripped and line breaks are flattened to spaces, so the summary
                    // reads as one line.
                    item.ShortDescription = Helper.HtmlToPlainText(item?.ShortDescription).Replace(Environment.NewLine, " ");
                }

                // Long summaries are cut to 120 characters plus "..", so a 150-character text
                // becomes 122 characters.
                if (item?.ShortDescription?.Length > 120)
                {
                    item.ShortDescription = item?.ShortDescription?.Substring(0, 120) + "..";
                }

                // PriceAfter is set only when the comparison price is nonzero and differs from the
                // base price, and it holds plain, unconverted number text. Simple products compare
                // minimal_price with Price; configurable ones compare price_after_text with
                // price_before_text.
                if (item.Type_id == "simple")
                {
                    var minimalPrice = items[i].Custom_attributes.Where(x => x.attribute_code == "minimal_price").Select(x => x.value)?.SingleOrDefault()?.ToString();

                    double minimalPriceAfter = 0;
                    // TryParse leaves 0 for null or non-numeric text, and the check below treats 0
                    // as no minimal price.
                    double.TryParse(minimalPrice, out minimalPriceAfter);

                    if (minimalPriceAfter != 0 && item.Price != minimalPriceAfter)
                    {
                        item.PriceAfter = minimalPriceAfter.ToString();
                    }
                }
                else if (item.Type_id == "configurable")
                {
                    var priceAfterText = items[i].Custom_attributes.Where(x => x.attribute_code == "price_after_text").Select(x => x.value)?.SingleOrDefault()?.ToString();
                    var priceBeforeText = items[i].Custom_attributes.Where(x => x.attribute_code == "price_before_text").Select(x => x.value)?.SingleOrDefault()?.ToString();

                    double priceAfter = 0, priceBefore = 0;

                    if (!string.IsNullOrEmpty(priceAfterText))
                    {
                        double.TryParse(priceAfterText, out priceAfter);
                    }

                    if (!string.IsNullOrEmpty(priceBeforeText))
                    {
                        double.TryParse(priceBeforeText, out priceBefore);
                    }

                    // Example: a before price of 20 and an after price of 15 give PriceAfter "15".
                    // An after price of 0, or two equal values, leave PriceAfter unset.
                    if (priceAfter != 0 && priceBefore != 0 && priceBefore != priceAfter)
                    {
                        item.PriceAfter = priceAfter.ToString();
                    }
                }


                // Image and thumbnail both come from small_image behind the same fixed media cache
                // path. Without that attribute, the result is the bare path prefix.
                item.Image = "http://www.lens-shop.example/pub/media/catalog/product/cache/13b388363e42d6e34162c5acc44d539d/" + items[i].Custom_attributes.Where(x => x.attribute_code == "small_image").Select(x => x.value)?.SingleOrDefault()?.ToString();
                item.Thumnbnail = "http://www.lens-shop.example/pub/media/catalog/product/cache/13b388363e42d6e34162c5acc44d539d/" + items[i].Custom_attributes.Where(x => x.attribute_code == "small_image").Select(x => x.value)?.SingleOrDefault()?.ToString();

                menuContent.Add(item);
            }

            return menuContent;
        }

        /// <summary>
        /// Check If  Have Updates
        /// </summary>
        /// <param name="listViewItems"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public static (bool, bool, bool) CheckIfOnlineHaveUpdates(ObservableCollection<Item> listViewItems, List<Item> items)
        {
            // Returns (added, modified, last page). Added is true when the existing list is null
            // or empty and at least one item arrives, or when any incoming Id is absent from the
            // list. Example: existing Ids {1, 2} and incoming {2, 3} give added true, because 3 is
            // new.
            var bAdded = false;
            var bModified = false;
            var IsLastPage = false;
            // items must not be null, and an empty list leaves every flag false. Each incoming
            // item scans the whole existing list, so cost grows with the product of both sizes.
            items.ForEach(x =>
            {
                if (listViewItems == null || listViewItems.Count == 0)
                {
                    bAdded = true;
                }
                else
                {
                    if (listViewItems.Count(a => a?.Id == x?.Id) == 0)
                    {
                        bAdded = true;
                    }
                }

                // Any single incoming item flagged IsLastPage sets the last-page result, whatever
                // its position.
                if (x.IsLastPage)
                {
                    IsLastPage = true;
                }
            });

            return (bAdded, bModified, IsLastPage);
        }

        /// <summary>
        /// Set Item Details
        /// </summary>
        /// <param name="itemDetails"></param>
        public static Item SetItemDetails(ItemDetails itemDetails)
        {
            // Builds a new Item from one product detail response. Unlike SetItemMenuContent, it
            // also fills the gallery, stock text, bundle options and the raw attributes.
            Item item = new Item();
            item.Description = itemDetails.custom_attributes.SingleOrDefault(x => x.attribute_code == "description")?.value?.ToString();
            if (!string.IsNullOrEmpty(item.Description))
            {
                // A line break is inserted after each opening <p>, including the right-aligned
                // form, so paragraphs stay on separate lines once HtmlToPlainText removes the
                // tags.
                item.Description = item?.Description?.Replace("<p>", "<p> \r\n").Replace("<p style=\"text-align: right;\">", "<p> \r\n");
                item.Description = Helper.HtmlToPlainText(item?.Description);
            }
            item.ShortDescription = itemDetails.custom_attributes.SingleOrDefault(x => x.attribute_code == "short_description")?.value?.ToString();
            if (!string.IsNullOrEmpty(item.ShortDescription))
            {
                item.ShortDescription = item?.ShortDescription?.Replace("<p>", "<p>\r\n").Replace("<p style=\"text-align: right;\">", "<p> \r\n");
                item.ShortDescription = Helper.HtmlToPlainText(item?.ShortDescription);
            }
            // sku must be non-null. SkuModified keeps the part before the first hyphen, so
            // "AB-12-R" becomes "AB"; a sku with no hyphen is kept whole.
            item.Sku = itemDetails.sku.ToString();
            item.SkuOrg = itemDetails.sku.ToString();
            item.SkuModified = itemDetails.sku.Split('-')?[0];

            var image = itemDetails?.custom_attributes?.SingleOrDefault(x => x.attribute_code == "image");
            item.Image = "http://www.lens-shop.example/pub/media/catalog/product/cache/13b388363e42d6e34162c5acc44d539d/" + image?.value;
            // Quantity is set only when stock_item exists. Otherwise it keeps its default, which
            // fails the greater-than-zero test for the stock text below.
            if (itemDetails?.extension_attributes?.stock_item != null)
            {
                item.Quantity = (int)itemDetails?.extension_attributes?.stock_item.qty;
            }
            // IsInStock takes the reported flag as it is, which may be null; the stock text below
            // is driven by Quantity instead.
            item.IsInStock = itemDetails?.extension_attributes?.stock_item?.is_in_stock;
            item.QuantityToAddToCart = 1;

            item.Name = itemDetails.name;
            // name must be non-null. NameModified keeps the part before the first hyphen, like
            // SkuModified.
            item.NameModified = itemDetails.name.Split('-')?[0];
            item.Price = itemDetails.price;

            // PriceAfterFormatted starts as the list price and is replaced further down if a
            // special price exists.
            if (CurrentCurrency == "Dollar")
            {
                item.PriceAfterFormatted = string.Format(" {0:#0.000} " + Resources.CurrencyDollar, item.Price * CurrentRate);
            }
            else
            {
                item.PriceAfterFormatted = string.Format(" {0:#0.000} " + Resources.Currency, item.Price);
            }

            var lowPrice = itemDetails.custom_attributes.Where(x => x.attribute_code == "lowest_price").Select(x => x.value)?.SingleOrDefault()?.ToString();
            if (!string.IsNullOrEmpty(lowPrice))
            {
                if (CurrentCurrency == "Dollar")
                {
                    double lowestPriceValue = Convert.ToDouble(lowPrice);
                    var lowPriceAfter = lowestPriceValue * CurrentRate; 
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.CurrencyDollar, lowPriceAfter);
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.Currency, item.Price);
                }
                else
                {
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.Currency, Convert.ToDouble(lowPrice));
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.Currency, item.Price);
                }
            }

            // With a special price, PriceAfterFormatted shows the special price and PriceFormatted
            // shows the list price beside it for comparison.
            var specPrice = itemDetails.custom_attributes.Where(x => x.attribute_code == "special_price").Select(x => x.value)?.SingleOrDefault()?.ToString();
            if (!string.IsNullOrEmpty(specPrice))
            {
                item.IsPromotion = true;
                // In dollar mode both the promotional price and the list price are converted by
                // CurrentRate.
                if (CurrentCurrency == "Dollar")
                {
                    double specPriceValue = Convert.ToDouble(specPrice);
                    var specpriceafter = specPriceValue * CurrentRate; 
                    item.PriceAfterFormatted = string.Format(" {0:#0.000} " + Resources.CurrencyDollar, specpriceafter);
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.CurrencyDollar, item.Price * CurrentRate);
                }
                else
                {
                    item.PriceAfterFormatted = string.Format(" {0:#0.000} " + Resources.Currency, Convert.ToDouble(specPrice));
                    item.PriceFormatted = string.Format(" {0:#0.000} " + Resources.Currency, item.Price);
                }
            }
            // The raw attribute list is kept on the item alongside the fields decoded from it.
            item.Custom_attributes = itemDetails.custom_attributes;
            item.Type_id = itemDetails.type_id;
            item.SizeCode = itemDetails?.custom_attributes.SingleOrDefault(x => x.attribute_code == "size")?.value?.ToString();
            item.ColorCode = itemDetails?.custom_attributes?.SingleOrDefault(x => x.attribute_code == "color")?.value?.ToString();
            // The two collections hold equal but distinct RotatorModel instances for each gallery
            // file, so changing one collection does not alter the other. A null gallery leaves
            // both empty.
            item.ImageCollection = new ObservableCollection<RotatorModel>();
            item.ImageCollectionOrg = new List<RotatorModel>();
            itemDetails.media_gallery_entries?.ForEach(x =>
            {
                item.ImageCollection.Add(new RotatorModel("http://www.lens-shop.example/pub/media/catalog/product/cache/13b388363e42d6e34162c5acc44d539d/" + x.file));
                item.ImageCollectionOrg.Add(new RotatorModel("http://www.lens-shop.example/pub/media/catalog/product/cache/13b388363e42d6e34162c5acc44d539d/" + x.file));
            });
            // Bundles use the first option group for the left-side links and the second for the
            // right. The stored default index is that of the last link with is_default, because
            // later matches overwrite earlier ones: defaults at positions 0 and 2 give 2. With no
            // default, the index keeps the Item's default value.
            if (itemDetails.type_id == "bundle")
            {
                if (itemDetails?.extension_attributes?.bundle_product_options.Count >= 1)
                {
                    item.ProductLinksLeft = itemDetails?.extension_attributes?.bundle_product_options[0]?.product_links;
                    int index = 0;
                    item.ProductLinksLeft?.ForEach(x =>
                    {
                        if (x.is_default)
                        {
                            item.ProductLinksLeftIndex = index;
                        }
                        index++;
                    });
                }
                if (itemDetails?.extension_attributes?.bundle_product_options.Count >= 2)
                {
                    int index = 0;
                    item.ProductLinksRight = itemDetails?.extension_attributes?.bundle_product_options[1]?.product_links;
                    index = 0;
                    item.ProductLinksRight?.ForEach(x =>
                    {
                        if (x.is_default)
                        {
                            item.ProductLinksRightIndex = index;
                        }
                        index++;
                    });
                }
            }

            // The placeholder texts are fixed English strings, not values from Resources.
            item.LeftPrescription = "Select Left Prescription";
            item.RightPrescription = "Select Right Prescription";

            // A quantity above 0 shows the in-stock text; otherwise both AvailableInStock and
            // OutOfStock hold the out-of-stock text.
            if (item?.Quantity > 0)
            {
                item.AvailableInStock = Resources.AvailableInStock;
                item.OutOfStock = "";
            }
            else
            {
                item.AvailableInStock = Resources.OutOfStock;
                item.OutOfStock = Resources.OutOfStock;
            }

            return item;
        }

        /// <summary>
        /// Set Item Details or virtual Item
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <param name="itemDetails"></param>
        public static void SetItemDetailsForVirtualItem(Item selectedItem, ItemDetails itemDetails)
        {
            // Updates selectedItem in place instead of returning a new Item. extension_attributes
            // and stock_item must both be present for the quantity line to succeed.
            selectedItem.Sku = itemDetails.sku.ToString();
            selectedItem.Quantity = (int)itemDetails.extension_attributes.stock_item.qty;
            selectedItem.IsInStock = itemDetails?.extension_attributes?.stock_item?.is_in_stock;
            selectedItem.Name = itemDetails.name;
            selectedItem.Price = itemDetails.price;
            // PriceAfter is cleared first, so a value from an earlier call does not survive when
            // the new data has no qualifying special price.
            selectedItem.PriceAfter = "";

            // Only virtual products use a special price here, and it is kept when it is nonzero
            // and differs from the price. Example: price 30 with special_price 25 sets PriceAfter
            // to "25"; special_price 30 leaves it empty.
            if (itemDetails.type_id == "virtual")
            {
                var specPrice = itemDetails?.custom_attributes?.Where(x => x.attribute_code == "special_price")?.Select(x => x.value)?.SingleOrDefault()?.ToString();

                double specPriceValue = 0;
                double.TryParse(specPrice, out specPriceValue);

                if (specPriceValue != 0 && itemDetails.price != specPriceValue)
                {
                    selectedItem.PriceAfter = specPriceValue.ToString();
                }
            }

            selectedItem.AvailableInStock = "";
            selectedItem.OutOfStock = "";

            // Unlike SetItemDetails, an item with no stock leaves AvailableInStock empty and puts
            // the out-of-stock text only in OutOfStock.
            if (selectedItem.Quantity > 0)
            {
                selectedItem.AvailableInStock = Resources.AvailableInStock;
                selectedItem.OutOfStock = "";
            }
            else
            {
                selectedItem.AvailableInStock = "";
                selectedItem.OutOfStock = Resources.OutOfStock;
            }
        }

        /// <summary>
        /// Clear ObservableCollection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        public static void ClearObservableCollection<T>(this ObservableCollection<T> list) {
            // ObservableCollection.Clear raises a single Reset change notification rather than one
            // removal per item. Calling this extension on a null collection throws.
            list.Clear();
        }

        /// <summary>
        /// Hide animation Timer Elapsed
        /// </summary>
        /// <returns></returns>
        public static bool HideAnimationTimerElapsed(Item itemMenuTimerElapsed)
        {
            // The 0.1 decrement is queued to the main thread, while the check below runs right
            // away on the calling thread. The return value therefore reflects IconOpacity as it
            // stands when the check runs: true while it is above 0, false at 0 or below.
            Device.BeginInvokeOnMainThread(() =>
            {
                itemMenuTimerElapsed.IconOpacity = itemMenuTimerElapsed.IconOpacity - 0.1f;
            });

            if (itemMenuTimerElapsed.IconOpacity > 0f)
            {
                return true;
            }

            return false;
        }
        #endregion
        #endregion
    }
}
