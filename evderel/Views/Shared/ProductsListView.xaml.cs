/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using evderel.Models;

namespace evderel.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductsListView : ContentView
	{
		public ProductsListView()
		{
			// Builds the XAML-defined elements; named children stay null until this runs.
			InitializeComponent();
		}
	}
}
