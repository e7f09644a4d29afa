// Stands in for Telerik's SideDrawerLocation (Telerik UI for Xamarin); the app only names two of its values.
namespace Telerik.XamarinForms.Primitives.SideDrawer
{
    public enum SideDrawerLocation
    {
        Left,
        Right
    }
}
