namespace evderel.AppResources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources_ar {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources_ar() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("evderel.AppResources.Resources.ar", typeof(Resources_ar).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string YouNeedToLoginFirst {
            get {
                return ResourceManager.GetString("YouNeedToLoginFirst", resourceCulture);
            }
        }
        
        public static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        public static string Payment {
            get {
                return ResourceManager.GetString("Payment", resourceCulture);
            }
        }
        
        public static string Arabic {
            get {
                return ResourceManager.GetString("Arabic", resourceCulture);
            }
        }
        
        public static string FontNameiOS {
            get {
                return ResourceManager.GetString("FontNameiOS", resourceCulture);
            }
        }
        
        public static string Font12 {
            get {
                return ResourceManager.GetString("Font12", resourceCulture);
            }
        }
        
        public static string FontNameAndroid {
            get {
                return ResourceManager.GetString("FontNameAndroid", resourceCulture);
            }
        }
        
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        public static string TabIconShop {
            get {
                return ResourceManager.GetString("TabIconShop", resourceCulture);
            }
        }
        
        public static string EnterYourPhone {
            get {
                return ResourceManager.GetString("EnterYourPhone", resourceCulture);
            }
        }
        
        public static string IncorectAddress {
            get {
                return ResourceManager.GetString("IncorectAddress", resourceCulture);
            }
        }
        
        public static string FreeShipping {
            get {
                return ResourceManager.GetString("FreeShipping", resourceCulture);
            }
        }
        
        public static string TabIconSearch {
            get {
                return ResourceManager.GetString("TabIconSearch", resourceCulture);
            }
        }
        
        public static string TabIconWishList {
            get {
                return ResourceManager.GetString("TabIconWishList", resourceCulture);
            }
        }
        
        public static string TabIconOurChoice {
            get {
                return ResourceManager.GetString("TabIconOurChoice", resourceCulture);
            }
        }
        
        public static string TabIconMe {
            get {
                return ResourceManager.GetString("TabIconMe", resourceCulture);
            }
        }
        
        public static string WHATSNEW {
            get {
                return ResourceManager.GetString("WHATSNEW", resourceCulture);
            }
        }
        
        public static string COMINGSOON {
            get {
                return ResourceManager.GetString("COMINGSOON", resourceCulture);
            }
        }

        public static string DESIGNER {
            get {
                return ResourceManager.GetString("DESIGNER", resourceCulture);
            }
        }
        
        public static string Font14 {
            get {
                return ResourceManager.GetString("Font14", resourceCulture);
            }
        }
        
        public static string FontSizeDefaultiOS {
            get {
                return ResourceManager.GetString("FontSizeDefaultiOS", resourceCulture);
            }
        }
        
        public static string FontSizeDefaultAndroid {
            get {
                return ResourceManager.GetString("FontSizeDefaultAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeMicroiOS {
            get {
                return ResourceManager.GetString("FontSizeMicroiOS", resourceCulture);
            }
        }
        
        public static string FontSizeMicroAndroid {
            get {
                return ResourceManager.GetString("FontSizeMicroAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeSmalliOS {
            get {
                return ResourceManager.GetString("FontSizeSmalliOS", resourceCulture);
            }
        }
        
        public static string FontSizeSmallAndroid {
            get {
                return ResourceManager.GetString("FontSizeSmallAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeEntryiOS {
            get {
                return ResourceManager.GetString("FontSizeEntryiOS", resourceCulture);
            }
        }
        
        public static string FontSizeEntryAndroid {
            get {
                return ResourceManager.GetString("FontSizeEntryAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeMediumiOS {
            get {
                return ResourceManager.GetString("FontSizeMediumiOS", resourceCulture);
            }
        }
        
        public static string FontSizeMediumAndroid {
            get {
                return ResourceManager.GetString("FontSizeMediumAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeLargeiOS {
            get {
                return ResourceManager.GetString("FontSizeLargeiOS", resourceCulture);
            }
        }
        
        public static string FontSizeLargeAndroid {
            get {
                return ResourceManager.GetString("FontSizeLargeAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeBodyiOS {
            get {
                return ResourceManager.GetString("FontSizeBodyiOS", resourceCulture);
            }
        }
        
        public static string FontSizeBodyAndroid {
            get {
                return ResourceManager.GetString("FontSizeBodyAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeHeaderiOS {
            get {
                return ResourceManager.GetString("FontSizeHeaderiOS", resourceCulture);
            }
        }
        
        public static string FontSizeHeaderAndroid {
            get {
                return ResourceManager.GetString("FontSizeHeaderAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeTitleiOS {
            get {
                return ResourceManager.GetString("FontSizeTitleiOS", resourceCulture);
            }
        }
        
        public static string FontSizeTitleAndroid {
            get {
                return ResourceManager.GetString("FontSizeTitleAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeSubtitleiOS {
            get {
                return ResourceManager.GetString("FontSizeSubtitleiOS", resourceCulture);
            }
        }
        
        public static string FontSizeSubtitleAndroid {
            get {
                return ResourceManager.GetString("FontSizeSubtitleAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeCaptioniOS {
            get {
                return ResourceManager.GetString("FontSizeCaptioniOS", resourceCulture);
            }
        }
        
        public static string FontSizeDraweriOS {
            get {
                return ResourceManager.GetString("FontSizeDraweriOS", resourceCulture);
            }
        }
        
        public static string FontSizeDrawerAndroid {
            get {
                return ResourceManager.GetString("FontSizeDrawerAndroid", resourceCulture);
            }
        }
        
        public static string FontSizeCaptionAndroid {
            get {
                return ResourceManager.GetString("FontSizeCaptionAndroid", resourceCulture);
            }
        }

        public static string MoreCollection {
            get {
                return ResourceManager.GetString("MoreCollection", resourceCulture);
            }
        }

        public static string Font12Android {
            get {
                return ResourceManager.GetString("Font12Android", resourceCulture);
            }
        }
        
        public static string Font13 {
            get {
                return ResourceManager.GetString("Font13", resourceCulture);
            }
        }

        public static string Font13Android {
            get {
                return ResourceManager.GetString("Font13Android", resourceCulture);
            }
        }
        
        public static string nav_bar_hamburg {
            get {
                return ResourceManager.GetString("nav_bar_hamburg", resourceCulture);
            }
        }
        
        public static string menuONSALE {
            get {
                return ResourceManager.GetString("menuONSALE", resourceCulture);
            }
        }
        
        public static string menuABOUTUS {
            get {
                return ResourceManager.GetString("menuABOUTUS", resourceCulture);
            }
        }
        
        public static string menuNOTIFICATION {
            get {
                return ResourceManager.GetString("menuNOTIFICATION", resourceCulture);
            }
        }
        
        public static string menuPRIVACYPOLICY {
            get {
                return ResourceManager.GetString("menuPRIVACYPOLICY", resourceCulture);
            }
        }
        
        public static string menuTERMS {
            get {
                return ResourceManager.GetString("menuTERMS", resourceCulture);
            }
        }
        
        public static string menuSIGNIN {
            get {
                return ResourceManager.GetString("menuSIGNIN", resourceCulture);
            }
        }
        
        public static string menuSIGNOUT {
            get {
                return ResourceManager.GetString("menuSIGNOUT", resourceCulture);
            }
        }
        
        public static string menuLangauge {
            get {
                return ResourceManager.GetString("menuLangauge", resourceCulture);
            }
        }
        
        public static string menuBABIES {
            get {
                return ResourceManager.GetString("menuBABIES", resourceCulture);
            }
        }
        
        public static string menuBOYS {
            get {
                return ResourceManager.GetString("menuBOYS", resourceCulture);
            }
        }
        
        public static string menuGIRLS {
            get {
                return ResourceManager.GetString("menuGIRLS", resourceCulture);
            }
        }
        
        public static string CATEGORY {
            get {
                return ResourceManager.GetString("CATEGORY", resourceCulture);
            }
        }
        
        public static string AGE {
            get {
                return ResourceManager.GetString("AGE", resourceCulture);
            }
        }
        
        public static string COLOR {
            get {
                return ResourceManager.GetString("COLOR", resourceCulture);
            }
        }
        
        public static string RED {
            get {
                return ResourceManager.GetString("RED", resourceCulture);
            }
        }
        
        public static string GREEN {
            get {
                return ResourceManager.GetString("GREEN", resourceCulture);
            }
        }
        
        public static string BLUE {
            get {
                return ResourceManager.GetString("BLUE", resourceCulture);
            }
        }
        
        public static string YELLOW {
            get {
                return ResourceManager.GetString("YELLOW", resourceCulture);
            }
        }
        
        public static string WHITE {
            get {
                return ResourceManager.GetString("WHITE", resourceCulture);
            }
        }
        
        public static string PriceRange {
            get {
                return ResourceManager.GetString("PriceRange", resourceCulture);
            }
        }

        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string Currency {
            get {
                return ResourceManager.GetString("Currency", resourceCulture);
            }
        }
        
        public static string navbar_back {
            get {
                return ResourceManager.GetString("navbar_back", resourceCulture);
            }
        }
        
        public static string EditCart {
            get {
                return ResourceManager.GetString("EditCart", resourceCulture);
            }
        }
        
        public static string InYourCart {
            get {
                return ResourceManager.GetString("InYourCart", resourceCulture);
            }
        }
        
        public static string ClearList {
            get {
                return ResourceManager.GetString("ClearList", resourceCulture);
            }
        }
        
        public static string Products {
            get {
                return ResourceManager.GetString("Products", resourceCulture);
            }
        }
        
        public static string YourCartIsEmpty {
            get {
                return ResourceManager.GetString("YourCartIsEmpty", resourceCulture);
            }
        }
        
        public static string CodeHere {
            get {
                return ResourceManager.GetString("CodeHere", resourceCulture);
            }
        }
        
        public static string ApplyCoupon {
            get {
                return ResourceManager.GetString("ApplyCoupon", resourceCulture);
            }
        }
        
        public static string CartSubtotal {
            get {
                return ResourceManager.GetString("CartSubtotal", resourceCulture);
            }
        }
        
        public static string Discount {
            get {
                return ResourceManager.GetString("Discount", resourceCulture);
            }
        }
        
        public static string ShippingAmount {
            get {
                return ResourceManager.GetString("ShippingAmount", resourceCulture);
            }
        }
        
        public static string CartTotal {
            get {
                return ResourceManager.GetString("CartTotal", resourceCulture);
            }
        }
        
        public static string PROCCEDTOCHECKOUT {
            get {
                return ResourceManager.GetString("PROCCEDTOCHECKOUT", resourceCulture);
            }
        }
        
        public static string BACKTOSHOPPING {
            get {
                return ResourceManager.GetString("BACKTOSHOPPING", resourceCulture);
            }
        }
        
        public static string Font11 {
            get {
                return ResourceManager.GetString("Font11", resourceCulture);
            }
        }
        
        public static string Font9 {
            get {
                return ResourceManager.GetString("Font9", resourceCulture);
            }
        }
        
        public static string BtnFontSizeiOS {
            get {
                return ResourceManager.GetString("BtnFontSizeiOS", resourceCulture);
            }
        }
        
        public static string BtnFontSizeAndroid {
            get {
                return ResourceManager.GetString("BtnFontSizeAndroid", resourceCulture);
            }
        }
        
        public static string CodeApplied {
            get {
                return ResourceManager.GetString("CodeApplied", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string EnterCode {
            get {
                return ResourceManager.GetString("EnterCode", resourceCulture);
            }
        }
        
        public static string InValidCode {
            get {
                return ResourceManager.GetString("InValidCode", resourceCulture);
            }
        }
        
        public static string AvailableInStock {
            get {
                return ResourceManager.GetString("AvailableInStock", resourceCulture);
            }
        }
        
        public static string OutOfStock {
            get {
                return ResourceManager.GetString("OutOfStock", resourceCulture);
            }
        }
        
        public static string SelectColorText {
            get {
                return ResourceManager.GetString("SelectColorText", resourceCulture);
            }
        }
        
        public static string Size {
            get {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }

        public static string SelectSizeText {
            get {
                return ResourceManager.GetString("SelectSizeText", resourceCulture);
            }
        }
        
        public static string SizeChart {
            get {
                return ResourceManager.GetString("SizeChart", resourceCulture);
            }
        }
        
        public static string ProductDetails {
            get {
                return ResourceManager.GetString("ProductDetails", resourceCulture);
            }
        }
        
        public static string SimilarProducts {
            get {
                return ResourceManager.GetString("SimilarProducts", resourceCulture);
            }
        }
        
        public static string AddToMyCart {
            get {
                return ResourceManager.GetString("AddToMyCart", resourceCulture);
            }
        }
        
        public static string Age2 {
            get {
                return ResourceManager.GetString("Age2", resourceCulture);
            }
        }
        
        public static string Category2 {
            get {
                return ResourceManager.GetString("Category2", resourceCulture);
            }
        }
        
        public static string Baby2 {
            get {
                return ResourceManager.GetString("Baby2", resourceCulture);
            }
        }
        
        public static string Boy2 {
            get {
                return ResourceManager.GetString("Boy2", resourceCulture);
            }
        }
        
        public static string Girl2 {
            get {
                return ResourceManager.GetString("Girl2", resourceCulture);
            }
        }
        
        public static string Color2 {
            get {
                return ResourceManager.GetString("Color2", resourceCulture);
            }
        }
        
        public static string Red2 {
            get {
                return ResourceManager.GetString("Red2", resourceCulture);
            }
        }
        
        public static string Green2 {
            get {
                return ResourceManager.GetString("Green2", resourceCulture);
            }
        }
        
        public static string Blue2 {
            get {
                return ResourceManager.GetString("Blue2", resourceCulture);
            }
        }
        
        public static string Yellow2 {
            get {
                return ResourceManager.GetString("Yellow2", resourceCulture);
            }
        }
        
        public static string White2 {
            get {
                return ResourceManager.GetString("White2", resourceCulture);
            }
        }
        
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        public static string Black2 {
            get {
                return ResourceManager.GetString("Black2", resourceCulture);
            }
        }
        
        public static string Brown2 {
            get {
                return ResourceManager.GetString("Brown2", resourceCulture);
            }
        }
        
        public static string Gray2 {
            get {
                return ResourceManager.GetString("Gray2", resourceCulture);
            }
        }
        
        public static string Lavender2 {
            get {
                return ResourceManager.GetString("Lavender2", resourceCulture);
            }
        }
        
        public static string Multi2 {
            get {
                return ResourceManager.GetString("Multi2", resourceCulture);
            }
        }
        
        public static string Orange2 {
            get {
                return ResourceManager.GetString("Orange2", resourceCulture);
            }
        }
        
        public static string Purple2 {
            get {
                return ResourceManager.GetString("Purple2", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string SignIn {
            get {
                return ResourceManager.GetString("SignIn", resourceCulture);
            }
        }
        
        public static string ForgetPassword {
            get {
                return ResourceManager.GetString("ForgetPassword", resourceCulture);
            }
        }
        
        public static string EnterYourEmail {
            get {
                return ResourceManager.GetString("EnterYourEmail", resourceCulture);
            }
        }
        
        public static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string OR {
            get {
                return ResourceManager.GetString("OR", resourceCulture);
            }
        }
        
        public static string SignInWith {
            get {
                return ResourceManager.GetString("SignInWith", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_ACCOUNT {
            get {
                return ResourceManager.GetString("CREATE_NEW_ACCOUNT", resourceCulture);
            }
        }
        
        public static string navbar_back_trans {
            get {
                return ResourceManager.GetString("navbar_back_trans", resourceCulture);
            }
        }
        
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        public static string TOP_BAR_BACK_ARROW {
            get {
                return ResourceManager.GetString("TOP_BAR_BACK_ARROW", resourceCulture);
            }
        }
        
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        public static string Re_ConfirmPassword {
            get {
                return ResourceManager.GetString("Re_ConfirmPassword", resourceCulture);
            }
        }
        
        public static string MobileNumber {
            get {
                return ResourceManager.GetString("MobileNumber", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string Block {
            get {
                return ResourceManager.GetString("Block", resourceCulture);
            }
        }
        
        public static string Street {
            get {
                return ResourceManager.GetString("Street", resourceCulture);
            }
        }
        
        public static string Building {
            get {
                return ResourceManager.GetString("Building", resourceCulture);
            }
        }
        
        public static string Flat {
            get {
                return ResourceManager.GetString("Flat", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string UpdatePassword {
            get {
                return ResourceManager.GetString("UpdatePassword", resourceCulture);
            }
        }
        
        public static string OldPassword {
            get {
                return ResourceManager.GetString("OldPassword", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string ReConfirmNewPassword {
            get {
                return ResourceManager.GetString("ReConfirmNewPassword", resourceCulture);
            }
        }
        
        public static string UpdatePasswordDots {
            get {
                return ResourceManager.GetString("UpdatePasswordDots", resourceCulture);
            }
        }
        
        public static string EditProfile {
            get {
                return ResourceManager.GetString("EditProfile", resourceCulture);
            }
        }
        
        public static string PurchasedItems {
            get {
                return ResourceManager.GetString("PurchasedItems", resourceCulture);
            }
        }
        
        public static string NoPurchasedItems {
            get {
                return ResourceManager.GetString("NoPurchasedItems", resourceCulture);
            }
        }
        
        public static string ShippingAddress {
            get {
                return ResourceManager.GetString("ShippingAddress", resourceCulture);
            }
        }
        
        public static string MYADDRESS {
            get {
                return ResourceManager.GetString("MYADDRESS", resourceCulture);
            }
        }
        
        public static string NEWADDRESS {
            get {
                return ResourceManager.GetString("NEWADDRESS", resourceCulture);
            }
        }
        
        public static string Back2 {
            get {
                return ResourceManager.GetString("Back2", resourceCulture);
            }
        }
        
        public static string ReceiveApplicationNotification {
            get {
                return ResourceManager.GetString("ReceiveApplicationNotification", resourceCulture);
            }
        }
        
        public static string LanguageChangedMsg {
            get {
                return ResourceManager.GetString("LanguageChangedMsg", resourceCulture);
            }
        }
        
        public static string CheckInternetConnection {
            get {
                return ResourceManager.GetString("CheckInternetConnection", resourceCulture);
            }
        }
        
        public static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        public static string FaildTryAgain {
            get {
                return ResourceManager.GetString("FaildTryAgain", resourceCulture);
            }
        }
        
        public static string EmailSent {
            get {
                return ResourceManager.GetString("EmailSent", resourceCulture);
            }
        }
        
        public static string ErrorInvalidEmail {
            get {
                return ResourceManager.GetString("ErrorInvalidEmail", resourceCulture);
            }
        }
        
        public static string SuccessfullyLoggedIn {
            get {
                return ResourceManager.GetString("SuccessfullyLoggedIn", resourceCulture);
            }
        }
        
        public static string InvalidUsernamePassword {
            get {
                return ResourceManager.GetString("InvalidUsernamePassword", resourceCulture);
            }
        }
        
        public static string RequiredFields {
            get {
                return ResourceManager.GetString("RequiredFields", resourceCulture);
            }
        }
        
        public static string ErrorInPayment {
            get {
                return ResourceManager.GetString("ErrorInPayment", resourceCulture);
            }
        }
        
        public static string PaymentSucceeded {
            get {
                return ResourceManager.GetString("PaymentSucceeded", resourceCulture);
            }
        }
        
        public static string PaymentFailed {
            get {
                return ResourceManager.GetString("PaymentFailed", resourceCulture);
            }
        }
        
        public static string ErrorInRetrieveData {
            get {
                return ResourceManager.GetString("ErrorInRetrieveData", resourceCulture);
            }
        }
        
        public static string CantAddMoreItemsToCart {
            get {
                return ResourceManager.GetString("CantAddMoreItemsToCart", resourceCulture);
            }
        }
        
        public static string OrderPlacedSuccessfuly {
            get {
                return ResourceManager.GetString("OrderPlacedSuccessfuly", resourceCulture);
            }
        }
        
        public static string ThanksForYourComment {
            get {
                return ResourceManager.GetString("ThanksForYourComment", resourceCulture);
            }
        }
        
        public static string PasswordStrenthError {
            get {
                return ResourceManager.GetString("PasswordStrenthError", resourceCulture);
            }
        }
        
        public static string EmailNotFound {
            get {
                return ResourceManager.GetString("EmailNotFound", resourceCulture);
            }
        }
        
        public static string PasswordUpdatedSuccessfully {
            get {
                return ResourceManager.GetString("PasswordUpdatedSuccessfully", resourceCulture);
            }
        }
        
        public static string InVlaidOldpassword {
            get {
                return ResourceManager.GetString("InVlaidOldpassword", resourceCulture);
            }
        }
        
        public static string InvalidEmail {
            get {
                return ResourceManager.GetString("InvalidEmail", resourceCulture);
            }
        }
        
        public static string EmailAlreadyFound {
            get {
                return ResourceManager.GetString("EmailAlreadyFound", resourceCulture);
            }
        }
        
        public static string PasswordAndConfirmInvalid {
            get {
                return ResourceManager.GetString("PasswordAndConfirmInvalid", resourceCulture);
            }
        }
        
        public static string RegisterationFailed {
            get {
                return ResourceManager.GetString("RegisterationFailed", resourceCulture);
            }
        }
        
        public static string OldPasswordRequired {
            get {
                return ResourceManager.GetString("OldPasswordRequired", resourceCulture);
            }
        }
        
        public static string ProductAddedToCart {
            get {
                return ResourceManager.GetString("ProductAddedToCart", resourceCulture);
            }
        }

        
        public static string SelectSearchItemFirst {
            get {
                return ResourceManager.GetString("SelectSearchItemFirst", resourceCulture);
            }
        }
        
        public static string DataUpdated {
            get {
                return ResourceManager.GetString("DataUpdated", resourceCulture);
            }
        }
        
        public static string UserCreated {
            get {
                return ResourceManager.GetString("UserCreated", resourceCulture);
            }
        }
        
        public static string ProductAddedToFavourite {
            get {
                return ResourceManager.GetString("ProductAddedToFavourite", resourceCulture);
            }
        }
        
        public static string AreYouSureChangeLanguage {
            get {
                return ResourceManager.GetString("AreYouSureChangeLanguage", resourceCulture);
            }
        }
        
        public static string ChangeLanguage {
            get {
                return ResourceManager.GetString("ChangeLanguage", resourceCulture);
            }
        }
        
        public static string LoadingProgress {
            get {
                return ResourceManager.GetString("LoadingProgress", resourceCulture);
            }
        }
        
        public static string LogoutSuccessfully {
            get {
                return ResourceManager.GetString("LogoutSuccessfully", resourceCulture);
            }
        }
        
        public static string NewProducts {
            get {
                return ResourceManager.GetString("NewProducts", resourceCulture);
            }
        }
        
        public static string Trends {
            get {
                return ResourceManager.GetString("Trends", resourceCulture);
            }
        }
        
        public static string More {
            get {
                return ResourceManager.GetString("More", resourceCulture);
            }
        }
        
        public static string NoDataFound {
            get {
                return ResourceManager.GetString("NoDataFound", resourceCulture);
            }
        }
        
        public static string LensLiquid {
            get {
                return ResourceManager.GetString("LensLiquid", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string ContinueShopping {
            get {
                return ResourceManager.GetString("ContinueShopping", resourceCulture);
            }
        }
        
        public static string CannotAddProductSelectRightPres {
            get {
                return ResourceManager.GetString("CannotAddProductSelectRightPres", resourceCulture);
            }
        }
        
        public static string CannotAddProductSelectLeftPres {
            get {
                return ResourceManager.GetString("CannotAddProductSelectLeftPres", resourceCulture);
            }
        }
        
        public static string CannotAddProductRightLeftOutofStock {
            get {
                return ResourceManager.GetString("CannotAddProductRightLeftOutofStock", resourceCulture);
            }
        }
        
        public static string CannotAddProductLeftOutofStock {
            get {
                return ResourceManager.GetString("CannotAddProductLeftOutofStock", resourceCulture);
            }
        }
        
        public static string NoThanks {
            get {
                return ResourceManager.GetString("NoThanks", resourceCulture);
            }
        }
        
        public static string ContactInformation {
            get {
                return ResourceManager.GetString("ContactInformation", resourceCulture);
            }
        }
        
        public static string PhoneNumberTitle {
            get {
                return ResourceManager.GetString("PhoneNumberTitle", resourceCulture);
            }
        }
        
        public static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber", resourceCulture);
            }
        }
        
        public static string AddressStreetBuilding {
            get {
                return ResourceManager.GetString("AddressStreetBuilding", resourceCulture);
            }
        }
        
        public static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        public static string ZipPostalCode {
            get {
                return ResourceManager.GetString("ZipPostalCode", resourceCulture);
            }
        }
        
        public static string CityTitle {
            get {
                return ResourceManager.GetString("CityTitle", resourceCulture);
            }
        }
        
        public static string CountryTitle {
            get {
                return ResourceManager.GetString("CountryTitle", resourceCulture);
            }
        }
        
        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        public static string StateProvinceTitle {
            get {
                return ResourceManager.GetString("StateProvinceTitle", resourceCulture);
            }
        }
        
        public static string StateProvince {
            get {
                return ResourceManager.GetString("StateProvince", resourceCulture);
            }
        }
        
        public static string SelectCountry {
            get {
                return ResourceManager.GetString("SelectCountry", resourceCulture);
            }
        }
        
        public static string SelectStateProvince {
            get {
                return ResourceManager.GetString("SelectStateProvince", resourceCulture);
            }
        }
        
        public static string MakeDefaultAddrerss {
            get {
                return ResourceManager.GetString("MakeDefaultAddrerss", resourceCulture);
            }
        }
        
        public static string AddNew {
            get {
                return ResourceManager.GetString("AddNew", resourceCulture);
            }
        }
        
        public static string menuEditProfile {
            get {
                return ResourceManager.GetString("menuEditProfile", resourceCulture);
            }
        }
        
        public static string BasicData {
            get {
                return ResourceManager.GetString("BasicData", resourceCulture);
            }
        }
        
        public static string EmailTitle {
            get {
                return ResourceManager.GetString("EmailTitle", resourceCulture);
            }
        }
        
        public static string AddressList {
            get {
                return ResourceManager.GetString("AddressList", resourceCulture);
            }
        }
        
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string AddNewAddress {
            get {
                return ResourceManager.GetString("AddNewAddress", resourceCulture);
            }
        }
        
        public static string YesThanks {
            get {
                return ResourceManager.GetString("YesThanks", resourceCulture);
            }
        }
        
        public static string ChangeCurrencyToSaudiRiyal {
            get {
                return ResourceManager.GetString("ChangeCurrencyToSaudiRiyal", resourceCulture);
            }
        }
        
        public static string ChangeCurrencyToDollar {
            get {
                return ResourceManager.GetString("ChangeCurrencyToDollar", resourceCulture);
            }
        }
        
        public static string icon_small_arrow {
            get {
                return ResourceManager.GetString("icon_small_arrow", resourceCulture);
            }
        }
        
        public static string EnterYourAddress {
            get {
                return ResourceManager.GetString("EnterYourAddress", resourceCulture);
            }
        }
        
        public static string CurrencyDollar {
            get {
                return ResourceManager.GetString("CurrencyDollar", resourceCulture);
            }
        }
        
        public static string SelectPaymentMethod {
            get {
                return ResourceManager.GetString("SelectPaymentMethod", resourceCulture);
            }
        }
        
        public static string CashOnDelivery {
            get {
                return ResourceManager.GetString("CashOnDelivery", resourceCulture);
            }
        }
        
        public static string ShippingError {
            get {
                return ResourceManager.GetString("ShippingError", resourceCulture);
            }
        }
        
        public static string BillingAddressError {
            get {
                return ResourceManager.GetString("BillingAddressError", resourceCulture);
            }
        }
        
        public static string VisaMastercard {
            get {
                return ResourceManager.GetString("VisaMastercard", resourceCulture);
            }
        }
        
        public static string PoweredBy {
            get {
                return ResourceManager.GetString("PoweredBy", resourceCulture);
            }
        }
        
        public static string menuContactUs {
            get {
                return ResourceManager.GetString("menuContactUs", resourceCulture);
            }
        }
        
        public static string IfYouHaveAccountBefore {
            get {
                return ResourceManager.GetString("IfYouHaveAccountBefore", resourceCulture);
            }
        }
        
        public static string LoginHere {
            get {
                return ResourceManager.GetString("LoginHere", resourceCulture);
            }
        }
        
        public static string TabTextHome {
            get {
                return ResourceManager.GetString("TabTextHome", resourceCulture);
            }
        }
        
        public static string TabTextShop {
            get {
                return ResourceManager.GetString("TabTextShop", resourceCulture);
            }
        }
        
        public static string TabTextPromotion {
            get {
                return ResourceManager.GetString("TabTextPromotion", resourceCulture);
            }
        }
        
        public static string TabTextAccessories {
            get {
                return ResourceManager.GetString("TabTextAccessories", resourceCulture);
            }
        }
        
        public static string TabTextOther {
            get {
                return ResourceManager.GetString("TabTextOther", resourceCulture);
            }
        }
        
        public static string TabTextColorLens {
            get {
                return ResourceManager.GetString("TabTextColorLens", resourceCulture);
            }
        }
        
        public static string TabTextMedicalLens {
            get {
                return ResourceManager.GetString("TabTextMedicalLens", resourceCulture);
            }
        }
        
        public static string TabTextClearLens {
            get {
                return ResourceManager.GetString("TabTextClearLens", resourceCulture);
            }
        }
        
        public static string tab_lens_med3 {
            get {
                return ResourceManager.GetString("tab_lens_med3", resourceCulture);
            }
        }
        
        public static string tab_lens_med_selected {
            get {
                return ResourceManager.GetString("tab_lens_med_selected", resourceCulture);
            }
        }
        
        public static string tab_lens_clear_selected {
            get {
                return ResourceManager.GetString("tab_lens_clear_selected", resourceCulture);
            }
        }
        
        public static string tab_lens_clear {
            get {
                return ResourceManager.GetString("tab_lens_clear", resourceCulture);
            }
        }
        
        public static string Quantity {
            get {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
        
        public static string Prescription {
            get {
                return ResourceManager.GetString("Prescription", resourceCulture);
            }
        }
        
        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        public static string LeftEye {
            get {
                return ResourceManager.GetString("LeftEye", resourceCulture);
            }
        }
        
        public static string RightEye {
            get {
                return ResourceManager.GetString("RightEye", resourceCulture);
            }
        }
        
        public static string SelectLeftEye {
            get {
                return ResourceManager.GetString("SelectLeftEye", resourceCulture);
            }
        }
        
        public static string SelectRightEye {
            get {
                return ResourceManager.GetString("SelectRightEye", resourceCulture);
            }
        }
        
        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        public static string SubTotal {
            get {
                return ResourceManager.GetString("SubTotal", resourceCulture);
            }
        }
        
        public static string EditMyCart {
            get {
                return ResourceManager.GetString("EditMyCart", resourceCulture);
            }
        }
        
        public static string PayMyBill {
            get {
                return ResourceManager.GetString("PayMyBill", resourceCulture);
            }
        }
        
        public static string GiftCode {
            get {
                return ResourceManager.GetString("GiftCode", resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        public static string delete_icon {
            get {
                return ResourceManager.GetString("delete_icon", resourceCulture);
            }
        }
        
        public static string RegisteredSuccessfully {
            get {
                return ResourceManager.GetString("RegisteredSuccessfully", resourceCulture);
            }
        }
        
        public static string FirstNameTitle {
            get {
                return ResourceManager.GetString("FirstNameTitle", resourceCulture);
            }
        }
        
        public static string LastNameTitle {
            get {
                return ResourceManager.GetString("LastNameTitle", resourceCulture);
            }
        }
        
        public static string SignUpforNewsletter {
            get {
                return ResourceManager.GetString("SignUpforNewsletter", resourceCulture);
            }
        }
        
        public static string Type_your_search_content_here {
            get {
                return ResourceManager.GetString("Type_your_search_content_here", resourceCulture);
            }
        }
        
        public static string Your_content_results_will_be_displayed_below {
            get {
                return ResourceManager.GetString("Your_content_results_will_be_displayed_below", resourceCulture);
            }
        }
        
        public static string menuWHATSNEW {
            get {
                return ResourceManager.GetString("menuWHATSNEW", resourceCulture);
            }
        }
        
        public static string menuSETTINGS {
            get {
                return ResourceManager.GetString("menuSETTINGS", resourceCulture);
            }
        }
        
        public static string RegisterNow {
            get {
                return ResourceManager.GetString("RegisterNow", resourceCulture);
            }
        }
        
        public static string Forgot_your_password {
            get {
                return ResourceManager.GetString("Forgot_your_password", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string PersonalInformation {
            get {
                return ResourceManager.GetString("PersonalInformation", resourceCulture);
            }
        }
        
        public static string SignInInformation {
            get {
                return ResourceManager.GetString("SignInInformation", resourceCulture);
            }
        }
        
        public static string PasswordTitle {
            get {
                return ResourceManager.GetString("PasswordTitle", resourceCulture);
            }
        }
        
        public static string ConfirmPasswordTitle {
            get {
                return ResourceManager.GetString("ConfirmPasswordTitle", resourceCulture);
            }
        }
        
        public static string Create_an_account {
            get {
                return ResourceManager.GetString("Create_an_account", resourceCulture);
            }
        }
        
        public static string TaxAmountTitle {
            get {
                return ResourceManager.GetString("TaxAmountTitle", resourceCulture);
            }
        }
        
        public static string AppVersion {
            get {
                return ResourceManager.GetString("AppVersion", resourceCulture);
            }
        }

        public static string AppVersionMsg {
            get {
                return ResourceManager.GetString("AppVersionMsg", resourceCulture);
            }
        }

        public static string Later {
            get {
                return ResourceManager.GetString("Later", resourceCulture);
            }
        }
        
        public static string OrderSucceeded {
            get {
                return ResourceManager.GetString("OrderSucceeded", resourceCulture);
            }
        }
        
        public static string OrderFailed {
            get {
                return ResourceManager.GetString("OrderFailed", resourceCulture);
            }
        }
        
        public static string CurrentOrder {
            get {
                return ResourceManager.GetString("CurrentOrder", resourceCulture);
            }
        }
        
        public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }
        
        public static string NoItemsFound {
            get {
                return ResourceManager.GetString("NoItemsFound", resourceCulture);
            }
        }
        
        public static string NoTrackingFound {
            get {
                return ResourceManager.GetString("NoTrackingFound", resourceCulture);
            }
        }
        
        public static string OrderStatus {
            get {
                return ResourceManager.GetString("OrderStatus", resourceCulture);
            }
        }
        
        public static string ReOrder {
            get {
                return ResourceManager.GetString("ReOrder", resourceCulture);
            }
        }
        
        public static string ViewOrder {
            get {
                return ResourceManager.GetString("ViewOrder", resourceCulture);
            }
        }
        
        public static string ViewEdit {
            get {
                return ResourceManager.GetString("ViewEdit", resourceCulture);
            }
        }
        
        public static string AddressName {
            get {
                return ResourceManager.GetString("AddressName", resourceCulture);
            }
        }
        
        public static string OrderDetails {
            get {
                return ResourceManager.GetString("OrderDetails", resourceCulture);
            }
        }
        
        public static string ProductsList {
            get {
                return ResourceManager.GetString("ProductsList", resourceCulture);
            }
        }
        
        public static string TotalTitle {
            get {
                return ResourceManager.GetString("TotalTitle", resourceCulture);
            }
        }
        
        public static string TrackMyOrder {
            get {
                return ResourceManager.GetString("TrackMyOrder", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        public static string QuantityLabel {
            get {
                return ResourceManager.GetString("QuantityLabel", resourceCulture);
            }
        }
        
        public static string PaymentMethod {
            get {
                return ResourceManager.GetString("PaymentMethod", resourceCulture);
            }
        }
        
        public static string OrderSummary {
            get {
                return ResourceManager.GetString("OrderSummary", resourceCulture);
            }
        }
        
        public static string ShippingAmountTitle {
            get {
                return ResourceManager.GetString("ShippingAmountTitle", resourceCulture);
            }
        }
        
        public static string CouponDiscountTitle {
            get {
                return ResourceManager.GetString("CouponDiscountTitle", resourceCulture);
            }
        }
        
        public static string Price {
            get {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }
        
        public static string SelectShippingMethod {
            get {
                return ResourceManager.GetString("SelectShippingMethod", resourceCulture);
            }
        }
        
        public static string FinishOrder {
            get {
                return ResourceManager.GetString("FinishOrder", resourceCulture);
            }
        }
        
        public static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        public static string PleaseEnterValidCityNameAndPostCode {
            get {
                return ResourceManager.GetString("PleaseEnterValidCityNameAndPostCode", resourceCulture);
            }
        }
        
        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        
        public static string GoToCart {
            get {
                return ResourceManager.GetString("GoToCart", resourceCulture);
            }
        }
        
        public static string TabMyAccount {
            get {
                return ResourceManager.GetString("TabMyAccount", resourceCulture);
            }
        }
        
        public static string tabLogIn {
            get {
                return ResourceManager.GetString("tabLogIn", resourceCulture);
            }
        }
        
        public static string Cart {
            get {
                return ResourceManager.GetString("Cart", resourceCulture);
            }
        }
        
        public static string TrackCurrentOrder {
            get {
                return ResourceManager.GetString("TrackCurrentOrder", resourceCulture);
            }
        }
        
        public static string SeeHistoryOrder {
            get {
                return ResourceManager.GetString("SeeHistoryOrder", resourceCulture);
            }
        }
        
        public static string LoggoutFromYourAccount {
            get {
                return ResourceManager.GetString("LoggoutFromYourAccount", resourceCulture);
            }
        }
        
        public static string NoShippingMethod {
            get {
                return ResourceManager.GetString("NoShippingMethod", resourceCulture);
            }
        }
        
        public static string BestSeller {
            get {
                return ResourceManager.GetString("BestSeller", resourceCulture);
            }
        }
    }
}
