/*
 * Builds the profile-editing page in code. A full-size stack layout holds a navigation bar, an
 * address list and a scrollable form bound two-way to the view model, and popups are added after
 * it so they draw on top.
 */
namespace evderel.Views
{
    using evderel.Controls;
    using evderel.Extensions;
    using evderel.Utility;
    using evderel.Views.Shared;
    using Telerik.XamarinForms.Input;
    using Telerik.XamarinForms.Primitives;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    public partial class EditProfileView : evderel.ViewModels.Base.ContentPageBase
    {
        /// <summary>
        /// Registered in the page's name scope under its own field name, so lookups by name find
        /// this instance.
        /// </summary>
        AbsoluteLayout rootLayout;
        StackLayout mainLayout;

        private void InitializeComponent()
        {
            rootLayout = new AbsoluteLayout();
            mainLayout = new StackLayout();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("rootLayout", rootLayout);
            if (rootLayout.StyleId == null)
            {
                rootLayout.StyleId = "rootLayout";
            }
            nameScope.RegisterName("mainLayout", mainLayout);
            if (mainLayout.StyleId == null)
            {
                mainLayout.StyleId = "mainLayout";
            }

            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            rootLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            rootLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            var pageGrid = new Grid();
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Navigation bar
            var navigationGrid = new Grid();
            Grid.SetRow(navigationGrid, 0);
            var navigationBar = new _ControlsNavigationBar();
            navigationBar.SetBinding(_ControlsNavigationBar.TitleProperty, "Title");
            navigationBar.SetValue(_ControlsNavigationBar.BackButtonIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.TitleIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.LogoIsVisibleProperty, false);
            navigationBar.SetValue(_ControlsNavigationBar.SearchIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.CartIsVisibleProperty, true);
            navigationGrid.Children.Add(navigationBar);
            pageGrid.Children.Add(navigationGrid);

            // Content
            var contentGrid = new Grid();
            contentGrid.Margin = new Thickness(10, 5);
            Grid.SetRow(contentGrid, 1);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Address list header
            var addressHeaderGrid = new Grid();
            Grid.SetRow(addressHeaderGrid, 0);
            addressHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            addressHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var addressListLabel = new Label();
            Grid.SetColumn(addressListLabel, 0);
            addressListLabel.Text = Translate("AddressList");
            addressListLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            addressListLabel.Style = GetStyle("LabelHeaderStyle");
            addressHeaderGrid.Children.Add(addressListLabel);

            var addNewAddressButton = new RadButton();
            Grid.SetColumn(addNewAddressButton, 1);
            addNewAddressButton.Text = Translate("AddNewAddress");
            addNewAddressButton.Style = GetStyle("ButtonDarkStyle");
            addNewAddressButton.SetBinding(Button.CommandProperty, "AddressAddNewCommand");
            addressHeaderGrid.Children.Add(addNewAddressButton);
            contentGrid.Children.Add(addressHeaderGrid);

            var addressSeparator = new BoxView();
            Grid.SetRow(addressSeparator, 1);
            addressSeparator.Style = GetStyle("BaseBoxStyle");
            contentGrid.Children.Add(addressSeparator);

            var addressListView = new AddressListView();
            Grid.SetRow(addressListView, 2);
            contentGrid.Children.Add(addressListView);

            // Basic data form
            var formScrollView = new ScrollView();
            Grid.SetRow(formScrollView, 3);

            var formGrid = new Grid();
            for (int i = 0; i < 7; i++)
            {
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var basicDataLabel = new Label();
            Grid.SetRow(basicDataLabel, 0);
            basicDataLabel.Text = Translate("BasicData");
            basicDataLabel.Style = GetStyle("LabelHeaderStyle");
            formGrid.Children.Add(basicDataLabel);

            var basicDataSeparator = new BoxView();
            Grid.SetRow(basicDataSeparator, 1);
            basicDataSeparator.Style = GetStyle("BoxStyle");
            formGrid.Children.Add(basicDataSeparator);

            var nameGrid = new Grid();
            Grid.SetRow(nameGrid, 2);
            nameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            nameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition());
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var firstNameLabel = new Label();
            Grid.SetRow(firstNameLabel, 0);
            Grid.SetColumn(firstNameLabel, 0);
            firstNameLabel.Text = Translate("FirstNameTitle");
            firstNameLabel.Style = GetStyle("LabelCaptionStyle");
            nameGrid.Children.Add(firstNameLabel);

            var firstNameBorder = new RadBorder();
            Grid.SetRow(firstNameBorder, 1);
            Grid.SetColumn(firstNameBorder, 0);
            firstNameBorder.Style = GetStyle("RadBorderStyle");
            var firstNameEntry = new RoundedEntry();
            firstNameEntry.Placeholder = Translate("FirstName");
            firstNameEntry.Style = GetStyle("EntryStyle");
            firstNameEntry.SetBinding(Entry.TextProperty, "FirstName", BindingMode.TwoWay);
            firstNameBorder.Content = firstNameEntry;
            nameGrid.Children.Add(firstNameBorder);

            var lastNameLabel = new Label();
            Grid.SetRow(lastNameLabel, 0);
            Grid.SetColumn(lastNameLabel, 1);
            lastNameLabel.Text = Translate("LastNameTitle");
            lastNameLabel.Style = GetStyle("LabelCaptionStyle");
            nameGrid.Children.Add(lastNameLabel);

            var lastNameBorder = new RadBorder();
            Grid.SetRow(lastNameBorder, 1);
            Grid.SetColumn(lastNameBorder, 1);
            lastNameBorder.Style = GetStyle("RadBorderStyle");
            var lastNameEntry = new RoundedEntry();
            lastNameEntry.Placeholder = Translate("LastName");
            lastNameEntry.Style = GetStyle("EntryStyle");
            lastNameEntry.SetBinding(Entry.TextProperty, "LastName", BindingMode.TwoWay);
            lastNameBorder.Content = lastNameEntry;
            nameGrid.Children.Add(lastNameBorder);
            formGrid.Children.Add(nameGrid);

            var emailLabel = new Label();
            Grid.SetRow(emailLabel, 3);
            Grid.SetColumn(emailLabel, 0);
            emailLabel.Text = Translate("EmailTitle");
            emailLabel.Style = GetStyle("LabelCaptionStyle");
            formGrid.Children.Add(emailLabel);

            var emailBorder = new RadBorder();
            Grid.SetRow(emailBorder, 4);
            Grid.SetColumn(emailBorder, 0);
            emailBorder.Style = GetStyle("RadBorderStyle");
            var emailEntry = new RoundedEntry();
            emailEntry.Placeholder = Translate("Email");
            emailEntry.Style = GetStyle("EntryStyle");
            emailEntry.SetBinding(Entry.TextProperty, "Email", BindingMode.TwoWay);
            emailBorder.Content = emailEntry;
            formGrid.Children.Add(emailBorder);

            // Newsletter
            var newsletterGrid = new Grid();
            Grid.SetRow(newsletterGrid, 5);
            newsletterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            newsletterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            newsletterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var newsletterSwitch = new CustomSwitch();
            Grid.SetRow(newsletterSwitch, 0);
            Grid.SetColumn(newsletterSwitch, 0);
            newsletterSwitch.SetBinding(Switch.IsToggledProperty, "IsNewsletterChecked", BindingMode.TwoWay);
            newsletterSwitch.Margin = new Thickness(5);
            newsletterGrid.Children.Add(newsletterSwitch);

            var newsletterLabel = new Label();
            Grid.SetRow(newsletterLabel, 0);
            Grid.SetColumn(newsletterLabel, 1);
            newsletterLabel.Text = Translate("SignUpforNewsletter");
            newsletterLabel.Margin = new Thickness(5);
            newsletterLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            newsletterLabel.Style = GetStyle("LabelCaptionStyle");
            newsletterGrid.Children.Add(newsletterLabel);
            formGrid.Children.Add(newsletterGrid);

            // Buttons
            var buttonGrid = new Grid();
            Grid.SetRow(buttonGrid, 7);
            buttonGrid.Margin = new Thickness(0, 5);
            buttonGrid.VerticalOptions = LayoutOptions.End;
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var backButton = new RadButton();
            Grid.SetRow(backButton, 0);
            Grid.SetColumn(backButton, 1);
            backButton.Style = GetStyle("ButtonAlternateStyle");
            backButton.Text = Translate("Back");
            backButton.SetBinding(Button.CommandProperty, "BackCommand");
            buttonGrid.Children.Add(backButton);

            var updateButton = new RadButton();
            Grid.SetRow(updateButton, 0);
            Grid.SetColumn(updateButton, 0);
            updateButton.Style = GetStyle("ButtonDarkStyle");
            updateButton.Text = Translate("Update");
            updateButton.SetBinding(Button.CommandProperty, "UpdateCommand");
            buttonGrid.Children.Add(updateButton);

            var updatePasswordButton = new RadButton();
            Grid.SetRow(updatePasswordButton, 1);
            Grid.SetColumn(updatePasswordButton, 0);
            Grid.SetColumnSpan(updatePasswordButton, 2);
            updatePasswordButton.Style = GetStyle("ButtonAlternateStyle");
            updatePasswordButton.Text = Translate("UpdatePassword");
            updatePasswordButton.SetBinding(Button.CommandProperty, "UpdatePasswordCommand");
            buttonGrid.Children.Add(updatePasswordButton);
            formGrid.Children.Add(buttonGrid);

            formScrollView.Content = formGrid;
            contentGrid.Children.Add(formScrollView);
            pageGrid.Children.Add(contentGrid);
            mainLayout.Children.Add(pageGrid);

            // Popups
            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(new ProgressPopup());
            rootLayout.Children.Add(new _ControlsMainMessagePopup1());
            var updatePasswordPopup = new _ControlsUpdatePassword();
            Grid.SetRow(updatePasswordPopup, 0);
            rootLayout.Children.Add(updatePasswordPopup);

            Content = rootLayout;
        }

        private static string Translate(string key)
        {
            var translateExtension = new TranslateExtension { Text = key };
            // The key goes through the same markup extension XAML uses, with no service provider.
            return (string)translateExtension.ProvideValue(null);
        }

        private static Style GetStyle(string key)
        {
            // If the resource under the key is not a Style, the cast throws InvalidCastException.
            return (Style)Application.Current.Resources[key];
        }
    }
}
