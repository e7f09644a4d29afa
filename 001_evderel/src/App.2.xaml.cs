using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;
using evderel.Generics;
using evderel.ViewModels;
using evderel.Views;
using Plugin.Settings.Abstractions;
using evderel.Services;
using System.Collections.Generic;
using Plugin.Multilingual;
using evderel.Extensions;
using Newtonsoft.Json;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Acr.UserDialogs;
namespace evderel
{
    public partial class App : Application
    {
		#region Attributes
		string LanguageKey = "LanguageKey";

		#endregion
		#region Attributes
		public static float ScreenWidth
        {
            get;
            set;
        }

        public static float ScreenHeight
        {
            get;
            set;
        }
        #endregion

            #region Contructor
        public App()
        {
            this.InitializeComponent();

            // Must run after InitializeComponent, because it reads FontSizeMedium from the merged
            // XAML resources; passes null when that key is missing or not a double.
            Resources["FontSizeMenu"] = Stylings.FontMenu(Resources["FontSizeMedium"] as double?);
            // Windows and Android styles differ only in corner radius, 5 against 0; the remaining
            // setters must be kept in step by hand.
            Style windowsButton = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = Button.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderWidthProperty, Value = 2.0 },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 5 },
                    new Setter { Property = Button.FontFamilyProperty, Value = Resources["MainFontFamily"] as string },
                    new Setter { Property = Button.FontSizeProperty, Value = Resources["FontSizeSmall"] }
                }
            };
            Resources["WindowsButtons"] = windowsButton;

            Style androidButton = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.TextColorProperty, Value =Color.White },
                    new Setter { Property = Button.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderWidthProperty, Value = 2.0 },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 0 },
                    new Setter { Property = Button.FontFamilyProperty, Value = Resources["MainFontFamily"] as string },
                        new Setter { Property = Button.FontSizeProperty, Value = Resources["FontSizeSmall"] }

                }
            };
            Resources["AndroidButtons"] = androidButton;


            // The page is built only after both button styles are stored, so RootPage can find
            // them in Resources.
            MainPage = new RootPage();
		}

		/// <summary>
		/// Not called from the constructor shown here; the culture and push setup take effect only
		/// when something calls it.
		/// </summary>
		public void SetPreferences()
		{
			var culture = AppearanceManager.RetrieveSetting(LanguageKey);
			// Falls back to British English when no language has been saved, or when an empty
			// string was saved.
			var language = (string.IsNullOrEmpty(culture)) ? "en-GB" : culture;
			// An unknown culture name that was saved earlier throws CultureNotFoundException here.
			var cultureInfo = new CultureInfo(language);
			CrossMultilingual.Current.CurrentCultureInfo = cultureInfo;
			// The current and default cultures are both set, so a lookup without a translation
			// falls back to the chosen language and not a fixed one.
			CrossMultilingual.Current.DefaultCultureInfo = cultureInfo;
			LocaleExtension.Culture = cultureInfo;

			#region One Signal
			// Replace 'YOUR_ONESIGNAL_APP_ID' with your OneSignal App ID.
			OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").Settings(new Dictionary<string, bool>() {
						  { IosSettings.kOSSettingsKeyAutoPrompt, false },
						  { IosSettings.kOSSettingsKeyInAppLaunchURL, false } }).EndInit();

			// With auto-prompt off, iOS shows the permission request only here, not at init.
			OneSignal.Current.RegisterForPushNotifications();


			#endregion
		}

		#endregion

		#region Methods 
		DataTemplate CreateTabItemTemplate()
		{
			// The factory runs once per tab item, so each item gets its own grid, image and label.
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					Margin = new Thickness(0, 0),
					RowDefinitions =
					{
						new RowDefinition { Height = 28 },
						new RowDefinition { Height = 30 }
					}
				};

				var icon = new Image
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HeightRequest = 20,
					Margin = new Thickness(0, 0, 0, 0)
				};
				icon.SetBinding(Image.SourceProperty, "Icon");
				Grid.SetRow(icon, 0);
				grid.Children.Add(icon);

				var caption = new Label();
				Grid.SetRow(caption, 1);
				caption.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
				// The caption colour comes from the converter applied to IsSelected; a missing
				// resource makes the cast yield null.
				caption.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)Resources["booleanAccentConverter"]));
				caption.Style = (Style)Resources["LabelTextStyle"];
				caption.FontFamily = (string)Resources["MainFontFamily"];
				// Unboxing throws if FontSizeMicro is absent or isn't a double.
				caption.FontSize = (double)Resources["FontSizeMicro"];
				caption.HorizontalTextAlignment = TextAlignment.Center;
				caption.HorizontalOptions = LayoutOptions.Center;
				caption.VerticalOptions = LayoutOptions.CenterAndExpand;
				caption.Margin = new Thickness(0, 2, 0, 0);
				grid.Children.Add(caption);

				return grid;
			});
		}
		#endregion
    }
}
