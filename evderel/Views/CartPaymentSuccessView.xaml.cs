/*
 * Code-behind for a page whose XAML is compiled at build time and whose constructor only loads it.
 */
using evderel.ViewModels.Base;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPaymentSuccessView : ContentPageBase
    {
        public CartPaymentSuccessView()
        {
            // Creates the XAML-declared controls, so skipping it leaves the page empty.
            InitializeComponent();
        }
    }
}
