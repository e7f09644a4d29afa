using evderel.ViewModels;
using evderel.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
	[XamlCompilation ( XamlCompilationOptions.Compile )]
	public partial class RegistrationView : ContentPageBase
	{
		public RegistrationView ()
		{
			InitializeComponent ();
            // Set after InitializeComponent; the compiled bindings in the XAML resolve against
            // this view model.
            BindingContext = GetViewModelParameter<RegistrationViewModel>();
        }
	}
}
