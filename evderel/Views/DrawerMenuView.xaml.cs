using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawerMenuView : ContentView {

        private evderel.ViewModels.HomeViewModel viewModel;

        public DrawerMenuView() {
            InitializeComponent();
        }
    }
}
