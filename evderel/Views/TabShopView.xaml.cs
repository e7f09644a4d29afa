/*
 * Builds the shop tab from its compiled XAML, and on failure shows an alert, writes to the
 * console, then rethrows.
 */
using evderel.Services.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabShopView : ContentView
    {
        public TabShopView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert("error", ex.Message, "Ok");
                System.Console.Write(ex.Message);
                // The alert task is not awaited, so this rethrow runs at once.
                throw;
            }
         
         

        
        }

    
    }
}
