/*
 * Page code-behind that reads its view model from the binding context set by its XAML, then
 * attaches one navigation handler to both web views: reaching a contact index path reports success
 * to the view model, and navigation under one fixed site prefix is cancelled.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using evderel.ViewModels;
using evderel.ViewModels.Base;
using evderel.Views.Shared;


namespace evderel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebFormView : ContentPageBase
	{
	    private WebFormViewModel viewModel;
	    public WebFormView ()
		{
			InitializeComponent ();
		    // Must follow InitializeComponent, which sets the binding context this cast reads.
		    viewModel = (WebFormViewModel)BindingContext;
		    EventHandler<WebNavigatingEventArgs> onNavigating = (s,e)=>
		    {
		        // Checked first and returns early, so a contact URL still loads even under the
		        // blocked prefix.
		        if (e.Url.IndexOf("/contact/index")!=-1)
		        {
                    viewModel.ContactSuccess();
                    return;
		        }
                if (e.Url.StartsWith("https://www.whateverlink333333.com.sg/"))
                {
                    e.Cancel = true;
                }
           
            };
		    // The contact page is shown as HTML content (wbBrowser), an address in wbBrowser2.
		    wbBrowser.Navigating += onNavigating;
		    // Both browsers share the handler, so they follow the same rules.
		    wbBrowser2.Navigating += onNavigating;
		}

        private void WbBrowser_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
          

        }
	}
	
}
