// Stands in for PanCardView's CardsView and CarouselView: an AbsoluteLayout that shows the item at SelectedIndex
// through ItemTemplate, under its other children (such as an IndicatorsControl).
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// Shows one item of ItemsSource at a time, built from ItemTemplate (a DataTemplateSelector is asked for the
    /// item's template) with the item as BindingContext. Changing SelectedIndex shows another item; with
    /// IsCyclical an index past either end wraps round, otherwise it is held at the ends.
    /// </summary>
    public class CardsView : AbsoluteLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView), null,
                propertyChanged: (b, o, n) => ((CardsView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CardsView)b).UpdateShown());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), null,
                propertyChanged: (b, o, n) => ((CardsView)b).UpdateShown(true));

        public static readonly BindableProperty IsCyclicalProperty =
            BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CardsView), false,
                propertyChanged: (b, o, n) => ((CardsView)b).UpdateShown());

        private View _shownView;
        private object _shownItem;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public bool IsCyclical
        {
            get => (bool)GetValue(IsCyclicalProperty);
            set => SetValue(IsCyclicalProperty, value);
        }

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnItemsCollectionChanged;
            if (newItems is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnItemsCollectionChanged;
            UpdateShown();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateShown();
        }

        private void UpdateShown(bool templateChanged = false)
        {
            var items = ItemsSource?.Cast<object>().ToList();
            var count = items?.Count ?? 0;
            var index = SelectedIndex;
            if (count > 0 && (index < 0 || index >= count))
            {
                // Setting the index again comes back here with the index in range.
                SelectedIndex = IsCyclical ? ((index % count) + count) % count : (index < 0 ? 0 : count - 1);
                return;
            }

            var item = count > 0 ? items[index] : null;
            if (!templateChanged && _shownView != null && Equals(item, _shownItem))
                return;

            if (_shownView != null)
                Children.Remove(_shownView);
            _shownView = null;
            _shownItem = item;
            if (item == null || ItemTemplate == null)
                return;

            _shownView = ItemTemplate.CreateContent() as View;
            if (_shownView == null)
                return;

            _shownView.BindingContext = item;
            SetLayoutBounds(_shownView, new Rectangle(0, 0, 1, 1));
            SetLayoutFlags(_shownView, AbsoluteLayoutFlags.All);
            // Below the other children, so an IndicatorsControl stays on top.
            Children.Insert(0, _shownView);
        }
    }

    /// <summary>
    /// A CardsView that shows its items one after another.
    /// </summary>
    public class CarouselView : CardsView
    {
    }
}
