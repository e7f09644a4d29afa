/*
 * Models one product as a Xamarin.Forms BindableObject, combining catalog data, cart state, left
 * and right prescription choices, image lists and display strings. Most members are properties
 * backed by a private field, and their setters call OnPropertyChanged so bound views refresh. From
 * Id through Size, a setter raises the notification only when the new value differs; every other
 * backed property raises it on each set. Auto-properties and the two public fields raise nothing,
 * so a view bound to them does not update after a later change. No property is derived from
 * another, so each price, formatted string and total is set on its own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace evderel.Models
{
    public class Item : BindableObject
    {
        /// <summary>
        /// These are backing fields for the catalog properties below. Only the public properties
        /// raise change notifications, so assigning one of these fields directly leaves bound views
        /// stale.
        /// </summary>
        private int id;
        private string sku;
        private string name;
        private int attribute_set_id;
        private double price;
        private int status;
        private int visibility;
        private string type_id;
        private string created_at;
        private string updated_at;
        /// <summary>
        /// Typed List&lt;object&gt;, so its elements have no fixed shape and readers must cast
        /// them.
        /// </summary>
        private List<object> tier_prices;
        private string image;
        private string brand;
        private List<CustomAttribute> custom_attributes;
        private int _quantity;
        private string _favouriteIcon;
        private string _size;
        private string _animationIcon;
        private bool _isLastPage;
        private int _cartItemID;
        private int _quantityToAddToCart;
        private string _priceAfter;
        /// <summary>
        /// Replacing the collection notifies through the setter. An ObservableCollection also
        /// signals its own adds and removes to bound views.
        /// </summary>
        private ObservableCollection<RotatorModel> imageCollection;
        /// <summary>
        /// This is a plain List, so changing its contents notifies nothing. Only assigning a new
        /// list through ImageCollectionOrg raises a notification.
        /// </summary>
        private List<RotatorModel> imageCollectionOrg;
        private string availableInStock;
        private string outOfStock;
        private string _leftPrescription; 
        private string _rightPrescription; 
        private double _leftPrice; 
        private double _rightPrice; 
        private double _totalPrice; 
        private string _leftSku; 
        private string _rightSku; 
        private string _priceFormatted;
        private string _Thumnbnail;
        /// <summary>
        /// Public fields rather than properties: assigning them raises no notification, and
        /// Xamarin.Forms bindings resolve properties, not fields.
        /// </summary>
        public string leftSize;
        /// <summary>
        /// Typed object, unlike leftSize, so readers must cast it or test its runtime type before
        /// use.
        /// </summary>
        public object rightSize;
        
        /// <summary>
        /// Starts fully opaque at 1f. The setter does not clamp, so values outside 0 to 1 are
        /// stored as given.
        /// </summary>
        private float _IconOpacity = 1f;
        public float IconOpacity
        {
            get { return _IconOpacity; }
            set
            {
                _IconOpacity = value;
                // Passes a string literal rather than nameof. Renaming the property without
                // updating this text leaves bindings to IconOpacity unrefreshed.
                OnPropertyChanged("IconOpacity");
            }
        }
        /// <summary>
        /// Like the other unguarded setters, this raises a notification even when the same value is
        /// assigned again, so bound views re-read it each time.
        /// </summary>
        public string AnimationIcon
        {
            get { return _animationIcon; }
            set
            {
                _animationIcon = value;
                OnPropertyChanged(nameof(AnimationIcon));
            }
        }
        public bool IsLastPage
        {
            get { return _isLastPage; }
            set
            {
                _isLastPage = value;
                OnPropertyChanged(nameof(IsLastPage));
            }
        }
        
        /// <summary>
        /// Kept apart from Id, with its own field and its own notification.
        /// </summary>
        public int CartItemID
        {
            get { return _cartItemID; }
            set
            {
                _cartItemID = value;
                OnPropertyChanged(nameof(CartItemID));
            }
        }
        /// <summary>
        /// Auto-properties such as this one and extension_attributes raise no notification when
        /// changed.
        /// </summary>
        public string quote_id { get; set; }
        public ExtensionAttributes_item extension_attributes { get; set; }
        public string PriceAfter
        {
            get
            {
                return _priceAfter;
            }
            set
            {
                _priceAfter = value;
                OnPropertyChanged(nameof(PriceAfter));
            }
        }
        public int QuantityToAddToCart
        {
            get { return _quantityToAddToCart; }
            set
            {
                _quantityToAddToCart = value;
                OnPropertyChanged(nameof(QuantityToAddToCart));
            }
        }
        public int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                // Skips the notification when the value is unchanged, so setting Id to 5 twice
                // raises PropertyChanged only once.
                if (this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged(nameof(this.Id));
                }
            }
        }

        public string Sku
        {
            get
            {
                return this.sku;
            }

            set
            {
                // String != compares contents, so assigning an equal string from another instance
                // raises nothing. Assigning null when the field is already null is also skipped.
                if (this.sku != value)
                {
                    this.sku = value;
                    this.OnPropertyChanged(nameof(this.Sku));
                }
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.OnPropertyChanged(nameof(this.Name));
                }
            }
        }

        public int Attribute_set_id
        {
            get
            {
                return this.attribute_set_id;
            }

            set
            {
                if (this.attribute_set_id != value)
                {
                    this.attribute_set_id = value;
                    this.OnPropertyChanged(nameof(this.Attribute_set_id));
                }
            }
        }

        public double Price
        {
            get
            {
                return this.price;
            }

            set
            {
                // A double NaN never equals itself, so assigning NaN when price is already NaN
                // still raises the notification.
                if (this.price != value)
                {
                    this.price = value;
                    this.OnPropertyChanged(nameof(this.Price));
                }
            }
        }

        public int Status
        {
            get
            {
                return this.status;
            }

            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.OnPropertyChanged(nameof(this.Status));
                }
            }
        }

        public int Visibility
        {
            get
            {
                return this.visibility;
            }

            set
            {
                if (this.visibility != value)
                {
                    this.visibility = value;
                    this.OnPropertyChanged(nameof(this.Visibility));
                }
            }
        }

        public string Type_id
        {
            get
            {
                return this.type_id;
            }

            set
            {
                if (this.type_id != value)
                {
                    this.type_id = value;
                    this.OnPropertyChanged(nameof(this.Type_id));
                }
            }
        }

        public string Created_at
        {
            get
            {
                return this.created_at;
            }

            set
            {
                if (this.created_at != value)
                {
                    this.created_at = value;
                    this.OnPropertyChanged(nameof(this.Created_at));
                }
            }
        }

        public string Updated_at
        {
            get
            {
                return this.updated_at;
            }

            set
            {
                if (this.updated_at != value)
                {
                    this.updated_at = value;
                    this.OnPropertyChanged(nameof(this.Updated_at));
                }
            }
        }

        public List<object> Tier_prices
        {
            get
            {
                return this.tier_prices;
            }

            set
            {
                // List != compares references. A new list with the same items notifies, while
                // adding to the current list does not.
                if (this.tier_prices != value)
                {
                    this.tier_prices = value;
                    this.OnPropertyChanged(nameof(this.Tier_prices));
                }
            }
        }

        public string Image
        {
            get
            {
                return this.image;
            }

            set
            {
                if (this.image != value)
                {
                    this.image = value;
                    this.OnPropertyChanged(nameof(this.Image));
                }
            }
        }

        public string Brand
        {
            get
            {
                return this.brand;
            }

            set
            {
                if (this.brand != value)
                {
                    this.brand = value;
                    this.OnPropertyChanged(nameof(this.Brand));
                }
            }
        }

        public List<CustomAttribute> Custom_attributes
        {
            get
            {
                return this.custom_attributes;
            }

            set
            {
                if (this.custom_attributes != value)
                {
                    this.custom_attributes = value;
                    this.OnPropertyChanged(nameof(this.Custom_attributes));
                }
            }
        }

        /// <summary>
        /// Quantity and QuantityToAddToCart are separate fields, and setting one never changes the
        /// other.
        /// </summary>
        public int Quantity
        {
            get
            {
                return _quantity;
            }

            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    this.OnPropertyChanged(nameof(Quantity));
                }
            }
        }

        public string FavouriteIcon
        {
            get
            {
                return _favouriteIcon;
            }

            set
            {
                if (_favouriteIcon != value)
                {
                    _favouriteIcon = value;
                    this.OnPropertyChanged(nameof(FavouriteIcon));
                }
            }
        }

        public string Size
        {
            get
            {
                return _size;
            }

            set
            {
                if (_size != value)
                {
                    _size = value;
                    this.OnPropertyChanged(nameof(Size));
                }
            }
        }

        public string Description { get; set; }

        public string NameModified { get; set; }

        /// <summary>
        /// Notifies on every assignment, even when the same collection instance is set again.
        /// </summary>
        public ObservableCollection<RotatorModel> ImageCollection
        {
            get
            {
                return imageCollection;
            }

            set
            {
                imageCollection = value;
                this.OnPropertyChanged(nameof(ImageCollection));
            }
        }

        public List<RotatorModel> ImageCollectionOrg
        {
            get
            {
                return imageCollectionOrg;
            }

            set
            {
                imageCollectionOrg = value;
                this.OnPropertyChanged(nameof(ImageCollectionOrg));
            }
        }

        public string SizeChartURL { get; set; }

        /// <summary>
        /// The ColorCodes and SizeCodes lists are kept apart from the single ColorCode, SizeCode
        /// and Size strings. Nothing here checks that a chosen code appears in its list.
        /// </summary>
        public List<Value> ColorCodes { get; set; }

        public List<Value> SizeCodes { get; set; }

        public string ShortDescription { get; set; }

        public string SkuModified { get; set; }

        public string AvailableInStock
        {
            get { return availableInStock; }
            set
            {
                availableInStock = value;
                OnPropertyChanged(nameof(AvailableInStock));
            }
        }

        public string OutOfStock
        {
            get { return outOfStock; }
            set
            {
                outOfStock = value;
                OnPropertyChanged(nameof(OutOfStock));
            }
        }

        public string SizeCode { get; set; }

        /// <summary>
        /// Entries are full Item objects with their own RelatedProducts, so the data can nest to
        /// any depth.
        /// </summary>
        public List<Item> RelatedProducts { get; set; }


        /// <summary>
        /// These lists are paired with ProductLinksLeftIndex and ProductLinksRightIndex. Those are
        /// plain ints that default to 0 and are not checked against the lists' counts.
        /// </summary>
        public List<ProductLink> ProductLinksLeft { get; set; }
        public List<ProductLink> ProductLinksRight { get; set; }

        /// <summary>
        /// Nullable, so null means no value was set, which differs from false. The AvailableInStock
        /// and OutOfStock strings are kept separately and are not derived from it.
        /// </summary>
        public bool? IsInStock { get; set; }

        public string ColorCode { get; set; }

        /// <summary>
        /// The left and right prescription, price and sku properties each notify on every set and
        /// hold their values independently.
        /// </summary>
        public string LeftPrescription
        {
            get { return _leftPrescription; }
            set
            {
                _leftPrescription = value;
                OnPropertyChanged(nameof(LeftPrescription));
            }
        }


        public string RightPrescription
        {
            get { return _rightPrescription; }
            set
            {
                _rightPrescription = value;
                OnPropertyChanged(nameof(RightPrescription));
            }
        }

        public double LeftPrice
        {
            get { return _leftPrice; }
            set
            {
                _leftPrice = value;
                OnPropertyChanged(nameof(LeftPrice));
            }
        }


        public double RightPrice
        {
            get { return _rightPrice; }
            set
            {
                _rightPrice = value;
                OnPropertyChanged(nameof(RightPrice));
            }
        }

        /// <summary>
        /// Not computed from LeftPrice and RightPrice. For example, setting LeftPrice to 40 and
        /// RightPrice to 60 leaves TotalPrice at its previous value, which is 0 by default.
        /// </summary>
        public double TotalPrice
        {
            get { return _totalPrice; }
            set
            {
                _totalPrice = value;
                OnPropertyChanged(nameof(TotalPrice));
            }
        }

        public string LeftSku
        {
            get { return _leftSku; }
            set
            {
                _leftSku = value;
                OnPropertyChanged(nameof(LeftSku));
            }
        }


        public string RightSku
        {
            get { return _rightSku; }
            set
            {
                _rightSku = value;
                OnPropertyChanged(nameof(RightSku));
            }
        }

        /// <summary>
        /// Kept separate from the double Price, so changing Price does not refresh this string.
        /// </summary>
        public string PriceFormatted
        {
            get { return _priceFormatted; }
            set
            {
                _priceFormatted = value;
                OnPropertyChanged(nameof(PriceFormatted));
            }
        }


        /// <summary>
        /// Typed object, so its runtime type depends on whatever assigns it.
        /// </summary>
        public object SkuConfigurable { get; set; }
        public int ProductLinksLeftIndex { get; set; }
        public int ProductLinksRightIndex { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Defaults to true, while IsSelected defaults to false. Neither raises a notification when
        /// changed.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public string SkuOrg { get; set; }

        public string Thumnbnail
        {
            get
            {
                return _Thumnbnail;
            }

            set
            {
                _Thumnbnail = value;
                OnPropertyChanged(nameof(Thumnbnail));
            }
        }

        /// <summary>
        /// OrderId as a string and order_id as an int are separate properties, and setting one
        /// leaves the other unchanged.
        /// </summary>
        public string OrderId { get; set; }
        public int order_id { get; set; }
        public string OrderStatus { get; set; }
        private string _priceAfterFormatted;
        public string PriceAfterFormatted
        {
            get { return _priceAfterFormatted; }
            set
            {
                _priceAfterFormatted = value;
                OnPropertyChanged(nameof(PriceAfterFormatted));
            }
        }
        /// <summary>
        /// Nothing in this class reads IsPromotion, and PriceAfterFormatted and
        /// PriceBeforeFormatted are each set on their own.
        /// </summary>
        public bool IsPromotion { get; set; }
        private string _priceBeforeFormatted;
        public string PriceBeforeFormatted
        {
            get { return _priceBeforeFormatted; }
            set
            {
                _priceBeforeFormatted = value;
                OnPropertyChanged(nameof(PriceBeforeFormatted));
            }
        }
        public bool HasChild { get; set; }
    }
}
