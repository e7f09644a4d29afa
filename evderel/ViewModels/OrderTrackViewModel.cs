/*
 * Fetches tracking data for one order and turns each returned entry into a display item for the
 * list. InitializeAsync stores the passed-in order and then calls LoadData, which reads that
 * order's entity_id; the only command pops back to the previous page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using evderel.AppResources;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.ViewModels.Base;

namespace evderel.ViewModels
{
    /// <summary>
    /// View model for the tracking status of one order, which arrives as an OrderChangeStatusResult in
    /// InitializeAsync.
    /// </summary>
    public class OrderTrackViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;

        /// <summary>
        /// Last tracking result, replaced on each LoadData call.
        /// </summary>
        private OrderTrackResult orderTrackResult;

        private OrderChangeStatusResult item;

        #region -----Properties-----

        /// <summary>
        /// A new Command is created on every read of this property.
        /// </summary>
        public ICommand BackCommand => new Command(OnBackCommand);

        #endregion

        public OrderTrackViewModel(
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
            // When data is not an OrderChangeStatusResult, item is null and tracking is requested with a null id.
            item = data as OrderChangeStatusResult;

            await LoadData();
        }

        public async Task LoadData()
        {
            DisplayProgressPopup = true;

            orderTrackResult = await _catalogDataService.LoadUserOrderTrack(item?.entity_id);

            // A null result leaves ListViewItems and EmptyItemsTitle as they were; the progress
            // popup is still cleared.
            if (orderTrackResult != null)
            {
                ListViewItems = new ObservableCollection<Models.Item>();

                orderTrackResult.items?.ForEach(x =>
                {
                    // Both Id and OrderId come from order_id, e.g. 42 gives OrderId "#42"; status
                    // and update time come from the entry's first track, so an entry with no
                    // tracks shows null for both.
                    ListViewItems.Add(new Models.Item
                    {
                        Id = x.order_id,
                        OrderId = "#" + x.order_id,
                        OrderStatus = x?.tracks?.FirstOrDefault()?.title,
                        Updated_at = x?.tracks?.FirstOrDefault()?.updated_at
                    });
                });
            }

            if (orderTrackResult?.items != null)
            {
                // The no-items message is set only for an empty, non-null list.
                if (orderTrackResult?.items.Count == 0) EmptyItemsTitle = AppResources.Resources.NoItemsFound;
            }

            DisplayProgressPopup = false;
        }

        private async void OnBackCommand()
        {
            await _navigationService.PopToAsync();
        }
    }
}
