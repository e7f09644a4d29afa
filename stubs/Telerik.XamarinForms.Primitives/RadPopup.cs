// Stands in for Telerik's RadPopup (Telerik UI for Xamarin): attached to a Grid through RadPopup.Popup, it adds
// its content to that Grid, covering it, while IsOpen is true; attached to a ContentView, it is that view's content.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public enum PopupAnimationType
    {
        Fade,
        Zoom
    }

    public enum PlacementMode
    {
        Center
    }

    /// <summary>
    /// A popup attached to a layout (<c>&lt;primitives:RadPopup.Popup&gt;</c>). While open, its content is the
    /// layout's last child, spanning all its rows and columns, with the layout's BindingContext.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class RadPopup : Element
    {
        public static readonly BindableProperty PopupProperty =
            BindableProperty.CreateAttached("Popup", typeof(RadPopup), typeof(RadPopup), null,
                propertyChanged: (b, o, n) => OnPopupChanged(b, (RadPopup)o, (RadPopup)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(RadPopup), null,
                propertyChanged: (b, o, n) => ((RadPopup)b).OnContentChanged((View)o, (View)n));

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPopup), false,
                propertyChanged: (b, o, n) => ((RadPopup)b).UpdateShown());

        /// <summary>
        /// IsModal, AnimationType, AnimationDuration, Placement, OutsideBackgroundColor and
        /// VerticalOffset are only stored in this stub and change nothing on screen, whereas
        /// Telerik's popup uses them to animate, place and offset the popup and, when modal, to
        /// shade the area around it.
        /// </summary>
        public static readonly BindableProperty IsModalProperty =
            BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(RadPopup), false);

        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(PopupAnimationType), typeof(RadPopup), PopupAnimationType.Fade);

        public static readonly BindableProperty AnimationDurationProperty =
            BindableProperty.Create(nameof(AnimationDuration), typeof(int), typeof(RadPopup), 0);

        public static readonly BindableProperty PlacementProperty =
            BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(RadPopup), PlacementMode.Center);

        public static readonly BindableProperty OutsideBackgroundColorProperty =
            BindableProperty.Create(nameof(OutsideBackgroundColor), typeof(Color), typeof(RadPopup), Color.Default);

        public static readonly BindableProperty VerticalOffsetProperty =
            BindableProperty.Create(nameof(VerticalOffset), typeof(double), typeof(RadPopup), 0.0);

        private Element _host;

        public static RadPopup GetPopup(BindableObject bindable) => (RadPopup)bindable.GetValue(PopupProperty);

        public static void SetPopup(BindableObject bindable, RadPopup value) => bindable.SetValue(PopupProperty, value);

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public bool IsModal
        {
            get => (bool)GetValue(IsModalProperty);
            set => SetValue(IsModalProperty, value);
        }

        public PopupAnimationType AnimationType
        {
            get => (PopupAnimationType)GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        public int AnimationDuration
        {
            get => (int)GetValue(AnimationDurationProperty);
            set => SetValue(AnimationDurationProperty, value);
        }

        public PlacementMode Placement
        {
            get => (PlacementMode)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public Color OutsideBackgroundColor
        {
            get => (Color)GetValue(OutsideBackgroundColorProperty);
            set => SetValue(OutsideBackgroundColorProperty, value);
        }

        public double VerticalOffset
        {
            get => (double)GetValue(VerticalOffsetProperty);
            set => SetValue(VerticalOffsetProperty, value);
        }

        private static void OnPopupChanged(BindableObject bindable, RadPopup oldPopup, RadPopup newPopup)
        {
            oldPopup?.Detach();
            newPopup?.Attach(bindable as Element);
        }

        private void Attach(Element host)
        {
            _host = host;
            if (host == null)
                return;
            Parent = host;
            host.BindingContextChanged += OnHostBindingContextChanged;
            UpdateShown();
        }

        private void Detach()
        {
            if (_host == null)
                return;
            _host.BindingContextChanged -= OnHostBindingContextChanged;
            Hide();
            _host = null;
            Parent = null;
        }

        private void OnHostBindingContextChanged(object sender, System.EventArgs e)
        {
            SetInheritedBindingContext(this, _host.BindingContext);
        }

        private void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null && oldContent.Parent is Layout<View> layout)
                layout.Children.Remove(oldContent);
            if (newContent != null)
                newContent.Parent = this;
            UpdateShown();
        }

        private void UpdateShown()
        {
            if (IsOpen)
                Show();
            else
                Hide();
        }

        /// <summary>
        /// Shown content joins the host's own children and is laid out inside the host, whereas
        /// Telerik's popup appears above the page in a layer of its own.
        /// </summary>
        private void Show()
        {
            var content = Content;
            if (_host is ContentView view && content != null)
            {
                view.Content = content;
                return;
            }
            if (!(_host is Layout<View> layout) || content == null || layout.Children.Contains(content))
                return;

            if (layout is Grid grid)
            {
                Grid.SetRow(content, 0);
                Grid.SetColumn(content, 0);
                Grid.SetRowSpan(content, System.Math.Max(1, grid.RowDefinitions.Count));
                Grid.SetColumnSpan(content, System.Math.Max(1, grid.ColumnDefinitions.Count));
            }

            layout.Children.Add(content);
        }

        private void Hide()
        {
            var content = Content;
            if (_host is ContentView view && content != null && view.Content == content)
                view.Content = null;
            else if (content == null || !(_host is Layout<View> layout) || !layout.Children.Contains(content))
                return;
            else
                layout.Children.Remove(content);
            // Closed, the content stays under the popup so its bindings and resources keep a parent chain.
            content.Parent = this;
        }
    }
}
