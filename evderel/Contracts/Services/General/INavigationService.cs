/*
 * Moves between pages by view model type, chosen either through a generic argument or a Type
 * value, with an optional parameter. It also manages the page stack by clearing it, popping to the
 * root or popping back, and it has a separate InitializeAsync entry point.
 */
using evderel.ViewModels.Base;
using System;
using System.Threading.Tasks;

namespace evderel.Contracts.Services.General
{
    public interface INavigationService
    {
        Task InitializeAsync();
        /// <summary>
        /// The generic overloads limit targets to ViewModelBase subclasses, while the Type
        /// overloads have no such compile-time check.
        /// </summary>
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task NavigateToAsync(Type viewModelType);
        Task ClearBackStack();
        Task NavigateToAsync(Type viewModelType, object parameter);
        Task PopToRootAsync();
        Task PopToAsync();
    }
}
