/*
 * A list cell that shows one catalog item through bindable properties: an image, a title, a price,
 * a discount price, text badges, and commands for details, cart and wish list. Each property's
 * change callback copies the new value into a named control from the XAML and hides that control,
 * or the grid around it, when the text is null or empty. All three commands receive the shared
 * CommandParameter. A tap on gridMain runs ItemDetailsCommand, and the two buttons run the cart
 * and wish-list commands. InitializeComponent must run before any named control such as gridMain
 * or btnCart is touched.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryItemListCell
    {
        public CategoryItemListCell()
        {
            // Creates gridMain, btnCart, btnWishList and the labels, so it has to come before the
            // gesture recognizer is attached below.
            InitializeComponent();


            // The recognizer is attached in code, so a tap on the main grid opens the item details
            // without any XAML wiring.
            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (s, e) =>
            {
                // The null check covers a cell with no details command bound. If CanExecute
                // returns false for the current CommandParameter, the tap is ignored.
                if (ItemDetailsCommand != null && ItemDetailsCommand.CanExecute(CommandParameter))
                {
                    ItemDetailsCommand.Execute(CommandParameter);
                }
            };

            // Only gridMain gets the recognizer, so the tap area is whatever that grid covers in
            // the XAML.
            gridMain.GestureRecognizers.Add(singleTap);
        }


        /// <summary>
        /// The default value is null, so taps do nothing until a command is bound. TwoWay lets a
        /// command assigned on the cell flow back to the binding source.
        /// </summary>
        public static readonly BindableProperty ItemDetailsCommandProperty = BindableProperty.Create("ItemDetailsCommand", typeof(ICommand), typeof(VisualElement), null, BindingMode.TwoWay, null, null);

        public ICommand ItemDetailsCommand
        {
            get { return (ICommand)GetValue(ItemDetailsCommandProperty); }
            set { SetValue(ItemDetailsCommandProperty, value); }
        }

        public static readonly BindableProperty AddToCartCommandProperty = BindableProperty.Create("AddToCartCommand", typeof(ICommand), typeof(VisualElement), null, BindingMode.TwoWay, null, null);

        public ICommand AddToCartCommand
        {
            get { return (ICommand)GetValue(AddToCartCommandProperty); }
            set
            {
                SetValue(AddToCartCommandProperty, value);
                // Reads the value back through GetValue, so assigning null hides btnCart and any
                // command shows it. A binding sets the value with SetValue directly and skips this
                // setter, and this property has no change callback.
                if (AddToCartCommand == null)
                {
                    btnCart.IsVisible = false;
                }
                else
                {
                    btnCart.IsVisible = true;
                }
            }
        }

        public static readonly BindableProperty AddToWishListCommandProperty = BindableProperty.Create("AddToWishListCommand", typeof(ICommand), typeof(VisualElement), null, BindingMode.TwoWay, null, AddToWishListCommandPropertyChanged);

        public ICommand AddToWishListCommand
        {
            get { return (ICommand)GetValue(AddToWishListCommandProperty); }
            set
            {
                // The XAML starts btnWishList hidden; AddToWishListCommandPropertyChanged shows it
                // for a bound or assigned command.
                SetValue(AddToWishListCommandProperty, value);
                // Only hides the button here. Showing it for a non-null value is left to
                // AddToWishListCommandPropertyChanged.
                if (AddToWishListCommand == null)
                {
                    btnWishList.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Runs on every change of the value, including changes made by a binding, so visibility
        /// follows the command: non-null shows btnWishList and null hides it.
        /// </summary>
        static void AddToWishListCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).btnWishList.IsVisible = newValue != null;
        }

        /// <summary>
        /// The same object is passed to CanExecute and Execute of the details, cart and wish-list
        /// commands, so it usually holds the item this cell shows.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(Object), typeof(VisualElement), null, BindingMode.TwoWay, null, null);
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        void BtnWishList_OnClicked(object sender, EventArgs e)
        {
            // With no command bound, the click does nothing and the button's visibility is left as
            // it is.
            if (AddToWishListCommand == null)
            {
                return;
            }
            if (AddToWishListCommand.CanExecute(CommandParameter))
            {
                AddToWishListCommand.Execute(CommandParameter);
            }
        }

        void BtnCart_OnClicked(object sender, EventArgs e)
        {
            // Execute runs only after CanExecute accepts the current CommandParameter.
            if (AddToCartCommand != null && AddToCartCommand.CanExecute(CommandParameter))
            {
                AddToCartCommand.Execute(CommandParameter);
            }
            else if (AddToCartCommand == null)
            {
                // Reached when no command is set; a command whose CanExecute returns false keeps
                // the button, so it can be tapped again once the command allows it.
                btnCart.IsVisible = false;
            }
        }

        /// <summary>
        /// Each display property below has a null default and a change callback. A callback runs
        /// only when the value actually changes, so setting the same string again does not refresh
        /// the control.
        /// </summary>
        public static readonly BindableProperty MainImageProperty = BindableProperty.Create("MainImage", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, MainImageTextPropertyChanged);

        public string MainImage
        {
            get { return (string)GetValue(MainImageProperty); }
            set { SetValue(MainImageProperty, value); }
        }

        /// <summary>
        /// A null value clears the image. A string is converted implicitly to an ImageSource.
        /// </summary>
        static void MainImageTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).imgMainImage.Source = newValue?.ToString();
        }


        public static readonly BindableProperty OutOfStockProperty = BindableProperty.Create("OutOfStock", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, OutOfStockTextPropertyChanged);

        public string OutOfStock
        {
            get { return (string)GetValue(OutOfStockProperty); }
            set { SetValue(OutOfStockProperty, value); }
        }

        static void OutOfStockTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).lblOutOfStock.Text = newValue?.ToString();
            // Tests the text written to the label, not newValue. For example, null or "" hides
            // gridOutOfStock, while any non-empty text shows the badge.
            if (string.IsNullOrEmpty(((CategoryItemListCell)bindable).lblOutOfStock.Text))
            {
                ((CategoryItemListCell)bindable).gridOutOfStock.IsVisible = false;
            }
            else
            {
                ((CategoryItemListCell)bindable).gridOutOfStock.IsVisible = true;
            }
        }


        public static readonly BindableProperty NewItemProperty = BindableProperty.Create("NewItem", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, NewItemTextPropertyChanged);

        public string NewItem
        {
            get { return (string)GetValue(NewItemProperty); }
            set { SetValue(NewItemProperty, value); }
        }

        static void NewItemTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).lblNewItem.Text = newValue?.ToString();
            // The whole gridNewItem is hidden rather than only the label, so the badge's container
            // disappears together with its text.
            if (string.IsNullOrEmpty(((CategoryItemListCell)bindable).lblNewItem.Text))
            {
                ((CategoryItemListCell)bindable).gridNewItem.IsVisible = false;
            }
            else
            {
                ((CategoryItemListCell)bindable).gridNewItem.IsVisible = true;
            }
        }

        public static readonly BindableProperty PreorderProperty = BindableProperty.Create("Preorder", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, PreorderTextPropertyChanged);

        public string Preorder
        {
            get { return (string)GetValue(PreorderProperty); }
            set { SetValue(PreorderProperty, value); }
        }

        static void PreorderTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).lblPreorder.Text = newValue?.ToString();
            // Same rule as the other badges: an empty or null Preorder value hides gridPreorder,
            // and any other text shows it.
            if (string.IsNullOrEmpty(((CategoryItemListCell)bindable).lblPreorder.Text))
            {
                ((CategoryItemListCell)bindable).gridPreorder.IsVisible = false;
            }
            else
            {
                ((CategoryItemListCell)bindable).gridPreorder.IsVisible = true;
            }
        }


        public static readonly BindableProperty DiscountPercentageProperty = BindableProperty.Create("DiscountPercentage", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, DiscountPercentageTextPropertyChanged);

        public string DiscountPercentage
        {
            get { return (string)GetValue(DiscountPercentageProperty); }
            set { SetValue(DiscountPercentageProperty, value); }
        }

        static void DiscountPercentageTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).lblDiscountPercentage.Text = newValue?.ToString();
            // Hides gridDiscountPercentage for null or empty text. Note that a value of "0" is not
            // empty and still shows the badge.
            if (string.IsNullOrEmpty(((CategoryItemListCell)bindable).lblDiscountPercentage.Text))
            {
                ((CategoryItemListCell)bindable).gridDiscountPercentage.IsVisible = false;
            }
            else
            {
                ((CategoryItemListCell)bindable).gridDiscountPercentage.IsVisible = true;
            }
        }




        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, TitleTextPropertyChanged);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).lblTitle.Text = newValue?.ToString();
            // The title has no wrapping grid, so the label itself is hidden when the text is null
            // or empty.
            if (string.IsNullOrEmpty(((CategoryItemListCell)bindable).lblTitle.Text))
            {
                ((CategoryItemListCell)bindable).lblTitle.IsVisible = false;
            }
            else
            {
                ((CategoryItemListCell)bindable).lblTitle.IsVisible = true;
            }
        }



        public static readonly BindableProperty PriceProperty = BindableProperty.Create("Price", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, PriceTextPropertyChanged);

        public string Price
        {
            get { return (string)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        static void PriceTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).lblPrice.Text = newValue?.ToString();
            ((CategoryItemListCell)bindable).lblPrice.IsVisible = !string.IsNullOrEmpty(newValue?.ToString());
        }

        public static readonly BindableProperty DiscountPriceProperty = BindableProperty.Create("DiscountPrice", typeof(string), typeof(VisualElement), null, BindingMode.TwoWay, null, DiscountPriceTextPropertyChanged);

        public string DiscountPrice
        {
            get { return (string)GetValue(DiscountPriceProperty); }
            set { SetValue(DiscountPriceProperty, value); }
        }

        static void DiscountPriceTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CategoryItemListCell)bindable).lblDiscountPrice.FormattedText.Spans[0].Text = newValue?.ToString();
            ((CategoryItemListCell)bindable).lblDiscountPrice.IsVisible = !string.IsNullOrEmpty(newValue?.ToString());
        }

    }
}
