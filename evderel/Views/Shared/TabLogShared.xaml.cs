using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    /// <summary>
    /// The sign-in form of the Login tab and the login page; it binds to either one's context.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabLogShared : ContentView
    {
        public TabLogShared()
        {
            InitializeComponent();
        }
    }
}
