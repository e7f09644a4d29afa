/*
 * Base class for view models. It holds the connection, navigation and dialog services, raises
 * PropertyChanged, and exposes shared nav-bar commands for back, cart and search. It also drives
 * one in-page message popup through bindable properties. ShowSuccessMsg and ShowFailMsg set the
 * icon, message, open flag and go-back mode, and MsgOkPopupCommand then closes the popup and, in
 * go-back mode, pops navigation. Subclasses override InitializeAsync, and IsBusy keeps IsEnabled
 * as its inverse.
 */
using System.Windows.Input;
using evderel.Constants;
using evderel.Contracts.Services.General;
using Xamarin.Forms;
using evderel.Contracts.Services;
using evderel.Contracts.Services.Data;
using evderel.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using evderel.AppResources;
using evderel.Annotations;



namespace evderel.ViewModels.Base
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned once in the constructor; the protected properties below return these same
        /// instances.
        /// </summary>
        protected readonly IConnectionService _connectionService;
        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;
        protected IConnectionService ConnectionService => _connectionService;
        protected INavigationService NavigationService => _navigationService;
        protected IDialogService DialogService => _dialogService;
        



        /// <summary>
        /// Each read builds a new Command with no CanExecute check, so the command is always
        /// enabled.
        /// </summary>
        public ICommand NavBarBackCommand
        {
            get
            {
                return new Command(OnNavBarBackCommand);
            }
        }

        /// <summary>
        /// This is async void because Command takes an Action, so nothing awaits it and any
        /// exception from PopToAsync is not returned to the command.
        /// </summary>
        private async void OnNavBarBackCommand()
        {
            await _navigationService.PopToAsync();
        }

        /// <summary>
        /// Does the same navigation as GoToCartTopBarCommand; both open CartViewModel.
        /// </summary>
        public ICommand CartViewCommand
        {
            get
            {
                return new Command(CartView);
            }
        }

        private async void CartView()
        {
            await  _navigationService.NavigateToAsync<CartViewModel>();
        }

        public ICommand DrawerNavBarSearchCommand
        {
            get
            {
                return new Command(OnDrawerNavBarSearchCommand);
            }
        }

        private async void OnDrawerNavBarSearchCommand()
        {
            // Setting IsBusy also sets IsEnabled to false, which blocks bound controls while
            // navigation is in progress.
            IsBusy = true;                       
            await _navigationService.NavigateToAsync<SearchViewModel>();
            IsBusy = false;
        }



        public ICommand MsgPopupconBackCommand
        {
            get
            {
                return new Command(MsgPopupconBack);
            }
        }

        /// <summary>
        /// Only closes the confirmation popup; it neither navigates nor touches the message popup.
        /// </summary>
        private async void MsgPopupconBack()
        {
            MsgPopupconfirmIsOpened = false;
        }


        public ICommand MsgOkPopupCommand
        {
            get
            {
                return new Command(MsgOkPopup);
            }
        }

        /// <summary>
        /// After ShowFailMsg(msg, true), bAllowGoback is true, so OK clears IsMsgPopupModel, closes
        /// the popup and pops the page. With the default false, OK only closes the popup.
        /// </summary>
        private async void MsgOkPopup()
        {
            if (bAllowGoback)
            {
                IsMsgPopupModel = false;
                MsgPopupIsOpened = false;
                await _navigationService.PopToAsync();
            }
            else
            {
                MsgPopupIsOpened = false;
            }

        }

        //ViewModelBase    
        private bool _isBusy;
        /// <summary>
        /// Starts true, so controls are enabled before any busy state is set.
        /// </summary>
        private bool _isEnabled = true;
        
        private string _emptyItemsTitle;
       
        private ObservableCollection<Item> _listViewItems;
        private bool _displayProgressPopup;
        private string _title;

        public ViewModelBase(
            IConnectionService connectionService,
            INavigationService navigationService,
            IDialogService dialogService)
        {           
            _connectionService = connectionService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            // An empty title gives bindings a non-null string. The popup text height starts at 40,
            // and HandleException raises it to 300.
            EmptyItemsTitle = string.Empty;
            MsgPopupTextHeight = 40;
        }

        /// <summary>
        /// By default this finishes at once with no work; subclasses override it to use the data
        /// passed in.
        /// </summary>
        public virtual Task InitializeAsync(object data)
        {
            return Task.FromResult(false);
        }
        public ICommand GoToCartTopBarCommand
        {
            get
            {
                return new Command(OnGoToCartTopBarCommand);
            }
        }

        private async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }

        /// <summary>
        /// Shows the stack trace, a space, then the message in the fail popup. The height stays at
        /// 300 for later messages because only the constructor sets 40.
        /// </summary>
        public async void HandleException(Exception exception)
        {
            MsgPopupTextHeight = 300;
            await ShowFailMsg(exception.StackTrace + ' '  + exception.Message);
        }

        /// <summary>
        /// CallerMemberName fills in the caller's name when no argument is given; the setters here
        /// pass nameof explicitly.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// When offline, this shows the fail popup with the localized connection text and returns
        /// false. When online, it returns true with no UI.
        /// </summary>
        public async Task<bool> IsConnected()
        {
            if (!_connectionService.IsConnected)
            {
                await ShowFailMsg(Resources.CheckInternetConnection);
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Set true only in go-back mode; cleared only in the go-back branch of MsgOkPopup.
        /// </summary>
        bool _isMsgPopupModel;

        /// <summary>
        /// Success and fail popups differ only in the icon, and both return without awaiting
        /// anything. bAllowGoback is overwritten on each call, but IsMsgPopupModel is only ever set
        /// to true, so a later false call leaves an earlier true in place.
        /// </summary>
        public async Task ShowSuccessMsg(string msg, bool bAllowGoBackAfterOk = false)
        {
            MsgPopupIcone = "\uf00c";
            MsgPopupMessage = msg;
            MsgPopupIsOpened = true;
            bAllowGoback = bAllowGoBackAfterOk;
            if (bAllowGoBackAfterOk)
            {
                IsMsgPopupModel = true;
            }
        }
        public async Task ShowFailMsg(string msg, bool bAllowGoBackAfterOk = false)
        {
            MsgPopupIcone = FontAwesomeIcons.Warning;
            MsgPopupMessage = msg;
            MsgPopupIsOpened = true;
            bAllowGoback = bAllowGoBackAfterOk;
            if (bAllowGoBackAfterOk)
            {
                IsMsgPopupModel = true;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writing IsBusy sets IsEnabled to its inverse; writing IsEnabled directly does not change
        /// IsBusy.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value;
                IsEnabled = !_isBusy;
                OnPropertyChanged(nameof(IsBusy)); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
       

        public string EmptyItemsTitle
        {
            get
            {
                return _emptyItemsTitle;
            }
            set { _emptyItemsTitle = value; OnPropertyChanged(nameof(EmptyItemsTitle)); }
        }
        

        /// <summary>
        /// Replacing the collection raises a change here; adds and removes inside it notify through
        /// ObservableCollection itself.
        /// </summary>
        public ObservableCollection<Item> ListViewItems
        {
            get { return _listViewItems; } 
            set
            {
                _listViewItems = value;
                OnPropertyChanged(nameof(ListViewItems));
            }
        }
        public bool DisplayProgressPopup {
            get { return _displayProgressPopup; }
            set
            {
                _displayProgressPopup = value;
                OnPropertyChanged(nameof(DisplayProgressPopup));
            }
        }
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        /// <summary>
        /// A confirmation popup that is separate from the message popup and is closed by
        /// MsgPopupconBackCommand.
        /// </summary>
        bool _msgPopupconfirmIsOpened;

        public bool MsgPopupconfirmIsOpened
        {
            get { return _msgPopupconfirmIsOpened; }
            set
            {
                _msgPopupconfirmIsOpened = value;
                OnPropertyChanged(nameof(MsgPopupconfirmIsOpened));
            }
        }
        bool _msgPopupIsOpened;
        

        public bool MsgPopupIsOpened
        {
            get { return _msgPopupIsOpened; }
            set
            {
                _msgPopupIsOpened = value;
                OnPropertyChanged(nameof(MsgPopupIsOpened));
            }
        }
        /// <summary>
        /// The show methods never set this, so the title keeps whatever value was assigned before.
        /// </summary>
        string _msgPopupTitle;

        public string MsgPopupTitle
        {
            get { return _msgPopupTitle; }
            set
            {
                _msgPopupTitle = value;
                OnPropertyChanged(nameof(MsgPopupTitle));
            }
        }
        string _msgPopupIcone;

        public string MsgPopupIcone
        {
            get { return _msgPopupIcone; }
            set
            {
                _msgPopupIcone = value;
                OnPropertyChanged(nameof(MsgPopupIcone));
            }
        }
        string _msgPopupMessage;

        

        public string MsgPopupMessage
        {
            get { return _msgPopupMessage; }
            set
            {
                _msgPopupMessage = value;
                OnPropertyChanged(nameof(MsgPopupMessage));
            }
        }
        int _msgPopupTextHeight;

        public int MsgPopupTextHeight
        {
            get { return _msgPopupTextHeight; }
            set
            {
                _msgPopupTextHeight = value;
                OnPropertyChanged(nameof(MsgPopupTextHeight));
            }
        }

        public bool IsMsgPopupModel
        {
            get { return _isMsgPopupModel; }
            set
            {
                _isMsgPopupModel = value;
                OnPropertyChanged(nameof(IsMsgPopupModel));
            }
        }
        /// <summary>
        /// A plain field with no change notification; MsgOkPopup reads it to decide whether to pop
        /// the page.
        /// </summary>
        public bool bAllowGoback;
    }

}
