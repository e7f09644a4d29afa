/*
 * Shows a titled list with a "more" link, exposing bindable properties that a parent page sets or
 * binds. The Title and ListSource change callbacks copy each new value straight into the lblTitle
 * and CollectionView1 elements created by the XAML. Tapping lblMore hands the current Type to the
 * shared home section's OnMoreCommand.
 */
using System;
using System.Collections;
using evderel.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrendsView : ContentView
    {
        /// <summary>
        /// Type has no change callback, so its value is only read when the more link is tapped.
        /// </summary>
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(string), typeof(HomeHorizontalView), "", BindingMode.OneWay);
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(HomeHorizontalView), "", BindingMode.OneWay, propertyChanged: TitleTextPropertyChanged);
        public static readonly BindableProperty ListSourceProperty = BindableProperty.Create(nameof(ListSource), typeof(IEnumerable), typeof(TrendsView), "", BindingMode.OneWay, propertyChanged: ListSourcePropertyChanged);

        public CollectionView HomeListView { get; set; }

        public TrendsView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because lblMore is created by it.
            lblMore.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => {OnNewProductsMoreCommand();}) });
        }

        async void OnNewProductsMoreCommand()
        {
            // Type is read at tap time, so the shared handler gets the latest bound value to tell
            // which list's more link was used.
            Constants.Global.TabHomeSection.OnMoreCommand(Type);
        }

        public string Type
        {
            get => GetValue(TypeProperty).ToString();
            set => SetValue(TypeProperty, value);
        }

        public string Title
        {
            get => GetValue(TitleTextProperty)?.ToString();
            set => SetValue(TitleTextProperty, value);
        }

        static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TrendsView)bindable).lblTitle.Text = newValue?.ToString();
        }

        public IEnumerable ListSource
        {
            get => (IEnumerable)GetValue(ListSourceProperty);
            set => SetValue(ListSourceProperty, value);
        }

        static void ListSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TrendsView)bindable).CollectionView1.ItemsSource = (IEnumerable)newValue;
        }
    }
}
