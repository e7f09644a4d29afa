/*
 * Handles customer account work against a remote shop REST API: registration, login by token,
 * loading and caching the customer profile, profile and password updates, email availability
 * checks and the country list. Register, UpdateUserData, IsEmailAvailable and GetCountryList first
 * call AuthenticateAdmin, which fills Global.AdminToken once and reuses it while it is non-empty;
 * customer calls pass the customer token held in Global.UserProfile. All HTTP work goes through
 * the injected generic repository. The profile and guest cart id are kept in the inherited blob
 * cache so IsUserAuthenticated and AuthenticateGuestQuoteId can restore them on a later run. Many
 * failures are swallowed and reported as null, false, an empty string or "error".
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using evderel.Annotations;
using evderel.Constants;
using evderel.Contracts.Repository;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Exceptions;
using evderel.Models;
using evderel.MagentoModels;
using evderel.Utility;
using Akavache;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using UriBuilder = System.UriBuilder;
using System.Text.RegularExpressions;
using System.Net.Mail;


namespace evderel.Services.Data
{
    /// <summary>
    /// Inherits the blob cache, connection service and popup/busy properties from BaseService and
    /// adds the account operations on top of the shared Global state.
    /// </summary>
    public class AuthenticationService : BaseService, IAuthenticationService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;

        /// <summary>
        /// Writes into the Xamarin.Forms application property dictionary and saves it at once, so
        /// the value survives an app restart; AuthenticateAdmin stores the admin token this way.
        /// </summary>
        public async Task SetAppProperty(string Key, string Value)
        {
            Application.Current.Properties[Key] = Value;
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Returns null when the key is absent or its stored value is null, otherwise the value's
        /// string form; it completes synchronously despite returning a Task.
        /// </summary>
        public async Task<string> GetAppProperty(string Key)
        {
            string sSeettingsValue = null;
            if (Application.Current.Properties.ContainsKey(Key))
            {
                sSeettingsValue = Application.Current.Properties[Key]?.ToString();
            }
            return sSeettingsValue;
        }
        /// <summary>
        /// No navigation service is handed to BaseService here, and a null cache makes the base
        /// fall back to BlobCache.LocalMachine.
        /// </summary>
        public AuthenticationService([NotNull] IGenericRepository genericRepository, ISettingsService settingsService, [NotNull] IConnectionService connectionService, IBlobCache cache = null) : base(cache, connectionService, null)
        {
            _settingsService = settingsService;
            _genericRepository = genericRepository;
        }

        /// <summary>
        /// Overwrites the cached "UserProfile" entry with null rather than removing it, so
        /// IsUserAuthenticated can no longer restore the old profile from the cache.
        /// </summary>
        public async Task Logout()
        {
             Global.UserProfile = null;
             await Cache.InsertObject("UserProfile", Global.UserProfile, DateTimeOffset.Now.AddYears(1));
        }

        /// <summary>
        /// Creates a customer account from the given root object and returns the parsed server
        /// reply.
        /// </summary>
        public async Task<CreateNewCustomerResult> Register(CustomerRootObject rootObject)
        {

            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = "rest/V1/customers"
            };

            // Runs AuthenticateAdmin on the thread pool and blocks until it finishes, so
            // Global.AdminToken is set, or left empty on failure, before the POST starts.
            System.Threading.Tasks.Task.Run(() => AuthenticateAdmin()).GetAwaiter().GetResult();
            CreateNewCustomerResult createNewCustomerResult = null;

            try { 
                // A null response, a JSON parse failure or an HttpRequestExceptionEx all end in a
                // null result; other exception types from the repository propagate to the caller.
                var response = await _genericRepository.PostAsyncReturnString(builder.ToString(), rootObject, "");
                if (response != null)
                {
                    try
                    {
                        createNewCustomerResult = JsonConvert.DeserializeObject<CreateNewCustomerResult>(response);

                    }
                    catch (Exception ex)
                    {
                        createNewCustomerResult = null;
                    }
                }
                else
                {
                    createNewCustomerResult = null;
                }

            }
            catch (HttpRequestExceptionEx e)
            {
                createNewCustomerResult = null;
            }

            return createNewCustomerResult;
        }

        /// <summary>
        /// Exchanges customer credentials for a token and returns the raw response string, which
        /// LoadUserProfile later takes as its token; an HttpRequestExceptionEx leaves the initial
        /// empty string.
        /// </summary>
        public async Task<string> AuthenticateUser(string userName, string userPassword)
        {
            var token = "";
            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = "rest/V1/integration/customer/token"
            };
            try
            {
                var postData = new LoginData { username = userName, password = userPassword };
                token = await _genericRepository.PostAsyncReturnString(builder.ToString(), postData, "");

            }
            catch (HttpRequestExceptionEx e)
            {
                
            }

            return token;
        }

        /// <summary>
        /// Fetches the signed-in customer with the given token, copies id, email, names and the
        /// token into Global.UserProfile, and returns the parsed customer, or null when the
        /// response is null or cannot be parsed.
        /// </summary>
        public async Task<Customer> LoadUserProfile(string token)
        {
            Customer customer = null;
            var endPoint = "rest/V1/customers/me";
            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = endPoint
            };
            var strCustomer = await _genericRepository.GetAsyncReturnString(builder.ToString(), token);

            if (strCustomer != null)
            {
                try
                {
                    customer = JsonConvert.DeserializeObject<Customer>(strCustomer);

                    // Reusing an existing profile keeps fields this method does not set, such as
                    // QuoteID.
                    Global.UserProfile = Global.UserProfile ?? new UserProfile();

                    Global.UserProfile.UserId = customer.id;
                    Global.UserProfile.Email = customer.email;
                    Global.UserProfile.FirstName = customer.firstname;
                    Global.UserProfile.LastName = customer.lastname;
                    Global.UserProfile.UserToken = token;
                    Global.UserProfile.QuoteID = Global.UserProfile?.QuoteID ;

                }
                catch (Exception ex)
                {
                    customer = null;
                }
            }
            else
            {
                customer = null;
            }

            // Reached on both success and failure paths, so whatever Global.UserProfile holds at
            // this point is cached for one month; IsUserAuthenticated reads this entry back.
            Cache.InsertObject("UserProfile", Global.UserProfile, DateTimeOffset.Now.AddMonths(1));

            return customer;
        }

        /// <summary>
        /// Updates a customer by id using the admin token and returns "OK" when the repository
        /// yields a non-null result, otherwise "error"; every exception from the PUT itself is
        /// swallowed, but one from AuthenticateAdmin is not.
        /// </summary>
        public async Task<string> UpdateUserData(CustomerRootObject rootObject)
        {
            var result = "error";
            // rootObject.customer must be non-null; for example an id of 42 gives the path
            // rest/V1/customers/42.
            var endPoint = "rest/V1/customers/" + rootObject.customer.id.ToString();
            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = endPoint
            };
            await AuthenticateAdmin();
            CreateNewCustomerResult createNewCustomerResult = null;

            try
            {
                createNewCustomerResult = await _genericRepository.PutAsync<CustomerRootObject, CreateNewCustomerResult>(builder.ToString(), rootObject, Global.AdminToken);
            }
            catch (Exception ex)
            {
            }


            if (createNewCustomerResult != null)
            {
                result = "OK";
            }

            return result;


        }

        /// <summary>
        /// Treats any in-memory profile as signed in without contacting the server; otherwise
        /// blocks on a cache read and, when a cached profile exists, restores it into
        /// Global.UserProfile so later calls take the fast path.
        /// </summary>
        public bool IsUserAuthenticated()
        {
            bool sRes = false;


            if (Global.UserProfile != null)
            {
                return true;
            }

            // GetFromCache turns a missing key into null, so on a first run with nothing cached
            // this returns false.
            var cachedProfile = Task.Run(() => GetFromCache<UserProfile>("UserProfile")).GetAwaiter().GetResult();
            if (cachedProfile != null)
            {
                Global.UserProfile = cachedProfile;
                return true;
            }

            return sRes;
        }

        public async Task<OpResult> AsGuest()
        {
            var endPoint = "rest/V1/integration/admin/token";
            var builder = new UriBuilder("https://www.webshop.example/");
            builder.Path = endPoint;
            var loginData = new LoginData();
            loginData.username = "<api-user>";
            loginData.password = "<api-password>";
            
            return null;
        }
        /// <summary>
        /// Fetches the admin integration token only while Global.AdminToken is empty, so one
        /// successful call is reused by every later admin request for the rest of the session.
        /// </summary>
        public async Task AuthenticateAdmin()
        {
            if (!string.IsNullOrEmpty(Global.AdminToken))
            {
                return;
            }

            var endPoint = "rest/V1/integration/admin/token";
            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = endPoint
            };
            var loginData = new LoginData
            {
                username = "<api-user>",
                password = "<api-password>"
            };
            // Exceptions from this POST are not caught here and reach the caller, for example
            // UpdateUserData, where the call sits outside its try block.
            var strToken = await _genericRepository.PostAsync<LoginData, string>(builder.ToString(), loginData, "");

            // On success the token is also saved as the "AdminToken" application property; an
            // empty reply resets Global.AdminToken to "" so the next call tries again.
            if (!string.IsNullOrEmpty(strToken))
            {
                Global.AdminToken = strToken;
                await SetAppProperty("AdminToken", strToken);
            }
            else
            {
                Global.AdminToken = "";
            }
        }
        /// <summary>
        /// Parses with MailAddress and also requires the parsed address to equal the input exactly,
        /// so a display name followed by an address in angle brackets parses but is rejected; null,
        /// empty or malformed input throws inside MailAddress and yields false.
        /// </summary>
        public bool IsValidEmail(string email)
        {
            try
            {
                MailAddress m = new MailAddress(email);

                return m.Address == email;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Asks the server whether the email is free for website id 1 using the admin token; only
        /// the exact replies "true" and "false" map to booleans, and anything else, including an
        /// HttpRequestExceptionEx, yields false.
        /// </summary>
        public async Task<bool> IsEmailAvailable(string email)
        {
            var bResult = false;

            var endPoint = "rest/V1/customers/isEmailAvailable";
            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = endPoint
            };

            var postData = new IsEmailAvailable { customerEmail = email, websiteId = 1 };

            if (string.IsNullOrEmpty(Global.AdminToken))
            {
                await AuthenticateAdmin();
            }
               

            var sResult = "";
            try
            {
                sResult = await _genericRepository.PostAsyncReturnString(builder.ToString(), postData, Global.AdminToken);
            }
            catch (HttpRequestExceptionEx ex)
            {
                return bResult;
            }

            if (!string.IsNullOrEmpty(sResult) && sResult == "false")
            {
                return false;
            }
            else if (!string.IsNullOrEmpty(sResult) && sResult == "true")
            {
                return true;
            }

            return bResult;


        }

        /// <summary>
        /// Uses the cached "GuestQuoteId" when one exists and loadFromCach is true; otherwise
        /// creates a new guest cart, caches its id for one day and stores it in
        /// ApiConstants.GuestQuoteId, or stores "" when the server returns nothing.
        /// </summary>
        public async Task AuthenticateGuestQuoteId(bool loadFromCach = true)
        {

            var sQuote = await GetFromCache<string>("GuestQuoteId");

            if (sQuote != null & loadFromCach)
            {
                ApiConstants.GuestQuoteId = sQuote;
            }
            else
            {
                var endPoint = "rest/V1/guest-carts";
                var builder = new UriBuilder("https://www.webshop.example/")
                {
                    Path = endPoint
                };
                // The POST runs on the thread pool and is waited on synchronously, with an empty
                // body and an empty token.
                var strToken = System.Threading.Tasks.Task.Run(() => _genericRepository.PostAsync<string>(builder.ToString(), "", "")).GetAwaiter().GetResult();

                if (!string.IsNullOrEmpty(strToken))
                {
                    ApiConstants.GuestQuoteId = strToken;
                    await Cache.InsertObject("GuestQuoteId", strToken, DateTimeOffset.Now.AddDays(1));

                    ; }
                else
                {
                    ApiConstants.GuestQuoteId = "";
                }
            }

        }

        /// <summary>
        /// Requires at least 8 characters, at least one lowercase and one uppercase ASCII letter
        /// (ECMAScript mode), and at least one digit anywhere, since the last pattern is
        /// unanchored; for example "Abcdefg1" passes while "abcdefg1" fails the case check.
        /// </summary>
        public bool IsValidPassword(string password)
        {
            var pResult = true;

            if (password.Length < 8)
            {
                pResult = false;

            }
            else if (!Regex.IsMatch(password, "^(?=.*[a-z])(?=.*[A-Z]).+$", RegexOptions.ECMAScript))
            {

                pResult = false;
            }
            else if (!Regex.IsMatch(password, "[0-9]+(\\.[0-9][0-9]?)?", RegexOptions.ECMAScript))
            {

                pResult = false;
            }



            return pResult;
        }

        /// <summary>
        /// Changes the signed-in customer's password with their token and returns true only when
        /// the response's Result is true.
        /// </summary>
        public async Task<bool> UpdateUserPassword(UpdatePassword obj)
        {
            var result = false;
            var endPoint = "rest/V1/customers/me/password";
            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = endPoint
            };
            BoleanResult response = new BoleanResult();

            try
            {
                // Global.UserProfile must be non-null here; a NullReferenceException from reading
                // UserToken is not handled by the catch below.
                response = await _genericRepository.PutAsync<UpdatePassword, BoleanResult>(builder.ToString(), obj, Global.UserProfile.UserToken);
            }
            catch (HttpRequestExceptionEx ex)
            {
            }

            if (response != null && response.Result == true)
            {
                result = true;
            }

            return result;

        }

        /// <summary>
        /// Same flow as UpdateUserPassword but against the password reset endpoint with no token,
        /// so no signed-in profile is needed.
        /// </summary>
        public async Task<bool> ResetUserPassword(ResetCustomerPassword obj)
        {
            var result = false;
            var endPoint = "rest/V1/customers/password";
            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = endPoint
            };
            BoleanResult response = new BoleanResult();

            try
            {
                response = await _genericRepository.PutAsync<ResetCustomerPassword, BoleanResult>(builder.ToString(), obj, "");
            }
            catch (HttpRequestExceptionEx ex)
            {
            }
            
            if(response != null && response.Result == true)
            {
                result = true;
            }

            return result;

        }
        /// <summary>
        /// Fetches and parses the country list with an empty token; if parsing throws or yields
        /// null it fetches once more and parses again, logging to the console and returning null if
        /// that second attempt also throws.
        /// </summary>
        public async Task<List<Country>> GetCountryList()
        {

            var builder = new UriBuilder("https://www.webshop.example/")
            {
                Path = new ApiConstants().CountryListEndpoint
            };
            await AuthenticateAdmin();
            
            var sResult = await _genericRepository.GetAsyncReturnString(builder.ToString(), "");
            // A null first response returns null at once with no retry.
            if (sResult != null)
            {
                try
                {
                    var countryList = JsonConvert.DeserializeObject<List<Country>>(sResult);
                    if (countryList == null)
                    {
                        sResult = await _genericRepository.GetAsyncReturnString(builder.ToString(), "");
                        try
                        {
                             countryList = JsonConvert.DeserializeObject<List<Country>>(sResult);
                            return countryList;
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex);
                        }
                    }

                    return countryList;
                }
                catch (Exception ex)
                {
                    sResult = await _genericRepository.GetAsyncReturnString(builder.ToString(), "");
                    try
                    {
                        var countryList = JsonConvert.DeserializeObject<List<Country>>(sResult);
                        return countryList;
                    }
                    catch (Exception ex1)
                    {
                        System.Console.WriteLine(ex1);
                    }

                    return null;
                }

            }
            else
            {
                return null;
            }


        }

    }
}
