/*
 * Lists the user's current orders and turns a tapped row into a re-order, details or tracking
 * action. InitializeAsync sets the title and calls LoadData, which fetches the orders from
 * ICatalogDataService, keeps the raw result in orderHistoryResult and turns each order into an
 * Item row in ListViewItems. The three row commands receive that Item and use its Id to find the
 * raw entry again in orderHistoryResult, so they rely on LoadData having run first. Long calls are
 * wrapped by DisplayProgressPopup, and outcomes are reported through the message popup or the
 * dialog service.
 */
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.Services;
using evderel.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace evderel.ViewModels
{
    public class OrderCurrentViewModel : ViewModelBase
    {
        IAuthenticationService _authenticationService;
        ISettingsService _settingsService;
        ICatalogDataService _catalogDataService;

        /// <summary>
        /// Raw result of the last LoadData. The commands look orders up here by entity_id, so it is
        /// null until loading finishes and is replaced on every reload.
        /// </summary>
        OrderHistoryResult orderHistoryResult;


        /// <summary>
        /// The expression body builds a new Command each time the property is read. Every instance
        /// calls the same handler.
        /// </summary>
        public ICommand BackCommand => new Command(OnBackCommand);
        private async void OnBackCommand()
        {
            await _navigationService.PopToAsync();
        }
        public ICommand ReOrderCommand => new Command<Item>(ReOrder);
        private async void ReOrder(Item menuItem)
        {
            // SingleOrDefault gives null when no entry has this id and throws when two do. A null
            // entry passes a null id on to the re-order call.
            var item = orderHistoryResult?.items?.SingleOrDefault(x => x.entity_id == menuItem.Id);

            DisplayProgressPopup = true;
            string response = await _catalogDataService.LoadUserReOrder(item?.entity_id);
            DisplayProgressPopup = false;

            // Only the exact string "true" counts as success. Any other reply, null included,
            // takes the warning branch.
            if (response == "true")
            {
                MsgPopupIcone = "\uF00C";
                MsgPopupMessage = Resources.DataUpdated;
                MsgPopupIsOpened = true;

                // The cart opens only after a successful re-order, with the success popup already
                // set.
                await _navigationService.NavigateToAsync<CartViewModel>();
            }
            else
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.FaildTryAgain;
                MsgPopupIsOpened = true;
            }

        }

        public ICommand ViewOrderCommand => new Command<Item>(ViewOrder);
        private async void ViewOrder(Item menuItem)
        {
            // The matching raw entry, or null when none matches, is handed to the details screen
            // as its navigation data.
            var item = orderHistoryResult?.items?.SingleOrDefault(x => x.entity_id == menuItem.Id);
            await _navigationService.NavigateToAsync<OrderDetailsViewModel>(item);
        }



        public ICommand TrackOrderCommand => new Command<Item>(TrackOrder);
        private async void TrackOrder(Item menuItem)
        {
            DisplayProgressPopup = true;

            // Tracking is looked up by the line item's order_id, which LoadData copied from the
            // order's first line item, not by the row's Id.
            var orderId = menuItem?.order_id;

            OrderTrackResult item = await _catalogDataService.LoadUserOrderTrack(orderId);

            try
            {
                // An order without a shipment (or a shipment without a track) throws on [0] here,
                // and the catch turns that into the no-tracking dialog.
                if (item.items[0].tracks[0].carrier_code == "custom")
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.NoTrackingFound;
                    MsgPopupIsOpened = true;
                }
                else
                {
                    // The app's own tracking list loads and shows the order's shipments.
                    var order = orderHistoryResult?.items?.SingleOrDefault(x => x.entity_id == menuItem.Id);
                    await _navigationService.NavigateToAsync<OrderTrackViewModel>(order);
                }
            }
            catch (Exception)
            {
                await _dialogService.ShowDialog(Resources.NoTrackingFound, "", Resources.OK);
            }

            // Reached after either branch or the catch, so the popup is cleared whether or not
            // tracking was found.
            DisplayProgressPopup = false;
        }




        public OrderCurrentViewModel(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService, IAuthenticationService authenticationService, ISettingsService settingsService, ICatalogDataService catalogDataService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
        }
        public override async Task InitializeAsync(object data)
        {
            // Set before awaiting LoadData, so the heading is in place while the orders load.
            Title = Resources.CurrentOrder.ToUpper();
            await LoadData();
        }
        public async Task LoadData()
        {
            DisplayProgressPopup = true;

            orderHistoryResult = await _catalogDataService.LoadUserOrderCurrent();

            // A null result skips the rebuild and leaves any rows already shown in place.
            if (orderHistoryResult != null)
            {
                this.ListViewItems = new ObservableCollection<Item>();

                // Newest first by entity_id: ids 5, 12, 9 are added as 12, 9, 5. Each row keeps
                // entity_id as Id for the command lookups, and PriceFormatted joins total and
                // currency, e.g. 150.5 and "USD" give "150.5 USD".
                orderHistoryResult.items?.OrderByDescending(x => x.entity_id).ForEach(x =>
                {
                    // Only pending, processing and handled get a right-to-left label. Other
                    // statuses, and all statuses when Helper.IsRtl is false, are shown as
                    // received.
                    string status = x.status;
                    if (x.status == "pending" && Helper.IsRtl) status = "جاري الإنتظار";
                    if (x.status == "processing" && Helper.IsRtl) status = "في المعالجة";
                    if (x.status == "handled" && Helper.IsRtl) status = "تمت المعالجة";
                    string orderDate = x.updated_at;
                    this.ListViewItems.Add(new Item { Id = x.entity_id, order_id = x.items[0].order_id, OrderId = "#" + x.increment_id.ToString(), OrderStatus = status, Updated_at = orderDate, PriceFormatted = x.base_grand_total.ToString() + " " + x.base_currency_code, IsInStock = true, IsSelected = true });
                });
            }
            // The empty-list title is set only when the items list is present but empty. A null
            // list leaves it unchanged.
            if (orderHistoryResult?.items != null)
                if (orderHistoryResult?.items.Count == 0)
                    EmptyItemsTitle = Resources.NoItemsFound;

            DisplayProgressPopup = false;
        }

        string title;

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }
    }
}
