/*
 * Turns a view model type into a page found by name, shows the page, then passes the parameter to
 * the page's view model. Every NavigateToAsync overload ends in the two-argument one. That
 * overload creates the page, then either replaces MainPage with a new NavigationPage or pushes the
 * page onto the current one. Only after that does it await InitializeAsync, so the view model is
 * whatever the view sets as its BindingContext.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using evderel.Contracts.Services.General;
using evderel.ViewModels;
using evderel.ViewModels.Base;
using Xamarin.Forms;

namespace evderel.Services.General
{
    /// <summary>
    /// Opens the view of a view model type ("evderel.ViewModels.XViewModel" shows
    /// "evderel.Views.XView") on a NavigationPage. The home and language screens start a new stack.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// This is null when MainPage is not a NavigationPage. ClearBackStack and both pop methods
        /// then throw, while NavigateToAsync replaces MainPage instead.
        /// </summary>
        private static NavigationPage Navigation => Application.Current.MainPage as NavigationPage;

        public Task InitializeAsync()
        {
            // The language chooser is shown until a language has been saved.
            if (Application.Current.Properties.ContainsKey("CurrentLanguage"))
            {
                return NavigateToAsync<HomeViewModel>();
            }
            return NavigateToAsync<IntroLanguageViewModel>();
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return NavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return NavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task NavigateToAsync(Type viewModelType)
        {
            return NavigateToAsync(viewModelType, null);
        }

        public async Task NavigateToAsync(Type viewModelType, object parameter)
        {
            var page = CreatePage(viewModelType);

            if (Navigation == null || viewModelType == typeof(HomeViewModel) || viewModelType == typeof(IntroLanguageViewModel))
            {
                Application.Current.MainPage = new NavigationPage(page);
            }
            else
            {
                await Navigation.PushAsync(page);
            }

            // When the BindingContext is not a ViewModelBase, ?? falls back to a completed task,
            // so the page is shown without any initialization.
            await ((page.BindingContext as ViewModelBase)?.InitializeAsync(parameter) ?? Task.CompletedTask);
        }

        public Task ClearBackStack()
        {
            var navigation = Navigation.Navigation;
            // Takes every page except the top one and copies them with ToList before removing,
            // because removing pages changes the live stack being enumerated. A stack holding a
            // single page removes nothing.
            foreach (var page in navigation.NavigationStack.Take(navigation.NavigationStack.Count - 1).ToList())
            {
                navigation.RemovePage(page);
            }
            return Task.CompletedTask;
        }

        public Task PopToRootAsync()
        {
            return Navigation.PopToRootAsync();
        }

        public Task PopToAsync()
        {
            return Navigation.PopAsync();
        }

        private static Page CreatePage(Type viewModelType)
        {
            var viewName = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            // Example: evderel.ViewModels.CartViewModel first becomes evderel.Views.CartViewModel,
            // and cutting the trailing "Model" leaves evderel.Views.CartView.
            viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            var viewAssemblyName = viewModelType.GetTypeInfo().Assembly.FullName;
            // The view type is looked up only in the view model's own assembly. A missing view
            // gives null, which leads to the exception below.
            var viewType = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", viewName, viewAssemblyName));
            if (viewType == null)
            {
                throw new ArgumentException("No view for " + viewModelType.FullName);
            }
            return (Page)Activator.CreateInstance(viewType);
        }
    }
}
