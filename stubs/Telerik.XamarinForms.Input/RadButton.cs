// Stands in for Telerik's RadButton (Telerik UI for Xamarin): every attribute the app sets on it is a Button one.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadButton : Button
    {
    }
}
