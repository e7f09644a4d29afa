/*
 * Order history page code-behind: loads the XAML, then keeps its binding context as a typed view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using evderel.ViewModels;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryView : ViewModels.Base.ContentPageBase
    {
        OrderHistoryViewModel viewModel;
        public OrderHistoryView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which applies any binding context the XAML sets; a
            // context of another type makes this cast throw.
            viewModel = (OrderHistoryViewModel)BindingContext;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
