/*
 * Fetches order history from the catalog data service and turns it into display items for a list,
 * with commands to go back, reorder an order or open its details. InitializeAsync sets the title
 * and then calls LoadData, which stores the raw result in orderHistoryResult. ReOrder and
 * ViewOrder later find the raw entry by matching a display item's Id against entity_id, so they
 * depend on LoadData having run first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.ViewModels.Base;

namespace evderel.ViewModels
{
    public class OrderHistoryViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;

        /// <summary>
        /// Raw history kept after LoadData so the commands can map a tapped display item back to
        /// its full order entry; null until a load returns data.
        /// </summary>
        private OrderHistoryResult orderHistoryResult;

        #region -----Properties-----

        /// <summary>
        /// Each read of these command properties builds a new Command instance rather than
        /// returning a cached one.
        /// </summary>
        public ICommand BackCommand => new Command(OnBackCommand);

        public ICommand ReOrderCommand => new Command<Models.Item>(ReOrder);

        public ICommand ViewOrderCommand => new Command<Models.Item>(ViewOrder);

        /// <summary>
        /// The Title.
        /// </summary>
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        #endregion

        public OrderHistoryViewModel(
            IConnectionService connectionService,
            INavigationService navigationService,
            IDialogService dialogService,
            IAuthenticationService authenticationService,
            ISettingsService settingsService,
            ICatalogDataService catalogDataService) : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
        }

        public override async Task InitializeAsync(object data)
        {
            // The localized history label is upper-cased for the title before loading starts.
            Title = AppResources.Resources.History.ToUpper();

            await LoadData();
        }

        public async Task LoadData()
        {
            DisplayProgressPopup = true;

            orderHistoryResult = await _catalogDataService.LoadUserOrderHistory();

            // When the service returns null, ListViewItems and EmptyItemsTitle keep their previous
            // values and only the progress popup is cleared.
            if (orderHistoryResult != null)
            {
                ListViewItems = new ObservableCollection<Models.Item>();

                // Entries are sorted by entity_id descending before conversion; if items is null,
                // the new list stays empty.
                orderHistoryResult.items?.OrderByDescending(x => x.entity_id).ForEach(x =>
                {
                    string status = x.status;
                    // Only the "complete" status is replaced, and only in right-to-left mode, by a
                    // fixed localized label; every other status is shown as received.
                    if (x.status == "complete" && Services.Helper.IsRtl)
                    {
                        status = "مكتمل";
                    }

                    // Display text is built by concatenation, e.g. increment_id 1005 gives "#1005"
                    // and a total of 25.5 with currency code USD gives "25.5 USD".
                    ListViewItems.Add(new Models.Item
                    {
                        Id = x.entity_id,
                        OrderId = "#" + x.increment_id,
                        OrderStatus = status,
                        Updated_at = x.updated_at,
                        PriceFormatted = x.base_grand_total + " " + x.base_currency_code,
                        IsInStock = true,
                        IsSelected = false
                    });
                });
            }

            if (orderHistoryResult?.items != null)
            {
                // The empty-list message is set only when the service returned a list with zero
                // entries, not when items is null.
                if (orderHistoryResult?.items.Count == 0) EmptyItemsTitle = AppResources.Resources.NoItemsFound;
            }

            DisplayProgressPopup = false;
        }

        private async void OnBackCommand()
        {
            await _navigationService.PopToAsync();
        }

        private async void ReOrder(Models.Item menuItem)
        {
            // SingleOrDefault yields null when no entry matches and throws if two entries share
            // the same entity_id.
            var item = orderHistoryResult?.items.SingleOrDefault(x => x.entity_id == menuItem.Id);

            DisplayProgressPopup = true;

            var result = await _catalogDataService.LoadUserReOrder(item?.entity_id);

            DisplayProgressPopup = false;

            // The reply is compared as text: only the exact string "true" counts as success, and
            // any other value, including null, shows the failure popup.
            if (result == "true")
            {
                MsgPopupIcone = "\uF00C";
                MsgPopupMessage = AppResources.Resources.DataUpdated;
                MsgPopupIsOpened = true;

                // Navigation to the cart happens after the success popup has been opened.
                await _navigationService.NavigateToAsync<CartViewModel>();
            }
            else
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.FaildTryAgain;
                MsgPopupIsOpened = true;
            }
        }

        private async void ViewOrder(Models.Item menuItem)
        {
            var item = orderHistoryResult?.items.SingleOrDefault(x => x.entity_id == menuItem.Id);

            // The matched raw order entry, or null when nothing matched, is passed as navigation
            // data to the details view model.
            await _navigationService.NavigateToAsync<OrderDetailsViewModel>(item);
        }
    }
}
