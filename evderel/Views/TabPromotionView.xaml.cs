/*
 * Builds the promotion tab from its compiled XAML and reports any failure in an alert on the
 * current main page.
 */
using evderel.Services.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabPromotionView : ContentView
    {
        public TabPromotionView()
        {
            try
            {
                InitializeComponent();

         
         
            }
            catch(Exception ex)
            {
                Application.Current.MainPage.DisplayAlert("error", ex.Message, "Ok");
                // Rethrowing keeps the original stack trace for the caller.
                throw;
            }
         
        }

       
    }
}
