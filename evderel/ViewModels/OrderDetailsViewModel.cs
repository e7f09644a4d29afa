/*
 * Fills the order detail screen from the object handed over at navigation. InitializeAsync keeps
 * that object in item and calls LoadData. LoadData builds the single header row in ListViewItems
 * and the line rows in ListViewItems2, then sets the address, payment, shipping and total strings.
 * Each of these goes to the view through a property that raises PropertyChanged. Status and
 * payment labels are swapped for fixed right-to-left text when Helper.IsRtl is set, and amounts
 * are written as the number, a space and the order's currency code.
 */
using evderel.AppResources;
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
    /// <summary>
    /// Shows one order passed in as OrderChangeStatusResult during navigation: a header row, the simple line items,
    /// billing address, payment method and amounts.
    /// </summary>
    public class OrderDetailsViewModel : ViewModelBase
    {
        IAuthenticationService _authenticationService;
        ISettingsService _settingsService;
        ICatalogDataService _catalogDataService;
        /// <summary>
        /// The order passed to InitializeAsync. LoadData reads every displayed value from it.
        /// </summary>
        OrderChangeStatusResult item;


        Address _myAddress;
        string _paymentMethod;
        /// <summary>
        /// These two start as empty strings rather than null until LoadData sets them.
        /// </summary>
        string _total = "";
        string _subtotal = "";

        ObservableCollection<Item> _listViewItems2;
        string _shippingAmount;
        string _couponDiscount;

        public ICommand BackCommand => new Command(OnBackCommand);
        private async void OnBackCommand()
        {
            await _navigationService.PopToAsync();
        }

        public OrderDetailsViewModel(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService, IAuthenticationService authenticationService, ISettingsService settingsService, ICatalogDataService catalogDataService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
            // Set in the constructor, so the title is in place before InitializeAsync receives the
            // order.
            Title = Resources.OrderDetails.ToUpper();
        }
        public override async Task InitializeAsync(object data)
        {
            // Anything other than OrderChangeStatusResult, including null, leaves item null, and LoadData then only
            // toggles the progress popup.
            item = data as OrderChangeStatusResult;
            await LoadData();
        }
        public async Task LoadData()
        {
            DisplayProgressPopup = true;
            if (item != null)
            {
                // Only complete, pending, processing and handled get a right-to-left label. Any
                // other status, and every status when Helper.IsRtl is false, is shown as received.
                string status = item.status;
                if (item.status == "complete" && Helper.IsRtl) status = "مكتمل";
                if (item.status == "pending" && Helper.IsRtl) status = "جاري الإنتظار";
                if (item.status == "processing" && Helper.IsRtl) status = "في المعالجة";
                if (item.status == "handled" && Helper.IsRtl) status = "تمت المعالجة";
                this.ListViewItems = new ObservableCollection<Item>();
                // The header row has IsInStock false, while the rows built by
                // OrderCurrentViewModel set it to true.
                this.ListViewItems.Add(new Item()
                {
                    OrderId = "#" + item.increment_id.ToString(),
                    OrderStatus = status,
                    Updated_at = item.updated_at,
                    PriceFormatted = item.base_grand_total.ToString() + " " + item.base_currency_code,
                    IsInStock = false
                });

                this.ListViewItems2 = new ObservableCollection<Item>();
                // Only entries with product_type "simple" become rows, and all others are skipped.
                // A simple entry with a parent_item shows both names, e.g. parent "Shirt" and
                // child "Shirt-M" give "Shirt (Shirt-M)". Price is the line's row_total in the
                // order currency, and Quantity is qty_ordered.
                item?.items?.Where(y => y.product_type == "simple")?.ForEach(x =>
                {
                    string name = x.name;
                    if (x.parent_item != null)
                    {
                        name = x.parent_item.name + " (" + x.name + ")";
                    }
                    this.ListViewItems2.Add(new Item() { Name = name, PriceFormatted = x.row_total.ToString() + " " + item.base_currency_code, Quantity = x.qty_ordered });
                });


                // MyAddress raises PropertyChanged on this assignment, and the field writes below
                // go to the new Address object.
                this.MyAddress = new Address();
                this.MyAddress.fullname = item.billing_address.firstname + " " + item.billing_address.lastname;
                this.MyAddress.email = item.billing_address.email;
                // Joins the country code, the city and the first street line with commas, e.g.
                // "XX, CityA, Street 1".
                this.MyAddress.address = item.billing_address.country_id + ", " + item?.billing_address?.city + ", " + item?.billing_address?.street[0];
                this.MyAddress.telephone = item.billing_address.telephone;
                string method = item.payment.method;
                // Only cashondelivery gets a right-to-left label, and other methods show their raw
                // code.
                if (item.payment.method == "cashondelivery" && Helper.IsRtl) method = "الدفع عند الإستلام";

                this.PaymentMethod = method;

                // Shipping comes from the payment record, while subtotal and total come from the
                // order itself.
                this.ShippingAmount = item.payment.base_shipping_amount.ToString() + " " + item.base_currency_code;

                this.SubTotal = item.base_subtotal.ToString() + " " + item.base_currency_code;
                this.Total = item.base_grand_total.ToString() + " " + item.base_currency_code;
            }
            // Runs whether or not an order was supplied, so the popup also closes when item is
            // null.
            DisplayProgressPopup = false;
        }


        #region Properties
        public Address MyAddress
        {
            get
            {
                return _myAddress;
            }
            set
            {
                _myAddress = value;
                OnPropertyChanged(nameof(MyAddress));
            }
        }
        public string PaymentMethod
        {
            get
            {
                return _paymentMethod;
            }
            set
            {
                _paymentMethod = value;
                OnPropertyChanged(nameof(PaymentMethod));
            }
        }
        /// <summary>
        /// Holds the line-item rows, kept apart from ListViewItems, which holds only the header
        /// row.
        /// </summary>
        public ObservableCollection<Item> ListViewItems2
        {
            get
            {
                return _listViewItems2;
            }
            set
            {
                _listViewItems2 = value;
                OnPropertyChanged(nameof(ListViewItems2));
            }
        }
        public string ShippingAmount
        {
            get
            {
                return _shippingAmount;
            }
            set
            {
                _shippingAmount = value;
                OnPropertyChanged(nameof(ShippingAmount));
            }
        }
        public string Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
                OnPropertyChanged(nameof(Total));
            }
        }
        public string SubTotal
        {
            get
            {
                return _subtotal;
            }
            set
            {
                _subtotal = value;
                OnPropertyChanged(nameof(SubTotal));
            }
        }
        public string CouponDiscount
        {
            get
            {
                return _couponDiscount;
            }
            set
            {
                _couponDiscount = value;
                OnPropertyChanged(nameof(CouponDiscount));
            }
        }

        string title;

        /// <summary>
        /// Unlike the other properties here, this one notifies only when the value actually
        /// changes.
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
        #endregion
    }
}
