// Stands in for Telerik's TabViewHeader and TabViewHeaderItem (Telerik UI for Xamarin): the strip that holds the
// tab headers, and one tab's header.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// The header strip; the tab view puts the headers of its items in it.
    /// </summary>
    public class TabViewHeader : ContentView
    {
    }

    /// <summary>
    /// One tab's header. Shows its Text in a Label unless a ControlTemplate is set (the template shows Text
    /// through a TemplateBinding). Tapping it selects its tab.
    /// </summary>
    public class TabViewHeaderItem : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem), null);

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewHeaderItem), false, BindingMode.TwoWay);

        private readonly Label _label = new Label();

        public TabViewHeaderItem()
        {
            _label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            Content = _label;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ControlTemplateProperty.PropertyName)
                Content = ControlTemplate == null ? _label : null;
        }
    }
}
