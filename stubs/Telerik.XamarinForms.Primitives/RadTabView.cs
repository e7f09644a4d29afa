// Stands in for Telerik's RadTabView (Telerik UI for Xamarin): a header strip with one header per tab and the
// selected tab's content, built from a Grid, ContentViews and TapGestureRecognizers.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public enum TabViewHeaderPosition
    {
        Top,
        Bottom
    }

    /// <summary>
    /// Shows the header strip (at the top or the bottom) and the content of the selected item. Selecting by a
    /// header tap, by <see cref="SelectedItem"/> or by an item's IsSelected keeps all three in step.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class RadTabView : ContentView
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(TabViewHeader), typeof(RadTabView), null,
                propertyChanged: (b, o, n) => ((RadTabView)b).OnHeaderChanged((TabViewHeader)o, (TabViewHeader)n));

        public static readonly BindableProperty HeaderPositionProperty =
            BindableProperty.Create(nameof(HeaderPosition), typeof(TabViewHeaderPosition), typeof(RadTabView), TabViewHeaderPosition.Top,
                propertyChanged: (b, o, n) => ((RadTabView)b).UpdateRows());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(TabViewItem), typeof(RadTabView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadTabView)b).OnSelectedItemChanged((TabViewItem)o, (TabViewItem)n));

        private readonly Grid _layout = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
        private readonly Grid _strip = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
        private TabViewItemHost _shownContent;

        public RadTabView()
        {
            _layout.RowDefinitions.Add(new RowDefinition());
            _layout.RowDefinitions.Add(new RowDefinition());
            Items = new ObservableCollection<TabViewItem>();
            Items.CollectionChanged += OnItemsChanged;
            Content = _layout;
            Header = new TabViewHeader();
        }

        public ObservableCollection<TabViewItem> Items { get; }

        public TabViewHeader Header
        {
            get => (TabViewHeader)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public TabViewHeaderPosition HeaderPosition
        {
            get => (TabViewHeaderPosition)GetValue(HeaderPositionProperty);
            set => SetValue(HeaderPositionProperty, value);
        }

        public TabViewItem SelectedItem
        {
            get => (TabViewItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Items are not in the visual tree, so they inherit the tab view's context from here.
            foreach (var item in Items)
                SetInheritedBindingContext(item, BindingContext);
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (TabViewItem item in e.NewItems)
                {
                    if (item.Parent != this)
                        item.Parent = this;
                    if (item.IsSelected)
                        SelectedItem = item;
                }
            }

            // The first item is selected until something else is.
            if (SelectedItem == null && e.Action == NotifyCollectionChangedAction.Add && Items.Count == 1)
                SelectedItem = Items[0];

            BuildStrip();
            UpdateContent();
        }

        private void OnHeaderChanged(TabViewHeader oldHeader, TabViewHeader newHeader)
        {
            if (oldHeader != null)
            {
                oldHeader.Content = null;
                _layout.Children.Remove(oldHeader);
            }

            if (newHeader != null)
            {
                newHeader.Content = _strip;
                _layout.Children.Add(newHeader);
            }

            UpdateRows();
        }

        private void OnSelectedItemChanged(TabViewItem oldItem, TabViewItem newItem)
        {
            if (oldItem != null)
                oldItem.IsSelected = false;
            if (newItem != null)
                newItem.IsSelected = true;
            UpdateContent();
        }

        private void UpdateRows()
        {
            var bottom = HeaderPosition == TabViewHeaderPosition.Bottom;
            _layout.RowDefinitions[0].Height = bottom ? GridLength.Star : GridLength.Auto;
            _layout.RowDefinitions[1].Height = bottom ? GridLength.Auto : GridLength.Star;
            if (Header != null)
                Grid.SetRow(Header, bottom ? 1 : 0);
            if (_shownContent != null)
                Grid.SetRow(_shownContent, bottom ? 0 : 1);
        }

        private void BuildStrip()
        {
            _strip.Children.Clear();
            _strip.ColumnDefinitions.Clear();
            for (var i = 0; i < Items.Count; i++)
            {
                _strip.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                var host = Items[i].HeaderHost;
                Grid.SetColumn(host, i);
                _strip.Children.Add(host);
            }
        }

        private void UpdateContent()
        {
            var item = SelectedItem != null && Items.Contains(SelectedItem) ? SelectedItem : null;
            var host = item?.ContentHost;
            if (host == _shownContent)
                return;

            if (_shownContent != null)
            {
                _layout.Children.Remove(_shownContent);
                // A hidden content stays under its item, so its parent chain still reaches the page.
                _shownContent.Parent = _shownContent.Item;
            }

            _shownContent = host;
            if (host != null)
            {
                _layout.Children.Add(host);
                UpdateRows();
            }
        }
    }
}
