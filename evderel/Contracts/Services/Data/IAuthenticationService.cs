/*
 * The authentication contract, which AppContainer registers as one shared instance.
 * IsUserAuthenticated, IsValidEmail and IsValidPassword answer synchronously. Every other member
 * returns a Task and has to be awaited, including Logout and AuthenticateAdmin, which return no
 * value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using evderel.MagentoModels;
using evderel.Models;

namespace evderel.Contracts.Services.Data
{
    /// <summary>
    /// Admin and customer sign-in, the customer's account and the store's country list.
    /// </summary>
    public interface IAuthenticationService
    {
        Task AuthenticateAdmin();
        Task<string> AuthenticateUser(string userName, string userPassword);
        bool IsUserAuthenticated();
        Task<Customer> LoadUserProfile(string token);
        Task Logout();
        Task<CreateNewCustomerResult> Register(CustomerRootObject rootObject);
        Task<string> UpdateUserData(CustomerRootObject rootObject);
        Task<bool> UpdateUserPassword(UpdatePassword obj);
        Task<bool> ResetUserPassword(ResetCustomerPassword obj);
        Task<bool> IsEmailAvailable(string email);
        bool IsValidEmail(string email);
        bool IsValidPassword(string password);
        Task<List<Country>> GetCountryList();
    }
}
