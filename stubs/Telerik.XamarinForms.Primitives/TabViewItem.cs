// Stands in for Telerik's TabViewItem (Telerik UI for Xamarin): one tab of a RadTabView, holding its header and
// its content. Not a view itself: the tab view shows the two through per-item hosts.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// A tab: its Header sits in the tab view's strip and its Content is shown while it is selected. Both inherit
    /// this item's BindingContext through their hosts, whatever context the strip and the tab view have.
    /// </summary>
    public class TabViewItem : Element
    {
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false,
                propertyChanged: (b, o, n) => ((TabViewItem)b).OnIsSelectedChanged((bool)n));

        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(TabViewHeaderItem), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b).OnHeaderChanged((TabViewHeaderItem)o, (TabViewHeaderItem)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b).ContentHost.Content = (View)n);

        private readonly TapGestureRecognizer _headerTap = new TapGestureRecognizer();

        public TabViewItem()
        {
            HeaderHost = new TabViewItemHost(this);
            ContentHost = new TabViewItemHost(this);
            _headerTap.Tapped += (s, e) => IsSelected = true;
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public TabViewHeaderItem Header
        {
            get => (TabViewHeaderItem)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        internal TabViewItemHost HeaderHost { get; }

        internal TabViewItemHost ContentHost { get; }

        private RadTabView Owner => Parent as RadTabView;

        private void OnIsSelectedChanged(bool isSelected)
        {
            if (Header != null)
                Header.IsSelected = isSelected;

            var owner = Owner;
            if (owner == null || !owner.Items.Contains(this))
                return;
            if (isSelected)
                owner.SelectedItem = this;
            else if (owner.SelectedItem == this)
                owner.SelectedItem = null;
        }

        private void OnHeaderChanged(TabViewHeaderItem oldHeader, TabViewHeaderItem newHeader)
        {
            if (oldHeader != null)
            {
                oldHeader.GestureRecognizers.Remove(_headerTap);
                oldHeader.PropertyChanged -= OnHeaderPropertyChanged;
            }

            if (newHeader != null)
            {
                newHeader.GestureRecognizers.Add(_headerTap);
                newHeader.PropertyChanged += OnHeaderPropertyChanged;
                if (IsSelected)
                    newHeader.IsSelected = true;
            }

            HeaderHost.Content = newHeader;
        }

        private void OnHeaderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TabViewHeaderItem.IsSelectedProperty.PropertyName)
                IsSelected = ((TabViewHeaderItem)sender).IsSelected;
        }
    }

    /// <summary>
    /// Holds an item's header or content in the tab view; its BindingContext follows the item's.
    /// </summary>
    internal sealed class TabViewItemHost : ContentView
    {
        public TabViewItemHost(TabViewItem item)
        {
            Item = item;
            Parent = item;
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: item));
        }

        public TabViewItem Item { get; }
    }
}
