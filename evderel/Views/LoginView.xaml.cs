/*
 * Login page code-behind that, on each appearing, reads its binding context as the login view
 * model and passes the event on to it.
 */
using evderel.ViewModels;
using evderel.ViewModels.Base;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPageBase
    {
        #region Private members

        private LoginViewModel viewModel;

        #endregion

        #region Constructors

        public LoginView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Overridden methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null binding context casts to null and the call below is skipped; a context of
            // another type throws here.
            this.viewModel = (LoginViewModel)this.BindingContext;

            this.viewModel?.OnAppearing();
        }
        #endregion
    }
}
