/*
 * Holds the display values for a cart's payment summary and raises PropertyChanged whenever one of
 * them is set, so listeners such as data bindings can refresh. All members but CouponValue are
 * strings, and several are paired with a Title string for their label. CouponValue is a double
 * kept beside the CouponDiscount text. Each setter stores the new value and then notifies with the
 * property's name. No setter compares the old and new values, so assigning the same value again
 * still raises the event.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using evderel.Annotations;

namespace evderel.Models
{
    public class PaymentDetails : INotifyPropertyChanged
    {
        private string _shippingAmount;
        public string ShippingAmount
        {
            get => _shippingAmount;
            set
            {
                // Stored before notifying, so a handler that reads ShippingAmount during the event
                // sees the new value and not the old one.
                _shippingAmount = value;
                OnPropertyChanged(nameof(ShippingAmount));
            }
        }

        private string _shippingAmountTitle;
        public string ShippingAmountTitle
        {
            get => _shippingAmountTitle;
            set
            {
                _shippingAmountTitle = value;
                OnPropertyChanged(nameof(ShippingAmountTitle));
            }
        }

        /// <summary>
        /// The only backing field with an initial value. TotalTitle reads as an empty string before
        /// it is assigned, while the other strings read as null.
        /// </summary>
        private string _totalTitle = "";
        public string TotalTitle
        {
            get => _totalTitle;
            set
            {
                _totalTitle = value;
                OnPropertyChanged(nameof(TotalTitle));
            }
        }

        private string _couponDiscount;
        public string CouponDiscount
        {
            get => _couponDiscount;
            set
            {
                _couponDiscount = value;
                OnPropertyChanged(nameof(CouponDiscount));
            }
        }

        private string _couponDiscountTitle;
        public string CouponDiscountTitle
        {
            get => _couponDiscountTitle;
            set
            {
                _couponDiscountTitle = value;
                OnPropertyChanged(nameof(CouponDiscountTitle));
            }
        }

        private string _itemsCount;
        public string ItemsCount
        {
            get => _itemsCount;
            set
            {
                _itemsCount = value;
                OnPropertyChanged(nameof(ItemsCount));
            }
        }

        private string _subTotal;
        public string SubTotal
        {
            get => _subTotal;
            set
            {
                _subTotal = value;
                OnPropertyChanged(nameof(SubTotal));
            }
        }

        private string _subTotalTitle;
        public string SubTotalTitle
        {
            get => _subTotalTitle;
            set
            {
                _subTotalTitle = value;
                OnPropertyChanged(nameof(SubTotalTitle));
            }
        }

        private string _deliveryCharge;
        public string DeliveryCharge
        {
            get => _deliveryCharge;
            set
            {
                _deliveryCharge = value;
                OnPropertyChanged(nameof(DeliveryCharge));
            }
        }

        private string _total;
        public string Total
        {
            get => _total;
            set
            {
                _total = value;
                OnPropertyChanged(nameof(Total));
            }
        }

        private string _couponCode;
        public string CouponCode
        {
            get => _couponCode;
            set
            {
                _couponCode = value;
                OnPropertyChanged(nameof(CouponCode));
            }
        }

        /// <summary>
        /// Subscribers receive this instance as sender and the changed property's name in the event
        /// arguments.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when no argument is
        /// passed. The setters here pass nameof explicitly, which gives the same name and still
        /// holds if this method is called from elsewhere. The method is virtual, so a subclass can
        /// change how notifications are raised.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call skips raising the event when nobody has subscribed, so a
            // setter with no listeners only stores the value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private double _couponValue;
        public double CouponValue
        {
            get { return _couponValue; }
            set
            {
                // Follows the same store-then-notify order as the string properties. The value is
                // not rounded or range-checked, so negative or fractional amounts pass through
                // unchanged.
                _couponValue = value; OnPropertyChanged(nameof(CouponValue));
            }
        }
    }

}
