using System;
using Acr.UserDialogs;
using evderel.ViewModels;
using evderel.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileView : ContentPageBase
    {
        /// <summary>
        /// The page's XAML is loaded at construction, so a markup or binding error surfaces here
        /// rather than at navigation.
        /// </summary>
        public EditProfileView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A bare throw keeps the original stack trace, so the logged error and the
                // caller's error match.
                throw;
            }
        }
    }
}
