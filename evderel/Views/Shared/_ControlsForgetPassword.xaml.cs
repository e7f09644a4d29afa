/*
 * Code-behind for a compiled XAML content view; its constructor only loads the view's markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using evderel.Services;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class _ControlsForgetPassword : ContentView
    {
        public _ControlsForgetPassword()
        {
            // Builds the controls declared in the paired XAML, so named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
