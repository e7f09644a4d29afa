/*
 * Shows a title label and a collection of items, plus a "more" label whose tap passes the view's
 * Type string to a shared home-section handler. Title and ListSource each have a change callback
 * that copies the new value into lblTitle or the collection, while Type is only read when the tap
 * happens.
 */
using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BestSellerView : ContentView
    {
        /// <summary>
        /// Type has no change callback, so whatever value it holds at tap time is the one
        /// forwarded.
        /// </summary>
        public string Type
        {
            get { return GetValue(TypeProperty).ToString(); }
            set { SetValue(TypeProperty, value); }
        }

        public static readonly BindableProperty TypeProperty =
          BindableProperty.Create("Type", typeof(string), typeof(BestSellerView), "");

        public string Title
        {
            get { return GetValue(TitleTextProperty)?.ToString(); }
            set { SetValue(TitleTextProperty, value); }
        }

        public static readonly BindableProperty TitleTextProperty =
          BindableProperty.Create("Title", typeof(string), typeof(BestSellerView), "", propertyChanged: TitleTextPropertyChanged);

        /// <summary>
        /// Each change writes straight into lblTitle, and a null Title clears the label text
        /// through the null-conditional.
        /// </summary>
        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (BestSellerView)bindable;
            view.lblTitle.Text = newValue?.ToString();
        }

        public IEnumerable ListSource
        {
            get { return (IEnumerable)GetValue(ListSourceProperty); }
            set { SetValue(ListSourceProperty, value); }
        }

        public static readonly BindableProperty ListSourceProperty =
          BindableProperty.Create("ListSource", typeof(IEnumerable), typeof(BestSellerView), "", propertyChanged: ListSourcePropertyChanged);

        /// <summary>
        /// Every new ListSource replaces the collection's ItemsSource outright; items are not
        /// merged.
        /// </summary>
        private static void ListSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (BestSellerView)bindable;
            view.CollectionView1.ItemsSource = (IEnumerable)newValue;
        }

        public BestSellerView()
        {
            InitializeComponent();

            // This registration must follow InitializeComponent, because lblMore exists only after
            // it.
            lblMore.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    OnNewProductsMoreCommand();
                })
            });
        }

        async void OnNewProductsMoreCommand()
        {
            // Only the current Type value is handed to TabHomeSection.OnMoreCommand.
            Constants.Global.TabHomeSection.OnMoreCommand(Type);
        }
    }
}
