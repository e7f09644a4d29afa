/*
 * Shows one product as a tappable card whose image, texts, badges and commands all come in through
 * bindable properties. Each display property has a static change callback that copies the new
 * value into a named child control. For the badges and the title, the callback also shows or hides
 * the control or its container depending on whether the text is empty. Taps on the main grid and
 * on the cart button, and the wish-list click handler, run the matching command with the shared
 * CommandParameter after a null check and CanExecute.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemListCellHome : ContentView
	{
		/// <summary>
		/// Command properties default to null, and each use checks for null first, so any of them
		/// may be left unbound.
		/// </summary>
		public static readonly BindableProperty ItemDetailsCommandProperty = BindableProperty.Create(nameof(ItemDetailsCommand), typeof(ICommand), typeof(ItemListCellHome), null);
		public static readonly BindableProperty AddToCartCommandProperty = BindableProperty.Create(nameof(AddToCartCommand), typeof(ICommand), typeof(ItemListCellHome), null);
		/// <summary>
		/// Only the wish-list command has a change callback, so its button visibility follows
		/// bindings as well as assignments from code.
		/// </summary>
		public static readonly BindableProperty AddToWishListCommandProperty = BindableProperty.Create(nameof(AddToWishListCommand), typeof(ICommand), typeof(ItemListCellHome), null, propertyChanged: AddToWishListCommandPropertyChanged);
		/// <summary>
		/// Shared argument passed to both CanExecute and Execute of all three commands.
		/// </summary>
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ItemListCellHome), null);

		/// <summary>
		/// Display values reach the child controls only through these change callbacks. A callback
		/// runs only when the value actually changes, so until a property is set its control keeps
		/// its initial state.
		/// </summary>
		public static readonly BindableProperty MainImageProperty = BindableProperty.Create(nameof(MainImage), typeof(string), typeof(ItemListCellHome), null, propertyChanged: MainImageTextPropertyChanged);
		public static readonly BindableProperty OutOfStockProperty = BindableProperty.Create(nameof(OutOfStock), typeof(string), typeof(ItemListCellHome), null, propertyChanged: OutOfStockTextPropertyChanged);
		public static readonly BindableProperty NewItemProperty = BindableProperty.Create(nameof(NewItem), typeof(string), typeof(ItemListCellHome), null, propertyChanged: NewItemTextPropertyChanged);
		public static readonly BindableProperty PreorderProperty = BindableProperty.Create(nameof(Preorder), typeof(string), typeof(ItemListCellHome), null, propertyChanged: PreorderTextPropertyChanged);
		public static readonly BindableProperty DiscountPercentageProperty = BindableProperty.Create(nameof(DiscountPercentage), typeof(string), typeof(ItemListCellHome), null, propertyChanged: DiscountPercentageTextPropertyChanged);
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ItemListCellHome), null, propertyChanged: TitleTextPropertyChanged);
		public static readonly BindableProperty PriceProperty = BindableProperty.Create(nameof(Price), typeof(string), typeof(ItemListCellHome), null, propertyChanged: PriceTextPropertyChanged);
		public static readonly BindableProperty DiscountPriceProperty = BindableProperty.Create(nameof(DiscountPrice), typeof(string), typeof(ItemListCellHome), null, propertyChanged: DiscountPriceTextPropertyChanged);


		public ItemListCellHome()
		{
			// Must run before the gesture setup below, because it creates gridMain and btnCart.
			InitializeComponent();

			// Aggiunge TapGestureRecognizer alla view
			var itemGesture = new TapGestureRecognizer();
			itemGesture.Tapped += (s, e) => {
				// With no details command, or when CanExecute returns false, the tap does nothing.
				if (ItemDetailsCommand != null && ItemDetailsCommand.CanExecute(CommandParameter))
				{
					// Execute the command by passing in the item
					ItemDetailsCommand.Execute(CommandParameter);
				}
			};
			gridMain.GestureRecognizers.Add(itemGesture);

			var cartGesture = new TapGestureRecognizer();
			cartGesture.Tapped += (s, e) => {
				if (AddToCartCommand != null && AddToCartCommand.CanExecute(CommandParameter))
				{
					// Execute the command by passing in the item
					AddToCartCommand.Execute(CommandParameter);
				}
				else if (AddToCartCommand == null)
				{
					// AddToCartCommandProperty has no change callback, so a null command set by a
					// binding leaves the button visible until the first tap hides it here. If the
					// command exists but CanExecute is false, the button stays visible and nothing
					// runs.
					btnCart.IsVisible = false;
				}
			};
			btnCart.GestureRecognizers.Add(cartGesture);
		}

		public ICommand ItemDetailsCommand
		{
			get { return (ICommand)GetValue(ItemDetailsCommandProperty); }
			set { SetValue(ItemDetailsCommandProperty, value); }
		}

		public ICommand AddToCartCommand
		{
			get { return (ICommand)GetValue(AddToCartCommandProperty); }
			// Bindings call SetValue directly and skip this setter, so the visibility update below
			// happens only when the property is assigned in code.
			set
			{
				SetValue(AddToCartCommandProperty, value);

				if (AddToCartCommand == null)
					btnCart.IsVisible = false;
				else
					btnCart.IsVisible = true;
			}
		}

		public ICommand AddToWishListCommand
		{
			get { return (ICommand)GetValue(AddToWishListCommandProperty); }
			set
			{
				// SetValue already triggers AddToWishListCommandPropertyChanged, which sets
				// visibility for both the null and non-null cases; this check only repeats the
				// hide case.
				SetValue(AddToWishListCommandProperty, value);

				if (AddToWishListCommand == null)
					btnWishList.IsVisible = false;
			}
		}

		static void AddToWishListCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((ItemListCellHome)bindable).btnWishList.IsVisible = newValue != null;
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		/// <summary>
		/// Returns without effect when no command is set or when CanExecute(CommandParameter) is
		/// false.
		/// </summary>
		void BtnWishList_OnClicked(object sender, EventArgs e)
		{
			if (AddToWishListCommand == null)
				return;

			// verifica se il comando puo' essere eseguito
			if (AddToWishListCommand.CanExecute(CommandParameter))
			{
				// Execute the command by passing in the item
				AddToWishListCommand.Execute(CommandParameter);
			}
		}

		public string MainImage
		{
			get => (string)GetValue(MainImageProperty);
			set => SetValue(MainImageProperty, value);
		}

		static void MainImageTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			// The string is turned into an ImageSource by its implicit conversion, which gives a
			// URI source for an absolute URI and a file source otherwise.
			view.imgMainImage.Source = newValue?.ToString();
		}

		public string OutOfStock
		{
			get => (string)GetValue(OutOfStockProperty);
			set => SetValue(OutOfStockProperty, value);
		}

		static void OutOfStockTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			view.lblOutOfStock.Text = newValue?.ToString();

			// Hides the whole badge grid, not just the label, for both null and empty text. For
			// example, OutOfStock = "" hides gridOutOfStock, and any non-empty text shows it
			// again.
			if (string.IsNullOrEmpty(view.lblOutOfStock.Text))
				view.gridOutOfStock.IsVisible = false;
			else
				view.gridOutOfStock.IsVisible = true;
		}

		public string NewItem
		{
			get => (string)GetValue(NewItemProperty);
			set => SetValue(NewItemProperty, value);
		}

		static void NewItemTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			view.lblNewItem.Text = newValue?.ToString();

			// Same empty-or-null rule as the out-of-stock badge, applied to gridNewItem.
			if (string.IsNullOrEmpty(view.lblNewItem.Text))
				view.gridNewItem.IsVisible = false;
			else
				view.gridNewItem.IsVisible = true;
		}

		public string Preorder
		{
			get => (string)GetValue(PreorderProperty);
			set => SetValue(PreorderProperty, value);
		}

		static void PreorderTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			view.lblPreorder.Text = newValue?.ToString();

			// Same rule again, applied to gridPreorder.
			if (string.IsNullOrEmpty(view.lblPreorder.Text))
				view.gridPreorder.IsVisible = false;
			else
				view.gridPreorder.IsVisible = true;
		}

		public string DiscountPercentage
		{
			get => (string)GetValue(DiscountPercentageProperty);
			set => SetValue(DiscountPercentageProperty, value);
		}

		static void DiscountPercentageTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			view.lblDiscountPercentage.Text = newValue?.ToString();

			// For example, "20%" shows gridDiscountPercentage with that text, and null hides it.
			if (string.IsNullOrEmpty(view.lblDiscountPercentage.Text))
				view.gridDiscountPercentage.IsVisible = false;
			else
				view.gridDiscountPercentage.IsVisible = true;
		}

		public string Title
		{
			get => (string)GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			view.lblTitle.Text = newValue?.ToString();

			// The title has no wrapping grid, so the label itself is hidden when empty.
			if (string.IsNullOrEmpty(view.lblTitle.Text))
				view.lblTitle.IsVisible = false;
			else
				view.lblTitle.IsVisible = true;
		}

		public string Price
		{
			get => (string)GetValue(PriceProperty);
			set => SetValue(PriceProperty, value);
		}

		static void PriceTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			// Unlike the badges, no visibility change here; null only empties the label text.
			view.lblPrice.Text = newValue?.ToString();
		}

		public string DiscountPrice
		{
			get => (string)GetValue(DiscountPriceProperty);
			set => SetValue(DiscountPriceProperty, value);
		}

		static void DiscountPriceTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ItemListCellHome)bindable;
			// Requires lblDiscountPrice.FormattedText to be set with at least one span, otherwise
			// this throws. Writing into the first span keeps that span's own formatting.
			view.lblDiscountPrice.FormattedText.Spans[0].Text = newValue?.ToString();
		}
	}
}
