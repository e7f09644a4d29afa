/*
 * Sets up a cart data service holding the HTTP repository, settings service and authentication
 * service, with the cache, connection and navigation services passed on to BaseService for its
 * popups, plus its own helpers for writing and reading Xamarin.Forms application properties.
 */
using System;
using System.Threading.Tasks;
using Akavache;
using evderel.Annotations;
using evderel.Constants;
using evderel.Contracts.Repository;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Exceptions;
using evderel.Models;
using evderel.MagentoModels;
using evderel.Utility;
using Newtonsoft.Json;
using UriBuilder = System.UriBuilder;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace evderel.Services.Data
{
    public class CartService : BaseService, ICartService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingsService _settingsService;
        private IAuthenticationService _authenticationServiceImplementation;

        private  IAuthenticationService _authenticationService;
        /// <summary>
        /// Saves right after writing, so the value persists across app restarts.
        /// </summary>
        public async Task SetAppProperty(string key, string value)
        {
            Application.Current.Properties[key] = value;
            await Application.Current.SavePropertiesAsync();
        }
        /// <summary>
        /// A null or missing key returns null; the null check comes first because ContainsKey
        /// throws ArgumentNullException for a null key.
        /// </summary>
        public async Task<string> GetAppProperty(string Key)
        {
            string sSeettingsValue = null;
            if (Key != null &&  Application.Current.Properties.ContainsKey(Key))
            {
                sSeettingsValue = Application.Current.Properties[Key]?.ToString();
            }
            return sSeettingsValue;
        }
        /// <summary>
        /// When cache is null the base uses BlobCache.LocalMachine, so this service shares that
        /// store with other services built the same way.
        /// </summary>
        public CartService([NotNull] IConnectionService connectionService, [NotNull] INavigationService  navigationService, [NotNull] IGenericRepository genericRepository, ISettingsService settingsService, IAuthenticationService authenticationService, IBlobCache cache = null) : base(cache, connectionService,  navigationService)
        {
            _settingsService = settingsService;
            _genericRepository = genericRepository;
            _authenticationService = authenticationService;
        }

    }
}
