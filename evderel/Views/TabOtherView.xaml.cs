/*
 * Loads the view's compiled XAML markup; a load failure is shown in an alert on the current main
 * page, written to the console, then rethrown.
 */
using evderel.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabOtherView : ContentView
    {
        public TabOtherView()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception ex)
            {
                Application.Current.MainPage.DisplayAlert("error", ex.Message, "Ok");
                System.Console.WriteLine(ex);
                // Rethrowing stops construction, and the unawaited alert has only started when the
                // exception propagates.
                throw;
            }
        }
    }
}
