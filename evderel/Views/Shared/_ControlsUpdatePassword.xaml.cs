/*
 * Code-behind for a reusable XAML view whose content all comes from its markup, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class _ControlsUpdatePassword : ContentView
    {
        public _ControlsUpdatePassword()
        {
            // Named XAML elements stay null until this builds the view from its markup.
            InitializeComponent();
        }
    }
}
