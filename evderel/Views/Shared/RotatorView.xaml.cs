/*
 * Code-behind that builds a reusable content view from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RotatorView : ContentView
    {
        public RotatorView()
        {
            // Creates the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
