/*
 * A reusable navigation-bar view that exposes a title and five visibility switches as bindable
 * properties, so a page can set or bind them from XAML. Each property is registered with a change
 * callback that copies the new value onto one named child of the view's markup: the title label,
 * back button, logo, cart or search area. Because these callbacks fire only when a stored value
 * changes, the children keep the appearance set in the markup until a caller assigns a different
 * value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class _ControlsNavigationBar : global::Xamarin.Forms.ContentView
    {
        public _ControlsNavigationBar ()
        {
            // Creates the named children such as lblTitle and viewCart. Every change callback
            // below writes to one of them.
            InitializeComponent ();
        }

        /// <summary>
        /// Defaults to an empty string with one-way binding, so updates flow from the binding
        /// source to the bar but not back.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty
            .Create ("Title", typeof(string), typeof(VisualElement), "", BindingMode.OneWay,
                     null, TitlePropertyChanged, null, null, null);
        public string Title
        {
            // Uses the null-conditional call, so a null stored value reads back as null instead of
            // throwing.
            get { return GetValue (TitleProperty)?.ToString (); }
            set { SetValue (TitleProperty, value); }
        }
        /// <summary>
        /// The cast assumes the property is only ever set on this view. A null title leaves the
        /// label's text null.
        /// </summary>
        static void TitlePropertyChanged (BindableObject bindable, object oldValue, object newValue)
        {
            ((_ControlsNavigationBar)bindable).lblTitle.Text = newValue?.ToString ();
        }

        /// <summary>
        /// All four visibility properties default to true and bind two-way, so a change made on the
        /// view is written back to a bound source property.
        /// </summary>
        public static readonly BindableProperty BackButtonIsVisibleProperty = BindableProperty
            .Create ("BackButtonIsVisible", typeof(bool), typeof(VisualElement), true, BindingMode.TwoWay,
                     null, BackButtonIsVisiblePropertyChanged, null, null, null);
        public bool BackButtonIsVisible
        {
            get { return (bool)GetValue (BackButtonIsVisibleProperty); }
            set { SetValue (BackButtonIsVisibleProperty, value); }
        }
        /// <summary>
        /// The unboxing cast works because the property is registered as bool, so newValue is
        /// always a boolean here.
        /// </summary>
        static void BackButtonIsVisiblePropertyChanged (BindableObject bindable, object oldValue, object newValue)
        {
            ((_ControlsNavigationBar)bindable).viewBackButton.IsVisible = (bool)newValue;
        }

        public static readonly BindableProperty TitleIsVisibleProperty = BindableProperty
            .Create ("TitleIsVisible", typeof(bool), typeof(VisualElement), true, BindingMode.TwoWay,
                     null, TitleIsVisiblePropertyChanged, null, null, null);
        public bool TitleIsVisible
        {
            get { return (bool)GetValue (TitleIsVisibleProperty); }
            set { SetValue (TitleIsVisibleProperty, value); }
        }
        /// <summary>
        /// Hides only the label itself. The bar's other children are left as they are.
        /// </summary>
        static void TitleIsVisiblePropertyChanged (BindableObject bindable, object oldValue, object newValue)
        {
            ((_ControlsNavigationBar)bindable).lblTitle.IsVisible = (bool)newValue;
        }

        public static readonly BindableProperty LogoIsVisibleProperty = BindableProperty
            .Create ("LogoIsVisible", typeof(bool), typeof(VisualElement), true, BindingMode.TwoWay,
                     null, LogoIsVisiblePropertyChanged, null, null, null);
        public bool LogoIsVisible
        {
            get { return (bool)GetValue (LogoIsVisibleProperty); }
            set { SetValue (LogoIsVisibleProperty, value); }
        }
        /// <summary>
        /// Toggles just the logo image. The title's visibility is set separately through
        /// TitleIsVisible.
        /// </summary>
        static void LogoIsVisiblePropertyChanged (BindableObject bindable, object oldValue, object newValue)
        {
            ((_ControlsNavigationBar)bindable).imgLogo.IsVisible = (bool)newValue;
        }

        public static readonly BindableProperty CartIsVisibleProperty = BindableProperty
            .Create ("CartIsVisible", typeof(bool), typeof(VisualElement), true, BindingMode.TwoWay,
                     null, CartIsVisiblePropertyChanged, null, null, null);
        public bool CartIsVisible
        {
            get { return (bool)GetValue (CartIsVisibleProperty); }
            set { SetValue (CartIsVisibleProperty, value); }
        }
        /// <summary>
        /// Same pattern as the callbacks above, applied to the cart area.
        /// </summary>
        static void CartIsVisiblePropertyChanged (BindableObject bindable, object oldValue, object newValue)
        {
            ((_ControlsNavigationBar)bindable).viewCart.IsVisible = (bool)newValue;
        }

        public static readonly BindableProperty SearchIsVisibleProperty = BindableProperty
            .Create ("SearchIsVisible", typeof(bool), typeof(VisualElement), true, BindingMode.TwoWay,
                     null, SearchIsVisiblePropertyChanged, null, null, null);
        public bool SearchIsVisible
        {
            get { return (bool)GetValue (SearchIsVisibleProperty); }
            set { SetValue (SearchIsVisibleProperty, value); }
        }
        /// <summary>
        /// The last of the five visibility switches. It affects only the search area.
        /// </summary>
        static void SearchIsVisiblePropertyChanged (BindableObject bindable, object oldValue, object newValue)
        {
            ((_ControlsNavigationBar)bindable).viewSearch.IsVisible = (bool)newValue;
        }
    }
}
