/*
 * Backs a compiled XAML content view with a bindable Title string that a page can set or two-way
 * bind.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using evderel.Models;
using evderel.Utility;
using Polly;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabLogMyAccount : ContentView
    {
        /// <summary>
        /// Defaults to an empty string; TwoWay lets changes made inside the view flow back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(TabLogMyAccount), "", BindingMode.TwoWay);

        public TabLogMyAccount()
        {
            InitializeComponent ();
        }
        /// <summary>
        /// Title
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            // Reads from the bindable property's store, so direct assignments and bindings see the
            // same value.
            get { return this.GetValue(TitleProperty).ToString(); }
            set { this.SetValue(TitleProperty, value); }
        }
    }
}
