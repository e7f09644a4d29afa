/*
 * Shows a titled horizontal list in Xamarin.Forms, made of XAML controls for a title label, a
 * "more" label and a CollectionView. The bindable Title and ListSource properties copy each new
 * value straight into the label and the list through their change callbacks. Type is handed to the
 * home tab section's more handler when "more" is tapped.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeHorizontalView : ContentView
    {
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(string), typeof(HomeHorizontalView), "", BindingMode.TwoWay);

        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(HomeHorizontalView), "", BindingMode.TwoWay, propertyChanged: TitleTextPropertyChanged);
        
        public static readonly BindableProperty ListSourceProperty =
            BindableProperty.Create(nameof(ListSource), typeof(IEnumerable), typeof(HomeHorizontalView), "", BindingMode.TwoWay, propertyChanged: ListSourcePropertyChanged);


        public CollectionView HomeListView { get; set; }

        public HomeHorizontalView()
        {
            InitializeComponent();
            // CollectionView1 exists only after InitializeComponent builds the XAML tree, so this
            // assignment must follow that call.
            HomeListView = CollectionView1;

            lblMore.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnNewProductsMoreCommand())
            });
        }

        private async void DisplayItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private async void OnNewProductsMoreCommand()
        {
            // Type tells the shared handler which section's "more" action to run.
            Constants.Global.TabHomeSection.OnMoreCommand(Type);
        }
        
        public string Type
        {
            set => SetValue(TypeProperty, value);
            // With the empty-string default, this returns "" until a value is set.
            get => GetValue(TypeProperty).ToString();
        }
        
        public string Title
        {
            set => SetValue(TitleTextProperty, value);
            get => GetValue(TitleTextProperty)?.ToString();
        }

        /// <summary>
        /// Writes to lblTitle directly instead of through a XAML binding; a null value clears the
        /// text.
        /// </summary>
        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((HomeHorizontalView)bindable).lblTitle.Text = newValue?.ToString();
        }
        
        public IEnumerable ListSource
        {
            set => SetValue(ListSourceProperty, value);
            get => (IEnumerable)GetValue(ListSourceProperty);
        }

        /// <summary>
        /// A null source casts to null, which empties the CollectionView.
        /// </summary>
        private static void ListSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((HomeHorizontalView)bindable).CollectionView1.ItemsSource = (IEnumerable)newValue;
        }
    }
}
