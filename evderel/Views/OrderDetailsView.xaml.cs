/*
 * Xamarin.Forms order-details page that loads its compiled XAML, then keeps the view model that
 * XAML set as its binding context.
 */
using evderel.ViewModels;

using Telerik.XamarinForms.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderDetailsView : ViewModels.Base.ContentPageBase
	{
		private OrderDetailsViewModel viewModel;

		public OrderDetailsView()
		{
            InitializeComponent();
            // Must follow InitializeComponent, which sets BindingContext; any other type throws
            // InvalidCastException, and null leaves viewModel null.
            this.viewModel = (OrderDetailsViewModel)BindingContext;
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();

		}
	}
}
