/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class _ControlsMainMessagePopup1 : global::Xamarin.Forms.ContentView {
        
        public _ControlsMainMessagePopup1() {
            // Builds the XAML-declared content; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
