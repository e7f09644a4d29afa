/*
 * Loads the home tab's XAML, then stores its two child list views in shared global fields; a
 * startup failure is shown in an alert, logged and rethrown.
 */
using evderel.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
using evderel.Models;
using Xamarin.Forms.Xaml.Diagnostics;
using evderel.Services.Data;

namespace evderel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabHomeView : ContentView
	{
		public TabHomeView()
		{
			try
			{
				InitializeComponent();

				// Must follow InitializeComponent, which creates the named child views.
				Constants.Global.HomeNewProductsList = newProductsList.HomeListView;
				Constants.Global.HomeTrendsList = newTrendsList.HomeListView;
			}
			catch (Exception e)
			{
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("error", e.Message, "Ok");

				Console.Write(e.Message);
				throw;
			}
		}
	}
}
