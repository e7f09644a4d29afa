/*
 * A process-wide static holder of mutable state. It keeps the HttpClient, tokens and profile,
 * checkout scratch values, category lists, flags and direct references to UI objects. Any screen
 * or service can read or overwrite any of these at any time, with no locking and no change
 * notification, so the order in which code sets and reads them matters.
 */
using System.Collections.Generic;
using System.Net.Http;
using evderel.Models;
using evderel.Services.Data;
using evderel.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace evderel.Constants
{
    /// <summary>
    /// App-run state shared between screens and services. Nothing here is persisted.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// This is null until MainActivity.Start assigns it, so any use before that call finds
        /// null.
        /// </summary>
        public static HttpClient httpClient { get; set; }
        public static string AdminToken { get; set; }
        public static UserProfile UserProfile { get; set; }
        public static string GuestQuoteID { get; set; }
        public static Address GuestAddress { get; set; }
        public static int TempUserAddressId { get; set; }
        public static string TempUserPaymentEmail { get; set; }
        public static bool FromBack { get; set; }
        public static bool IsPaymentFinished { get; set; }
        public static string NotificationToken { get; set; }

        public static List<CategorySharedList> CategorySharedList { get; set; }
        public static List<CategorySharedList> ParentChildCategoryList { get; set; }
        public static int SearchCategoryId { get; set; }
        public static string SearchCategoryName { get; set; }

        public static bool IsFirstRun { get; set; }
        public static bool IsAskedForUpdate { get; set; }
        public static bool IsAppUpdateMandatory { get; set; }
        public static bool IsCartUpdated { get; set; }
        public static bool IsComeFromRegisterToGoToCart { get; set; }
        public static bool IsTabDetailsPage { get; set; }

        /// <summary>
        /// These hold live view and view model objects, which stay reachable for as long as they
        /// remain set here.
        /// </summary>
        public static HomeViewModel homeViewModel { get; set; }
        public static TabHomeSection TabHomeSection { get; set; }
        public static RadTabView tabMain { get; set; }
        public static CollectionView HomeNewProductsList { get; set; }
        public static CollectionView HomeTrendsList { get; set; }
    }
}
