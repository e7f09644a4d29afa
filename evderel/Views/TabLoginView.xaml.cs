/*
 * Builds a compiled XAML content view, showing any component initialization failure in an alert on
 * the current main page before rethrowing it.
 */
using System;
using FFImageLoading.Forms;
using evderel.Utility;
using evderel.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabLoginView : ContentView
    {
        
        public TabLoginView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert("error", ex.Message, "Ok");
                // The alert task is not awaited, so the original exception is rethrown at once
                // with its stack trace intact for the caller.
                throw;
            }
        }
    }
}
