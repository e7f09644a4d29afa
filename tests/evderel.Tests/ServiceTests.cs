/*
 * Runs the app's data services, as AppContainer builds them, against a store server started in the
 * same process. The tests cover sign-in, category loading, product search, guest and customer
 * carts, and a cash-on-delivery checkout. StoreServices sets things up in order: it starts the
 * server, points EVDEREL_DATA at a new temporary folder, and clears the Global tokens and profile.
 * It then gives Global.httpClient a client for the server, starts the host and registers
 * dependencies, and only after that resolves the services. All ServiceTests share one
 * StoreServices, and Global holds tokens, profile and cached lists for every test, so tests that
 * sign in log out in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using evderel.Bootstrap;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Models;
using FormsHost;
using MagentoServer;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

namespace evderel.Tests
{
    /// <summary>
    /// The app's data services as AppContainer builds them, on the host with an Application
    /// current, against the store's server stand-in started in this process.
    /// </summary>
    public sealed class StoreServices : IAsyncLifetime
    {
        /// <summary>
        /// Both are started in InitializeAsync and stopped in DisposeAsync, the host first.
        /// </summary>
        WebApplication _server;
        Host _host;

        public string ServerUrl { get; private set; }
        public IAuthenticationService Authentication { get; private set; }
        public ICatalogDataService Catalog { get; private set; }

        public async Task InitializeAsync()
        {
            (_server, ServerUrl) = await MagentoServerApp.StartAsync();
            // A new folder named by a GUID for each fixture, so no data stored by an earlier run
            // is read back.
            var dataFolder = Path.Combine(Path.GetTempPath(), "evderel-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("EVDEREL_DATA", dataFolder);
            // As in a fresh process: no token or profile from an earlier test.
            Global.AdminToken = null;
            Global.UserProfile = null;
            // Set before the services are resolved, since the repositories send their calls
            // through this shared client.
            Global.httpClient = Host.CreateHttpClient(ServerUrl);
            // The host receives the data folder, the server address and a factory for the
            // Xamarin.Forms Application; its text output is discarded through TextWriter.Null.
            _host = Host.Start(dataFolder, ServerUrl, () => new Application(), TextWriter.Null);
            AppContainer.RegisterDependencies();
            Authentication = AppContainer.Resolve<IAuthenticationService>();
            Catalog = AppContainer.Resolve<ICatalogDataService>();
        }

        public async Task DisposeAsync()
        {
            _host.Stop();
            await _server.StopAsync();
        }

        /// <summary>
        /// Reads the server's state through its REST API as the admin.
        /// </summary>
        public async Task<string> AdminGet(string path)
        {
            // Uses its own client rather than Global.httpClient, so admin reads leave the app's
            // shared client and its headers untouched.
            using (var client = new HttpClient { BaseAddress = new Uri(ServerUrl) })
            {
                var login = await client.PostAsync("rest/V1/integration/admin/token",
                    new StringContent("{\"username\":\"<api-user>\",\"password\":\"<api-password>\"}", System.Text.Encoding.UTF8, "application/json"));
                // The token arrives as a JSON string, so its quotes are trimmed before it goes
                // into the bearer header.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + (await login.Content.ReadAsStringAsync()).Trim('"'));
                return await client.GetStringAsync(path);
            }
        }
    }

    public class ServiceTests : IClassFixture<StoreServices>
    {
        /// <summary>
        /// An account the server already has; the address and cart used below belong to it.
        /// </summary>
        const string Customer = "sara@shop.example";
        const string CustomerPassword = "Sara1234";
        readonly StoreServices _store;

        public ServiceTests(StoreServices store)
        {
            _store = store;
        }

        [Fact]
        public async Task AdminAndCustomerSignInAndAWrongPasswordIsRefused()
        {
            await _store.Authentication.AuthenticateAdmin();

            // AuthenticateAdmin leaves its token in Global.AdminToken instead of returning it.
            Assert.False(string.IsNullOrEmpty(Global.AdminToken));
            Assert.False(string.IsNullOrEmpty(await _store.Authentication.AuthenticateUser(Customer, CustomerPassword)));
            // A wrong password yields null rather than an exception.
            Assert.Null(await _store.Authentication.AuthenticateUser(Customer, "Wrong1234"));
        }

        [Fact]
        public async Task CategoriesComeByParent()
        {
            // Asks for the children of the home banner category; every child returned must name
            // 370 as its parent.
            var banners = await _store.Catalog.GetChildCategoriesByParentId(new List<int> { Convert.ToInt32(CategoryListEnum.HomeBannerList) });

            Assert.NotEmpty(banners.items);
            Assert.All(banners.items, c => Assert.Equal(370, c.parent_id));
        }

        [Fact]
        public async Task AFailedParentCategoryLoadIsNotKept()
        {
            // Clears the cache and sets a bad admin token so the first load fails and returns an
            // empty list. The second load, with the token cleared, must fetch again rather than
            // reuse the failed result, and it includes parent 331.
            Global.ParentChildCategoryList = null;
            Global.AdminToken = "expired";
            Assert.Empty(await _store.Catalog.LoadParentChildCategoryList_Async());

            Global.AdminToken = null;
            Assert.Contains(await _store.Catalog.LoadParentChildCategoryList_Async(), c => c.ParentId == 331);
        }

        [Fact]
        public async Task ProductSearchFiltersByNameAndPagesTenAtATime()
        {
            // The lower-case search text must match names written with capitals. The matches fit
            // on one page, so each one is flagged IsLastPage.
            var found = await _store.Catalog.GetAllItems_SearchItems_Async(new SearchList
            {
                Brand = new List<Item>(), Category = new List<Item>(), Type = new List<Item>(), Age = new List<Item>(),
                SearchText = "ray-ban", CurrentPage = 1
            });
            Assert.NotEmpty(found);
            Assert.All(found, i => Assert.Contains("Ray-Ban", i.Name));
            Assert.All(found, i => Assert.True(i.IsLastPage));

            // With no search text and no filters, the first page holds exactly ten items and more
            // remain, so none is flagged as the last page.
            var firstPage = await _store.Catalog.GetAllItems_SearchItems_Async(new SearchList
            {
                Brand = new List<Item>(), Category = new List<Item>(), Type = new List<Item>(), Age = new List<Item>(), CurrentPage = 1
            });
            Assert.Equal(10, firstPage.Count);
            Assert.All(firstPage, i => Assert.False(i.IsLastPage));
        }

        [Fact]
        public async Task GuestCartAddsTotalsAndRemoves()
        {
            // The same Item serves both calls. Adding 2 gives a subtotal of 36, 18 each, and
            // removing it brings the count back to 0.
            var item = new Item { Sku = "ACU-M6", QuantityToAddToCart = 2 };

            var totals = await _store.Catalog.SaveCartItem(item, OperationType.Add);
            Assert.Equal(2, totals.items_qty);
            Assert.Equal(36, totals.subtotal);

            totals = await _store.Catalog.SaveCartItem(item, OperationType.Remove);
            Assert.Equal(0, totals.items_qty);
        }

        [Fact]
        public async Task CustomerCartIsEmptiedThenRefilledFromTheCachedCart()
        {
            // Builds a customer session: the admin token, the customer token with its quotes
            // removed, a profile holding the credentials, then the loaded profile.
            await _store.Authentication.AuthenticateAdmin();
            var token = (await _store.Authentication.AuthenticateUser(Customer, CustomerPassword)).Replace("\"", "");
            Global.UserProfile = new UserProfile { UserName = Customer, Password = CustomerPassword };
            await _store.Authentication.LoadUserProfile(token);
            // Cast to the concrete class, whose delete, total and refill methods are called
            // directly below.
            var catalog = (Services.Data.CatalogDataService)_store.Catalog;
            try
            {
                // The cached cart starts empty, so after the add below it holds just the one item
                // that AddItemsToOnlineCart later sends back.
                ApiConstants.itemListCartList = new List<Item>();
                // Empties any online cart left from before, so the counts below start from zero.
                await catalog.DeleteUserOnlineCartItemsList(token);
                await catalog.SaveCartItem(new Item { Sku = "RB-WAY", QuantityToAddToCart = 1 }, OperationType.Add);

                Assert.True(await catalog.DeleteUserOnlineCartItemsList(token));
                Assert.Equal(0, (await catalog.GetUserCartTotal(token, Global.AdminToken)).items_qty);
                // Refilling from the cached list puts the single item back, so the count returns
                // to 1.
                Assert.True(await catalog.AddItemsToOnlineCart());
                Assert.Equal(1, (await catalog.GetUserCartTotal(token, Global.AdminToken)).items_qty);
            }
            finally
            {
                // Runs even when an assertion fails, leaving the shared customer's cart empty and
                // the session signed out for other tests.
                await catalog.DeleteUserOnlineCartItemsList(token);
                await _store.Authentication.Logout();
            }
        }

        [Fact]
        public async Task CustomerCartPlacesACashOnDeliveryOrder()
        {
            var token = (await _store.Authentication.AuthenticateUser(Customer, CustomerPassword)).Replace("\"", "");
            Global.UserProfile = new UserProfile { UserName = Customer, Password = CustomerPassword };
            var customer = await _store.Authentication.LoadUserProfile(token);
            try
            {
                var totals = await _store.Catalog.SaveCartItem(new Item { Sku = "RB-WAY", QuantityToAddToCart = 1 }, OperationType.Add);
                Assert.Equal(1, totals.items_qty);

                // The customer's first saved address is used as the billing address. With the
                // first shipping method added, it also becomes the shipping address. The email is
                // copied in from the profile.
                var address = customer.addresses[0];
                address.email = customer.email;
                Assert.False(string.IsNullOrEmpty(await _store.Catalog.BillingAddress_User(address)));
                var method = (await _store.Catalog.GetShippingMethods_User())[0];
                address.method_code = method.method_code;
                address.carrier_code = method.carrier_code;
                var shipping = await _store.Catalog.ShippingAddress_User(address);
                // The shipping step must offer cash on delivery before the order is paid with it.
                Assert.Contains(shipping.payment_methods, m => m.code == "cashondelivery");

                // The order id comes back as a quoted JSON string, and trimming gives the bare id
                // for the admin lookup.
                var orderId = (await _store.Catalog.PaymentInformation_User(address, "cashondelivery")).Trim('"');

                // Reads the order as admin to confirm it holds the ordered SKU, then checks that
                // checkout left the customer's cart empty.
                Assert.Contains("RB-WAY", await _store.AdminGet("rest/V1/orders/" + orderId));
                Assert.Equal(0, (await _store.Catalog.GetUserCartTotal(token, Global.AdminToken)).items_qty);
            }
            finally
            {
                await _store.Authentication.Logout();
            }
        }
    }
}
