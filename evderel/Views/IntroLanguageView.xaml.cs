namespace evderel.Views {
    using evderel.ViewModels;
    using System;
    using Xamarin.Forms;


    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class IntroLanguageView : evderel.ViewModels.Base.ContentPageBase {
        
        /// <summary>
        /// The view model comes from AutoWireViewModel in the XAML, not from this constructor.
        /// </summary>
        public IntroLanguageView() {
            // If XAML loading throws, the error is logged and rethrown, so no page is created
            // without its controls.
            try {
                InitializeComponent();
            } catch(Exception ex) {
                System.Console.WriteLine(ex);
                throw;
            }
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
        }
    }
}
