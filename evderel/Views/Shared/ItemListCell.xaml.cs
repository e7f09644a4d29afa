using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemListCell : ContentView
	{
		public ItemListCell()
		{
			// InitializeComponent must run first, because the recognizers below attach to gridMain
			// and btnCart, which exist only once the XAML tree is built.
			InitializeComponent();

			// A tap anywhere on gridMain runs ItemDetailsCommand; when the command is null or
			// CanExecute returns false, the tap does nothing and changes no visibility.
			var tapItemDetails = new TapGestureRecognizer();
			tapItemDetails.Tapped += (s, e) =>
			{
				// CommandParameter is read at tap time, not captured here, so rebinding a recycled
				// cell to another item changes what the next tap passes without re-creating the
				// recognizers.
				if (ItemDetailsCommand != null && ItemDetailsCommand.CanExecute(CommandParameter))
				{
					ItemDetailsCommand.Execute(CommandParameter);
				}
			};

			gridMain.GestureRecognizers.Add(tapItemDetails);

			var tapAddToCart = new TapGestureRecognizer();
			tapAddToCart.Tapped += (s, e) =>
			{
				if (AddToCartCommand != null && AddToCartCommand.CanExecute(CommandParameter))
				{
					AddToCartCommand.Execute(CommandParameter);
				}
				else if (AddToCartCommand == null)
				{
					// A tap with no command hides the cart glyph; a command that currently refuses
					// keeps it, so it can be tapped again once the command allows it.
					btnCart.IsVisible = false;
				}
			};

			btnCart.GestureRecognizers.Add(tapAddToCart);

			// Only on iOS is a loading image file assigned as the placeholder; other platforms
			// keep whatever the XAML gives imgMainImage.
			if (Device.RuntimePlatform == Device.iOS)
			{
				imgMainImage.LoadingPlaceholder = "loading_image.gif";
			}
		}

		/// <summary>
		/// Defaults to null, so until a command is bound or assigned, taps on the main grid are
		/// ignored.
		/// </summary>
		public static readonly BindableProperty ItemDetailsCommandProperty = BindableProperty.Create(
			nameof(ItemDetailsCommand),
			typeof(ICommand),
			typeof(ItemListCell),
			default(ICommand),
			BindingMode.TwoWay);

		public ICommand ItemDetailsCommand
		{
			get
			{
				return (ICommand) GetValue(ItemDetailsCommandProperty);
			}
			set
			{
				SetValue(ItemDetailsCommandProperty, value);
			}
		}

		public static readonly BindableProperty AddToCartCommandProperty = BindableProperty.Create(
			nameof(AddToCartCommand),
			typeof(ICommand),
			typeof(ItemListCell),
			default(ICommand),
			BindingMode.TwoWay);

		public ICommand AddToCartCommand
		{
			get
			{
				return (ICommand) GetValue(AddToCartCommandProperty);
			}
			// A binding updates the value through SetValue directly and bypasses this setter, so
			// the visibility toggle below runs only when the property is assigned in code; a bound
			// command leaves btnCart as the XAML and the tap handlers left it.
			set
			{
				SetValue(AddToCartCommandProperty, value);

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

		/// <summary>
		/// Unlike the cart command, visibility here is driven by a propertyChanged callback, which
		/// fires for bound values as well as for direct assignments.
		/// </summary>
		public static readonly BindableProperty AddToWishListCommandProperty = BindableProperty.Create(
			nameof(AddToWishListCommand),
			typeof(ICommand),
			typeof(ItemListCell),
			default(ICommand),
			BindingMode.TwoWay,
			propertyChanged: AddToWishListCommandPropertyChanged);

		public ICommand AddToWishListCommand
		{
			get
			{
				return (ICommand) GetValue(AddToWishListCommandProperty);
			}
			set
			{
				// Setting null hides the wish-list button. It starts with IsVisible="False" in the
				// XAML; AddToWishListCommandPropertyChanged shows it for a bound or assigned command.
				SetValue(AddToWishListCommandProperty, value);

				if (AddToWishListCommand == null)
				{
					btnWishList.IsVisible = false;
				}
			}
		}

		/// <summary>
		/// Runs only when the stored value actually changes; binding a command shows btnWishList
		/// and a later null hides it again.
		/// </summary>
		private static void AddToWishListCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((ItemListCell) bindable).btnWishList.IsVisible = newValue != null;
		}

		/// <summary>
		/// Shared by all three commands as their argument; null is allowed and is passed through
		/// unchanged to CanExecute and Execute.
		/// </summary>
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
			nameof(CommandParameter),
			typeof(object),
			typeof(ItemListCell),
			null,
			BindingMode.TwoWay);

		public object CommandParameter
		{
			get
			{
				return GetValue(CommandParameterProperty);
			}
			set
			{
				SetValue(CommandParameterProperty, value);
			}
		}

		/// <summary>
		/// Returns early on a null command so the click is a silent no-op; unlike the cart handler,
		/// it leaves the button's visibility alone.
		/// </summary>
		private void BtnWishList_OnClicked(object sender, EventArgs e)
		{
			if (AddToWishListCommand == null)
			{
				return;
			}
			
			if (AddToWishListCommand.CanExecute(CommandParameter))
			{
				AddToWishListCommand.Execute(CommandParameter);
			}
		}

		/// <summary>
		/// Follows the same rule as the cart tap recognizer: execute when allowed, hide btnCart
		/// only when no command exists, and keep it when the command merely refuses for now.
		/// </summary>
		private void BtnCart_OnClicked(object sender, EventArgs e)
		{
			if (AddToCartCommand != null && AddToCartCommand.CanExecute(CommandParameter))
			{
				AddToCartCommand.Execute(CommandParameter);
			}
			else if (AddToCartCommand == null)
			{
				btnCart.IsVisible = false;
			}
		}

		public static readonly BindableProperty MainImageProperty = BindableProperty.Create(
			nameof(MainImage),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: MainImageTextPropertyChanged);

		public string MainImage
		{
			get
			{
				return (string) GetValue(MainImageProperty);
			}
			set
			{
				SetValue(MainImageProperty, value);
			}
		}

		/// <summary>
		/// Sets the image source from the text only through this callback. The null-conditional
		/// turns a null MainImage into a null Source, which clears the image instead of throwing.
		/// </summary>
		private static void MainImageTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ItemListCell) bindable;
			control.imgMainImage.Source = newValue?.ToString();
		}

		/// <summary>
		/// OutOfStock, NewItem, Preorder and DiscountPercentage share one pattern: the text goes
		/// into a label and its surrounding grid is shown only while that text is non-empty.
		/// </summary>
		public static readonly BindableProperty OutOfStockProperty = BindableProperty.Create(
			nameof(OutOfStock),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: OutOfStockTextPropertyChanged);

		public string OutOfStock
		{
			get
			{
				return (string) GetValue(OutOfStockProperty);
			}
			set
			{
				SetValue(OutOfStockProperty, value);
			}
		}

		/// <summary>
		/// For example, "Sold out" shows gridOutOfStock with that text; a later "" or null empties
		/// lblOutOfStock and hides the grid again.
		/// </summary>
		private static void OutOfStockTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ItemListCell) bindable;
			control.lblOutOfStock.Text = newValue?.ToString();

			// The test reads the label after assignment, so null and an empty string both end up
			// hiding the grid.
			if (String.IsNullOrEmpty(control.lblOutOfStock.Text))
			{
				control.gridOutOfStock.IsVisible = false;
			}
			else
			{
				control.gridOutOfStock.IsVisible = true;
			}
		}

		public static readonly BindableProperty NewItemProperty = BindableProperty.Create(
			nameof(NewItem),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: NewItemTextPropertyChanged);

		public string NewItem
		{
			get
			{
				return (string) GetValue(NewItemProperty);
			}
			set
			{
				SetValue(NewItemProperty, value);
			}
		}

		/// <summary>
		/// Same badge rule as OutOfStock, applied to lblNewItem and gridNewItem.
		/// </summary>
		private static void NewItemTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ItemListCell) bindable;
			control.lblNewItem.Text = newValue?.ToString();

			if (String.IsNullOrEmpty(control.lblNewItem.Text))
			{
				control.gridNewItem.IsVisible = false;
			}
			else
			{
				control.gridNewItem.IsVisible = true;
			}
		}

		public static readonly BindableProperty PreorderProperty = BindableProperty.Create(
			nameof(Preorder),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: PreorderTextPropertyChanged);

		public string Preorder
		{
			get
			{
				return (string) GetValue(PreorderProperty);
			}
			set
			{
				SetValue(PreorderProperty, value);
			}
		}

		/// <summary>
		/// Same badge rule, applied to lblPreorder and gridPreorder.
		/// </summary>
		private static void PreorderTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ItemListCell) bindable;
			control.lblPreorder.Text = newValue?.ToString();

			if (String.IsNullOrEmpty(control.lblPreorder.Text))
			{
				control.gridPreorder.IsVisible = false;
			}
			else
			{
				control.gridPreorder.IsVisible = true;
			}
		}

		public static readonly BindableProperty DiscountPercentageProperty = BindableProperty.Create(
			nameof(DiscountPercentage),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: DiscountPercentageTextPropertyChanged);

		public string DiscountPercentage
		{
			get
			{
				return (string) GetValue(DiscountPercentageProperty);
			}
			set
			{
				SetValue(DiscountPercentageProperty, value);
			}
		}

		/// <summary>
		/// Same badge rule; the percentage is shown as given, with no formatting or parsing of the
		/// string.
		/// </summary>
		private static void DiscountPercentageTextPropertyChanged(BindableObject bindable, object oldValue,
			object newValue)
		{
			var control = (ItemListCell) bindable;
			control.lblDiscountPercentage.Text = newValue?.ToString();

			if (String.IsNullOrEmpty(control.lblDiscountPercentage.Text))
			{
				control.gridDiscountPercentage.IsVisible = false;
			}
			else
			{
				control.gridDiscountPercentage.IsVisible = true;
			}
		}

		public static readonly BindableProperty TitleProperty = BindableProperty.Create(
			nameof(Title),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: TitleTextPropertyChanged);

		public string Title
		{
			get
			{
				return (string) GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		/// <summary>
		/// Unlike the badges, an empty title hides the label itself rather than a wrapping grid, so
		/// the remaining layout closes up around it.
		/// </summary>
		private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ItemListCell) bindable;
			control.lblTitle.Text = newValue?.ToString();

			if (String.IsNullOrEmpty(control.lblTitle.Text))
			{
				control.lblTitle.IsVisible = false;
			}
			else
			{
				control.lblTitle.IsVisible = true;
			}
		}

		public static readonly BindableProperty PriceProperty = BindableProperty.Create(
			nameof(Price),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: PriceTextPropertyChanged);

		public string Price
		{
			get
			{
				return (string) GetValue(PriceProperty);
			}
			set
			{
				SetValue(PriceProperty, value);
			}
		}

		/// <summary>
		/// Price never changes visibility: a null or empty value leaves an empty lblPrice in place.
		/// </summary>
		private static void PriceTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ItemListCell) bindable;
			control.lblPrice.Text = newValue?.ToString();
		}

		public static readonly BindableProperty DiscountPriceProperty = BindableProperty.Create(
			nameof(DiscountPrice),
			typeof(string),
			typeof(ItemListCell),
			default(string),
			BindingMode.TwoWay,
			propertyChanged: DiscountPriceTextPropertyChanged);

		public string DiscountPrice
		{
			get
			{
				return (string) GetValue(DiscountPriceProperty);
			}
			set
			{
				SetValue(DiscountPriceProperty, value);
			}
		}

		/// <summary>
		/// Writes into the first span of lblDiscountPrice's FormattedText rather than its Text, so
		/// that span keeps its own formatting and any other spans stay as they are. This requires
		/// the label to already hold FormattedText with at least one span; otherwise indexing Spans
		/// throws.
		/// </summary>
		private static void DiscountPriceTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ItemListCell) bindable;
			control.lblDiscountPrice.FormattedText.Spans[0].Text = newValue?.ToString();
		}
	}
}
