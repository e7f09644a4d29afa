/*
 * Code-behind for a compiled XAML view, adding no logic beyond loading it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddressListCartView : ContentView
	{
		public AddressListCartView()
		{
			// Named XAML elements stay null until this call builds them.
			InitializeComponent();
		}
	}
}
