// Stands in for Telerik's RadSideDrawer (Telerik UI for Xamarin): a ContentView that shows its main content and,
// while IsOpen is true, its drawer content over it on the DrawerLocation side.
using Telerik.XamarinForms.Primitives.SideDrawer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telerik.XamarinForms.Primitives
{
    public class RadSideDrawer : ContentView
    {
        public static readonly BindableProperty MainContentProperty =
            BindableProperty.Create(nameof(MainContent), typeof(View), typeof(RadSideDrawer), null,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).OnPartChanged((View)o, (View)n, 0));

        public static readonly BindableProperty DrawerContentProperty =
            BindableProperty.Create(nameof(DrawerContent), typeof(View), typeof(RadSideDrawer), null,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).OnPartChanged((View)o, (View)n, 1));

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadSideDrawer), false,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).UpdateShown());

        public static readonly BindableProperty DrawerLocationProperty =
            BindableProperty.Create(nameof(DrawerLocation), typeof(SideDrawerLocation), typeof(RadSideDrawer), SideDrawerLocation.Left,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).UpdateShown());

        private readonly Grid _layout = new Grid { RowSpacing = 0, ColumnSpacing = 0 };

        public RadSideDrawer()
        {
            Content = _layout;
        }

        public View MainContent
        {
            get => (View)GetValue(MainContentProperty);
            set => SetValue(MainContentProperty, value);
        }

        public View DrawerContent
        {
            get => (View)GetValue(DrawerContentProperty);
            set => SetValue(DrawerContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public SideDrawerLocation DrawerLocation
        {
            get => (SideDrawerLocation)GetValue(DrawerLocationProperty);
            set => SetValue(DrawerLocationProperty, value);
        }

        // The main content stays below, the drawer content lies on top of it.
        private void OnPartChanged(View oldPart, View newPart, int index)
        {
            if (oldPart != null)
                _layout.Children.Remove(oldPart);
            if (newPart != null)
                _layout.Children.Insert(System.Math.Min(index, _layout.Children.Count), newPart);
            UpdateShown();
        }

        private void UpdateShown()
        {
            var drawer = DrawerContent;
            if (drawer == null)
                return;
            // Left and Right are the screen's sides, whichever way the page flows.
            var rightToLeft = ((IVisualElementController)this).EffectiveFlowDirection.IsRightToLeft();
            drawer.HorizontalOptions = (DrawerLocation == SideDrawerLocation.Left) != rightToLeft ? LayoutOptions.Start : LayoutOptions.End;
            // The drawer shows or hides at once over the main content, with no slide, while
            // Telerik's drawer moves in through an animated transition.
            drawer.IsVisible = IsOpen;
        }
    }
}
