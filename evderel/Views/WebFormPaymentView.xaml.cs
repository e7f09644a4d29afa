/*
 * Page that, once its XAML loads, keeps its binding context as a typed view model.
 */
using evderel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebFormPaymentView : ViewModels.Base.ContentPageBase
    {
        private WebFormPaymentViewModel viewModel;

        public WebFormPaymentView()
        {
            InitializeComponent();
            // Must follow InitializeComponent; a context of another type throws here, and null
            // leaves the field null.
            viewModel = (WebFormPaymentViewModel)BindingContext;
        }

        protected override void OnAppearing()
        {

            base.OnAppearing();

        }
    }

}
