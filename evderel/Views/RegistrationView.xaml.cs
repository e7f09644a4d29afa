/*
 * Code-behind for a compiled XAML page that only builds its controls from markup.
 */
using evderel.ViewModels;
using evderel.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationView: ContentPageBase
    {
        public RegistrationView()
        {
            // Creates the controls declared in this page's XAML.
            InitializeComponent();
        }
    }
}
