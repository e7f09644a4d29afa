/*
 * Code-behind for the main page, whose layout comes from XAML.
 */
using Xamarin.Forms;

namespace evderel
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			// Builds the XAML-declared controls; they are unavailable before this call.
			InitializeComponent();
        }
	}
}
