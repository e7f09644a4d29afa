/*
 * Provides shared state for data services: an Akavache blob cache, the connection and navigation
 * services, and bindable busy and message popup properties that raise PropertyChanged on every
 * set, even when the value is unchanged. ShowSuccessMsg and ShowFailMsg fill the popup fields and
 * open it; the OK command then either just closes it or, when go-back was requested, clears the
 * modal flag, closes it and pops navigation. GetFromCache turns a missing cache key into the
 * type's default value, which derived services use to detect absent entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using evderel.Annotations;
using evderel.Constants;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.AppResources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace evderel.Services.Data
{
    public class BaseService : INotifyPropertyChanged
    {
        protected IBlobCache Cache;
        protected readonly IConnectionService _connectionService;

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isBusy;

        protected readonly INavigationService _navigationService;
        /// <summary>
        /// Set by ShowSuccessMsg and ShowFailMsg and read by MsgOkPopup to decide whether pressing
        /// OK also navigates back.
        /// </summary>
        bool bAllowGoback = false;
        /// <summary>
        /// Setting IsBusy also sets IsEnabled to its opposite, so controls bound to IsEnabled are
        /// disabled while busy; the IsEnabled notification is raised before the IsBusy one.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                IsEnabled = !_isBusy;
                OnPropertyChanged(nameof(IsBusy));
            }
        }


        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

       

        private string _emptyItemsTitle;
        public string EmptyItemsTitle
        {
            get { return _emptyItemsTitle; }

            set
            {
                _emptyItemsTitle = value;
                OnPropertyChanged(nameof(EmptyItemsTitle));
            }
        }



        private ObservableCollection<Item> _listViewItems;
        public ObservableCollection<Item> ListViewItems
        {
            get { return _listViewItems; }

            set
            {
                _listViewItems = value;
                OnPropertyChanged(nameof(ListViewItems));
            }
        }


        private bool _displayProgressPopup;
        public bool DisplayProgressPopup
        {
            get => _displayProgressPopup;
            set
            {
                _displayProgressPopup = value;
                OnPropertyChanged(nameof(DisplayProgressPopup));

            }
        }

        private bool _msgPopupconfirmIsOpened;
        public bool MsgPopupconfirmIsOpened
        {
            get => _msgPopupconfirmIsOpened;
            set
            {
                _msgPopupconfirmIsOpened = value;
                OnPropertyChanged(nameof(MsgPopupconfirmIsOpened));

            }
        }
        private bool _msgPopupIsOpened;
        public bool MsgPopupIsOpened
        {
            get => _msgPopupIsOpened;
            set
            {
                _msgPopupIsOpened = value;
                OnPropertyChanged(nameof(MsgPopupIsOpened));

            }
        }
        private string _msgPopupTitle;
        public string MsgPopupTitle
        {
            get => _msgPopupTitle;
            set
            {
                _msgPopupTitle = value;
                OnPropertyChanged(nameof(MsgPopupTitle));

            }
        }
        private string _msgPopupIcone;
        public string MsgPopupIcone
        {
            get => _msgPopupIcone;
            set
            {
                _msgPopupIcone = value;
                OnPropertyChanged(nameof(MsgPopupIcone));

            }
        }
        private string _msgPopupMessage;
        public string MsgPopupMessage
        {
            get => _msgPopupMessage;
            set
            {
                _msgPopupMessage = value;
                OnPropertyChanged(nameof(MsgPopupMessage));

            }
        }
        /// <summary>
        /// A new Command is built on each read of the property; executing it only closes the
        /// confirm popup.
        /// </summary>
        public ICommand MsgPopupconBackCommand => new Command(MsgPopupconBack);
        private async void MsgPopupconBack()
        {
            MsgPopupconfirmIsOpened = false;
        }

        public ICommand MsgOkPopupCommand => new Command(MsgOkPopup);
        /// <summary>
        /// In go-back mode the modal flag and the popup are cleared before PopToAsync runs, so the
        /// popup is closed before the page is popped; _navigationService must be non-null on that
        /// path.
        /// </summary>
        private async void MsgOkPopup()
        {
            if(bAllowGoback)
            {
                IsMsgPopupModel = false;
                MsgPopupIsOpened = false;
                await _navigationService.PopToAsync();
            }else
            {
                MsgPopupIsOpened = false;
            }
        }
        private int _msgPopupTextHeight;
        public int MsgPopupTextHeight
        {
            get => _msgPopupTextHeight;
            set
            {
                _msgPopupTextHeight = value;
                OnPropertyChanged(nameof(MsgPopupTextHeight));

            }
        }

        private bool _isMsgPopupModel;
        public bool IsMsgPopupModel
        {
            get => _isMsgPopupModel;
            set
            {
                _isMsgPopupModel = value;
                OnPropertyChanged(nameof(IsMsgPopupModel));

            }
        }

        /// <summary>
        /// Without a cache argument every service shares BlobCache.LocalMachine; MsgPopupTextHeight
        /// starts at 40, and HandleException raises it to 300 for longer text.
        /// </summary>
        public BaseService(IBlobCache cache, IConnectionService connectionService, INavigationService navigationService)
        {
            Cache = cache ?? BlobCache.LocalMachine;
            _connectionService = connectionService;
            _navigationService = navigationService;

            EmptyItemsTitle = string.Empty;
            MsgPopupTextHeight = 40;
        }

      

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Awaiting the observable from GetObject surfaces a missing key as KeyNotFoundException,
        /// which becomes default(T), for example null for UserProfile or string; any other
        /// exception propagates.
        /// </summary>
        public async Task<T> GetFromCache<T>(string cacheName)
        {
            T resultedObject;
            try
            {
                resultedObject = await Cache.GetObject<T>(cacheName);
            }
            catch (KeyNotFoundException ex)
            {
                resultedObject = default(T);
            }

            return resultedObject;
        }

        public void InvalidateCache()
        {
            Cache.InvalidateAllObjects<Pie>();
        }

        public async void HandleException(Exception exception)
        {

            MsgPopupTextHeight = 300;
            await ShowFailMsg(exception.StackTrace +" "+ exception.Message);

        }

        /// <summary>
        /// When offline, shows the localized check-connection failure popup and returns false, so
        /// callers should stop on false.
        /// </summary>
        public async Task<bool> IsConnected()
        {
            if (!_connectionService.IsConnected)
            {
                await ShowFailMsg(Resources.CheckInternetConnection);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Completes synchronously and only sets popup properties; go-back mode also marks the
        /// popup modal, which MsgOkPopup clears again after OK.
        /// </summary>
        public async Task ShowSuccessMsg(string msg, bool bAllowGoBackAfterOk = false)
        {
            MsgPopupIcone = "\uF00C";
            MsgPopupMessage = msg;
            MsgPopupIsOpened = true;
            bAllowGoback = bAllowGoBackAfterOk;
            if (bAllowGoBackAfterOk) IsMsgPopupModel = true;
        }

        /// <summary>
        /// Same as ShowSuccessMsg except for the warning icon; neither method sets MsgPopupTitle.
        /// </summary>
        public async Task ShowFailMsg(string msg, bool bAllowGoBackAfterOk = false)
        {
            MsgPopupIcone = FontAwesomeIcons.Warning;
            MsgPopupMessage = msg;
            MsgPopupIsOpened = true;
            bAllowGoback = bAllowGoBackAfterOk;
            if (bAllowGoBackAfterOk) IsMsgPopupModel = true;
        }
    }
}
