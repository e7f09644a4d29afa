/*
 * Code-behind for a XAML content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PieTemplate : ContentView
    {
        public PieTemplate()
        {
            // Builds the children declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
