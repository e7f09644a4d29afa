/*
 * Compiled XAML page that loads its markup and keeps its binding context as an
 * OrderTrackViewModel.
 */
namespace evderel.Views
{
   #region Using Directives

    using evderel.ViewModels;
    using evderel.ViewModels.Base;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    #endregion

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderTrackView : ContentPageBase
    {
        private OrderTrackViewModel viewModel;
        public OrderTrackView()
        {
            InitializeComponent();
            // Must follow InitializeComponent so any context set in markup exists; a context of
            // another type throws InvalidCastException.
            viewModel = (OrderTrackViewModel)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
