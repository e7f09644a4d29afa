/*
 * Builds the item detail page in code. A navigation bar sits above a scrolling card of carousel,
 * labels, eye pickers, quantity controls and buttons, all bound by path to the auto-wired view
 * model. Progress and message popups are layered over it.
 */
using evderel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;
using evderel.Utility;
using System.ComponentModel;
using System;
using System.Linq;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.Input;
using Akavache;
using evderel.Models;
using evderel.ViewModels.Base;
using System.Reactive.Linq;
using evderel.Views.Shared;
using evderel.Extensions;
using PanCardView;
using PanCardView.Controls;

namespace evderel.Views
{
    public partial class ItemDetailView : ContentPageBase
    {
        AbsoluteLayout rootLayout;
        StackLayout mainLayout;
        ItemDetailView ItemDetailViewID;

        /// <summary>
        /// Creates the controls and registers them by name in the page's name scope.
        /// </summary>
        private void InitializeComponent()
        {
            rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                StyleId = "rootLayout"
            };
            mainLayout = new StackLayout { StyleId = "mainLayout" };
            ItemDetailViewID = this;
            if (StyleId == null)
            {
                StyleId = "ItemDetailViewID";
            }

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ItemDetailViewID", this);
            nameScope.RegisterName("rootLayout", rootLayout);
            nameScope.RegisterName("mainLayout", mainLayout);

            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            var pageGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = 60d });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var navigationBar = new _ControlsNavigationBar();
            Grid.SetRow(navigationBar, 0);
            navigationBar.SetBinding(_ControlsNavigationBar.TitleProperty, "Title");
            navigationBar.SetValue(_ControlsNavigationBar.BackButtonIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.TitleIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.LogoIsVisibleProperty, false);
            navigationBar.SetValue(_ControlsNavigationBar.SearchIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.CartIsVisibleProperty, true);
            pageGrid.Children.Add(navigationBar);

            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);
            var contentScroll = new ScrollView();
            var cardGrid = new Grid { Margin = new Thickness(10d), BackgroundColor = Color.White };

            var detailsGrid = new Grid { BackgroundColor = Color.White };
            detailsGrid.SetBinding(VisualElement.IsVisibleProperty, "IsEnabled");
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = 270d });
            for (int row = 2; row < 15; row++)
            {
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Image carousel
            var imageGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0d, -10d, 0d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(imageGrid, 1);

            var imageCarousel = new PanCardView.CarouselView();
            imageCarousel.SetBinding(CardsView.ItemsSourceProperty, "SelectedItem.ImageCollection");
            imageCarousel.SetBinding(CardsView.SelectedIndexProperty, "RotatorSelectedIndex");

            var imageTemplate = new DataTemplate(() =>
            {
                var image = new FFImageLoading.Forms.CachedImage { Aspect = Aspect.AspectFit };
                image.SetBinding(Xamarin.Forms.Image.SourceProperty, "Image");
                return image;
            });
            imageCarousel.SetValue(CardsView.ItemTemplateProperty, imageTemplate);
            imageCarousel.Children.Add(new IndicatorsControl());
            imageGrid.Children.Add(imageCarousel);
            detailsGrid.Children.Add(imageGrid);

            // Name and stock
            var headerLayout = new StackLayout();
            Grid.SetRow(headerLayout, 3);

            var nameLabel = new Label
            {
                Margin = new Thickness(0d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetStaticResource<Style>("LabelHeaderStyle")
            };
            nameLabel.SetBinding(Label.TextProperty, "SelectedItem.Name");
            headerLayout.Children.Add(nameLabel);

            var stockLabel = new Label
            {
                Margin = new Thickness(0d, 5d, 0d, 5d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = GetStaticResource<Style>("LabelTextStyle")
            };
            stockLabel.SetBinding(Label.TextProperty, "SelectedItem.AvailableInStock");
            stockLabel.SetBinding(Label.TextColorProperty, new Binding("SelectedItem.AvailableInStock", converter: GetStaticResource<IValueConverter>("StockColorConverter")));
            headerLayout.Children.Add(stockLabel);
            detailsGrid.Children.Add(headerLayout);

            var shortDescriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetStaticResource<Style>("LabelTextStyle")
            };
            Grid.SetRow(shortDescriptionLabel, 4);
            shortDescriptionLabel.SetBinding(Label.TextProperty, "SelectedItem.ShortDescription");
            detailsGrid.Children.Add(shortDescriptionLabel);

            // Prices
            var priceGrid = new Grid
            {
                Margin = new Thickness(0d),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(priceGrid, 5);
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var priceSpan = new Span { TextDecorations = TextDecorations.Strikethrough };
            priceSpan.SetBinding(Span.TextProperty, "SelectedItem.PriceFormatted");
            var priceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = GetStaticResource<Style>("LabelHeaderStyle"),
                TextDecorations = TextDecorations.Strikethrough,
                FormattedText = new FormattedString { Spans = { priceSpan } }
            };
            priceGrid.Children.Add(priceLabel);

            var discountedPriceLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = GetStaticResource<Color>("ThemeDarkColor"),
                Style = GetStaticResource<Style>("LabelHeaderStyle")
            };
            Grid.SetRow(discountedPriceLabel, 1);
            discountedPriceLabel.SetBinding(Label.TextProperty, "SelectedItem.PriceAfterFormatted");
            priceGrid.Children.Add(discountedPriceLabel);
            detailsGrid.Children.Add(priceGrid);

            var prescriptionLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = Translate("Prescription"),
                TextColor = GetStaticResource<Color>("GoldColor"),
                Style = GetStaticResource<Style>("RegularStyle")
            };
            Grid.SetRow(prescriptionLabel, 6);
            prescriptionLabel.SetBinding(VisualElement.IsVisibleProperty, "IsBundleItem");
            detailsGrid.Children.Add(prescriptionLabel);

            // Eye powers of a lens bundle: the picker has no command property, so the index-changed
            // event runs the view model's command.
            var rightEyePicker = new Picker { Title = Translate("SelectRightEye"), ItemDisplayBinding = new Binding("Name") };
            Grid.SetRow(rightEyePicker, 7);
            rightEyePicker.SetBinding(VisualElement.IsVisibleProperty, "IsBundleItem");
            rightEyePicker.SetBinding(Picker.ItemsSourceProperty, "RightEyeDataCollection");
            rightEyePicker.SetBinding(Picker.SelectedItemProperty, "SelectedRightItemData");
            rightEyePicker.SelectedIndexChanged += (sender, e) => (BindingContext as ItemDetailViewModel)?.RightSelectedCommand.Execute(null);
            detailsGrid.Children.Add(rightEyePicker);

            var leftEyePicker = new Picker { Title = Translate("SelectLeftEye"), ItemDisplayBinding = new Binding("Name") };
            Grid.SetRow(leftEyePicker, 8);
            leftEyePicker.SetBinding(VisualElement.IsVisibleProperty, "IsBundleItem");
            leftEyePicker.SetBinding(Picker.ItemsSourceProperty, "LeftEyeDataCollection");
            leftEyePicker.SetBinding(Picker.SelectedItemProperty, "SelectedLeftItemData");
            leftEyePicker.SelectedIndexChanged += (sender, e) => (BindingContext as ItemDetailViewModel)?.LeftSelectedCommand.Execute(null);
            detailsGrid.Children.Add(leftEyePicker);

            // Quantity
            var quantityLabel = new Label
            {
                Text = Translate("Quantity"),
                HorizontalOptions = LayoutOptions.Center,
                Style = GetStaticResource<Style>("LabelTextStyle"),
                FontSize = GetStaticResource<double>("FontSizeMedium")
            };
            Grid.SetRow(quantityLabel, 10);
            detailsGrid.Children.Add(quantityLabel);

            var quantityLayout = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0d, 5d)
            };
            Grid.SetRow(quantityLayout, 11);

            var quantityGrid = new Grid();
            quantityGrid.RowDefinitions.Add(new RowDefinition { Height = 35d });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35d });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35d });

            var minusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = GetStaticResource<Style>("LabelAwesomeStyle"),
                FontFamily = GetStaticResource<string>("FontMaterialFontFamily"),
                WidthRequest = 35d,
                FontSize = 35d
            };
            minusLabel.SetBinding(Label.TextProperty, new Binding(".", source: "\uDB80\uDF75"));
            var minusTap = new TapGestureRecognizer();
            minusTap.SetBinding(TapGestureRecognizer.CommandProperty, "MinusCommand");
            minusLabel.GestureRecognizers.Add(minusTap);
            quantityGrid.Children.Add(minusLabel);

            var quantityValueLabel = new Label
            {
                Style = GetStaticResource<Style>("LabelTextStyle"),
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = GetStaticResource<double>("FontSizeSmall")
            };
            Grid.SetColumn(quantityValueLabel, 1);
            Grid.SetRow(quantityValueLabel, 0);
            quantityValueLabel.SetBinding(Label.TextProperty, "SelectedItem.QuantityToAddToCart");
            quantityGrid.Children.Add(quantityValueLabel);

            var plusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = GetStaticResource<Style>("LabelAwesomeStyle"),
                FontFamily = GetStaticResource<string>("FontMaterialFontFamily"),
                WidthRequest = 35d,
                FontSize = 35d
            };
            Grid.SetColumn(plusLabel, 2);
            Grid.SetRow(plusLabel, 0);
            plusLabel.SetBinding(Label.TextProperty, new Binding(".", source: "\uDB81\uDC16"));
            var plusTap = new TapGestureRecognizer();
            plusTap.SetBinding(TapGestureRecognizer.CommandProperty, "PlusCommand");
            plusLabel.GestureRecognizers.Add(plusTap);
            quantityGrid.Children.Add(plusLabel);

            quantityLayout.Children.Add(quantityGrid);
            detailsGrid.Children.Add(quantityLayout);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(10d, 0d, 10d, 0d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = GetStaticResource<Style>("LabelTextStyle")
            };
            Grid.SetRow(descriptionLabel, 14);
            descriptionLabel.SetBinding(Label.TextProperty, "SelectedItem.Description");
            detailsGrid.Children.Add(descriptionLabel);

            // Actions
            var buttonsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0d)
            };
            Grid.SetRow(buttonsGrid, 15);
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var addToCartButton = new RadButton
            {
                Style = GetStaticResource<Style>("ButtonAlternateStyle"),
                Text = Translate("AddToMyCart")
            };
            Grid.SetRow(addToCartButton, 0);
            addToCartButton.SetBinding(Button.CommandProperty, "AddToCartCommand");
            buttonsGrid.Children.Add(addToCartButton);

            var goToCartButton = new RadButton
            {
                Style = GetStaticResource<Style>("ButtonLightStyle"),
                Text = Translate("GoToCart")
            };
            Grid.SetRow(goToCartButton, 1);
            goToCartButton.SetBinding(Button.CommandProperty, "GoToCartTopBarCommand");
            buttonsGrid.Children.Add(goToCartButton);

            var continueShoppingButton = new RadButton
            {
                Style = GetStaticResource<Style>("ButtonDarkStyle"),
                Text = Translate("ContinueShopping")
            };
            Grid.SetRow(continueShoppingButton, 2);
            continueShoppingButton.SetBinding(Button.CommandProperty, "ContinueShoppingCommand");
            buttonsGrid.Children.Add(continueShoppingButton);

            detailsGrid.Children.Add(buttonsGrid);

            cardGrid.Children.Add(detailsGrid);
            contentScroll.Content = cardGrid;
            contentGrid.Children.Add(contentScroll);
            pageGrid.Children.Add(contentGrid);
            mainLayout.Children.Add(pageGrid);

            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(new ProgressPopup());
            rootLayout.Children.Add(new _ControlsMainMessagePopup1());

            Content = rootLayout;
        }

        private static T GetStaticResource<T>(string key)
        {
            // The cast requires the resource to be of type T.
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
	}
}
