using Autofac;
using evderel.Constants;
using evderel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeView : ViewModels.Base.ContentPageBase
	{
        private HomeViewModel viewModel;

		public HomeView ()
		{
            try
            {
                try
                {
			        InitializeComponent();
                    
                    Global.tabMain = tabMain;
                }
                catch (System.Exception e)
                {
                    // DisplayAlert is not awaited and the exception is rethrown, so the alert may
                    // never show before construction fails; the outer catch alerts and logs it a
                    // second time.
                    DisplayAlert("error", e.Message, "Ok");
                    System.Console.WriteLine(e);
                    throw;
                }


			    // In right-to-left layouts the tabs are moved so they read in the opposite
			    // direction.
			    if (Services.Helper.IsRtl)
			    {
			        // Every tab is captured by reference before any move, because each Remove and
			        // Insert shifts the positions that the MainTab values index into.
			        var tabhome = tabMain.Items[(int)MainTab.Home];
                    var tabShop = tabMain.Items[(int)MainTab.Shop];
                    var tabPromotion = tabMain.Items[(int)MainTab.Offers];
                    var tabLogin = tabMain.Items[(int)MainTab.Login];
                    var tabMore = tabMain.Items[(int)MainTab.Other];
			        
			        tabMain.Items.Remove(tabhome);
			        tabMain.Items.Insert(4,tabhome);
			        
			        
			        tabMain.Items.Remove(tabMore);
			        tabMain.Items.Insert(0,tabMore);
			        
			        tabMain.Items.Remove(tabShop);
			        tabMain.Items.Insert(3,tabShop);
			        
			        tabMain.Items.Remove(tabPromotion);
			        tabMain.Items.Insert(2,tabPromotion);
			        
			        tabMain.Items.Remove(tabLogin);
			        tabMain.Items.Insert(1,tabLogin);
			        
			        
		        }
			}
		    catch (System.Exception e)
		    {
		        DisplayAlert("error",e.Message,"Ok");
		        System.Console.Write(e.Message);
		        throw;
		    }

            // The HomeViewModel is taken from the BindingContext the XAML sets up; a context of
            // another type throws InvalidCastException here.
            viewModel = (HomeViewModel)BindingContext;
        }

	    protected override async void OnAppearing()
	    {
	        base.OnAppearing();
	        // The shared Global references are refreshed on every appearance, so they keep
	        // pointing at this page's tab control and view model.
	        Global.tabMain = tabMain;
	        Global.homeViewModel = (HomeViewModel) BindingContext;
            viewModel?.OnAppearing();
	    }
    }
}
