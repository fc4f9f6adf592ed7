namespace ObmeLia.ApplicationResources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager	 {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObmeLia.ApplicationResources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AboutThisRoutine {
            get {
                return ResourceManager.GetString("AboutThisRoutine", resourceCulture);
            }
        }

        internal static string Account {
            get {
                return ResourceManager.GetString("Account", resourceCulture);
            }
        }

        internal static string AccountAlreadyHasDevice {
            get {
                return ResourceManager.GetString("AccountAlreadyHasDevice", resourceCulture);
            }
        }

        internal static string Active {
            get {
                return ResourceManager.GetString("Active", resourceCulture);
            }
        }

        internal static string ActiveSmall {
            get {
                return ResourceManager.GetString("ActiveSmall", resourceCulture);
            }
        }

        internal static string ActiveWithDot {
            get {
                return ResourceManager.GetString("ActiveWithDot", resourceCulture);
            }
        }

        internal static string Addresses {
            get {
                return ResourceManager.GetString("Addresses", resourceCulture);
            }
        }

        internal static string AddressLine1 {
            get {
                return ResourceManager.GetString("AddressLine1", resourceCulture);
            }
        }

        internal static string AddressLine2 {
            get {
                return ResourceManager.GetString("AddressLine2", resourceCulture);
            }
        }

        internal static string AlreadyMember {
            get {
                return ResourceManager.GetString("AlreadyMember", resourceCulture);
            }
        }

        internal static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }

        internal static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }

        internal static string AppOutdated {
            get {
                return ResourceManager.GetString("AppOutdated", resourceCulture);
            }
        }

        internal static string AppTitle_P1 {
            get {
                return ResourceManager.GetString("AppTitle_P1", resourceCulture);
            }
        }

        internal static string AppTitle_P2 {
            get {
                return ResourceManager.GetString("AppTitle_P2", resourceCulture);
            }
        }

        internal static string AttachFiles {
            get {
                return ResourceManager.GetString("AttachFiles", resourceCulture);
            }
        }

        internal static string AttachFilesIssue {
            get {
                return ResourceManager.GetString("AttachFilesIssue", resourceCulture);
            }
        }

        internal static string AttachUp5Files {
            get {
                return ResourceManager.GetString("AttachUp5Files", resourceCulture);
            }
        }

        internal static string AvailableBalance {
            get {
                return ResourceManager.GetString("AvailableBalance", resourceCulture);
            }
        }

        internal static string AvailableModels {
            get {
                return ResourceManager.GetString("AvailableModels", resourceCulture);
            }
        }

        internal static string AvailableRoutines {
            get {
                return ResourceManager.GetString("AvailableRoutines", resourceCulture);
            }
        }

        internal static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        internal static string BackOrder {
            get {
                return ResourceManager.GetString("BackOrder", resourceCulture);
            }
        }

        internal static string BackQuants {
            get {
                return ResourceManager.GetString("BackQuants", resourceCulture);
            }
        }

        internal static string BackToAccount {
            get {
                return ResourceManager.GetString("BackToAccount", resourceCulture);
            }
        }

        internal static string BackToCart {
            get {
                return ResourceManager.GetString("BackToCart", resourceCulture);
            }
        }

        internal static string BackToDevice {
            get {
                return ResourceManager.GetString("BackToDevice", resourceCulture);
            }
        }

        internal static string BackToShop {
            get {
                return ResourceManager.GetString("BackToShop", resourceCulture);
            }
        }

        internal static string BalanceWasSuccessfully {
            get {
                return ResourceManager.GetString("BalanceWasSuccessfully", resourceCulture);
            }
        }

        internal static string BluetoothNotAvailable_D {
            get {
                return ResourceManager.GetString("BluetoothNotAvailable_D", resourceCulture);
            }
        }

        internal static string BluetoothNotAvailable_T {
            get {
                return ResourceManager.GetString("BluetoothNotAvailable_T", resourceCulture);
            }
        }

        internal static string BrandModels {
            get {
                return ResourceManager.GetString("BrandModels", resourceCulture);
            }
        }

        internal static string BundleSubscriptions {
            get {
                return ResourceManager.GetString("BundleSubscriptions", resourceCulture);
            }
        }

        internal static string BuyNow {
            get {
                return ResourceManager.GetString("BuyNow", resourceCulture);
            }
        }

        internal static string BuySubscription {
            get {
                return ResourceManager.GetString("BuySubscription", resourceCulture);
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        internal static string Canceled {
            get {
                return ResourceManager.GetString("Canceled", resourceCulture);
            }
        }

        internal static string CarModel {
            get {
                return ResourceManager.GetString("CarModel", resourceCulture);
            }
        }

        internal static string Cart {
            get {
                return ResourceManager.GetString("Cart", resourceCulture);
            }
        }

        internal static string CartEmpty {
            get {
                return ResourceManager.GetString("CartEmpty", resourceCulture);
            }
        }

        internal static string CartEmptyDesc {
            get {
                return ResourceManager.GetString("CartEmptyDesc", resourceCulture);
            }
        }

        internal static string ChangeAddress {
            get {
                return ResourceManager.GetString("ChangeAddress", resourceCulture);
            }
        }

        internal static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }

        internal static string ChangesSaved {
            get {
                return ResourceManager.GetString("ChangesSaved", resourceCulture);
            }
        }

        internal static string Checkout {
            get {
                return ResourceManager.GetString("Checkout", resourceCulture);
            }
        }

        internal static string CheckYourEmail_D {
            get {
                return ResourceManager.GetString("CheckYourEmail_D", resourceCulture);
            }
        }

        internal static string CheckYourEmail_T {
            get {
                return ResourceManager.GetString("CheckYourEmail_T", resourceCulture);
            }
        }

        internal static string CheckYourVerifyEmail_D {
            get {
                return ResourceManager.GetString("CheckYourVerifyEmail_D", resourceCulture);
            }
        }

        internal static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }

        internal static string CityPlaceholder {
            get {
                return ResourceManager.GetString("CityPlaceholder", resourceCulture);
            }
        }

        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        internal static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }

        internal static string CompanyRegistrationNumber {
            get {
                return ResourceManager.GetString("CompanyRegistrationNumber", resourceCulture);
            }
        }

        internal static string CompanyRegistrationNumberPlaceholder {
            get {
                return ResourceManager.GetString("CompanyRegistrationNumberPlaceholder", resourceCulture);
            }
        }

        internal static string Completed {
            get {
                return ResourceManager.GetString("Completed", resourceCulture);
            }
        }

        internal static string ConfirmAddress {
            get {
                return ResourceManager.GetString("ConfirmAddress", resourceCulture);
            }
        }

        internal static string ConfirmOrder {
            get {
                return ResourceManager.GetString("ConfirmOrder", resourceCulture);
            }
        }

        internal static string ConfirmPassword {
            get {
                return ResourceManager.GetString("ConfirmPassword", resourceCulture);
            }
        }

        internal static string ConfirmPasswordRequired {
            get {
                return ResourceManager.GetString("ConfirmPasswordRequired", resourceCulture);
            }
        }

        internal static string Connect {
            get {
                return ResourceManager.GetString("Connect", resourceCulture);
            }
        }

        internal static string ConnectDevice {
            get {
                return ResourceManager.GetString("ConnectDevice", resourceCulture);
            }
        }

        internal static string ConnectingTo {
            get {
                return ResourceManager.GetString("ConnectingTo", resourceCulture);
            }
        }

        internal static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }

        internal static string ConnectionFailed {
            get {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }

        internal static string ConnectionIssue {
            get {
                return ResourceManager.GetString("ConnectionIssue", resourceCulture);
            }
        }

        internal static string ConnectionIssueDesc {
            get {
                return ResourceManager.GetString("ConnectionIssueDesc", resourceCulture);
            }
        }

        internal static string ConnectionLost {
            get {
                return ResourceManager.GetString("ConnectionLost", resourceCulture);
            }
        }

        internal static string ConnectionNotAvailable_D {
            get {
                return ResourceManager.GetString("ConnectionNotAvailable_D", resourceCulture);
            }
        }

        internal static string ConnectionNotAvailable_T {
            get {
                return ResourceManager.GetString("ConnectionNotAvailable_T", resourceCulture);
            }
        }

        internal static string ConnectionTimeoutFailed {
            get {
                return ResourceManager.GetString("ConnectionTimeoutFailed", resourceCulture);
            }
        }

        internal static string Connectivity {
            get {
                return ResourceManager.GetString("Connectivity", resourceCulture);
            }
        }

        internal static string ContactUs {
            get {
                return ResourceManager.GetString("ContactUs", resourceCulture);
            }
        }

        internal static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }

        internal static string CreateNewPassword {
            get {
                return ResourceManager.GetString("CreateNewPassword", resourceCulture);
            }
        }

        internal static string CurrentBalance {
            get {
                return ResourceManager.GetString("CurrentBalance", resourceCulture);
            }
        }

        internal static string CurrentUpdate {
            get {
                return ResourceManager.GetString("CurrentUpdate", resourceCulture);
            }
        }

        internal static string CustomerInformation {
            get {
                return ResourceManager.GetString("CustomerInformation", resourceCulture);
            }
        }

        internal static string day {
            get {
                return ResourceManager.GetString("day", resourceCulture);
            }
        }

        internal static string DayLeftPlural {
            get {
                return ResourceManager.GetString("DayLeftPlural", resourceCulture);
            }
        }

        internal static string DayLeftSingular {
            get {
                return ResourceManager.GetString("DayLeftSingular", resourceCulture);
            }
        }

        internal static string days {
            get {
                return ResourceManager.GetString("days", resourceCulture);
            }
        }

        internal static string DeleteAccount {
            get {
                return ResourceManager.GetString("DeleteAccount", resourceCulture);
            }
        }

        internal static string Delivery {
            get {
                return ResourceManager.GetString("Delivery", resourceCulture);
            }
        }

        internal static string DeliveryAddress {
            get {
                return ResourceManager.GetString("DeliveryAddress", resourceCulture);
            }
        }

        internal static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }

        internal static string DeviceAlreadyConnected {
            get {
                return ResourceManager.GetString("DeviceAlreadyConnected", resourceCulture);
            }
        }

        internal static string DeviceAlreadyConnected_Desc {
            get {
                return ResourceManager.GetString("DeviceAlreadyConnected_Desc", resourceCulture);
            }
        }

        internal static string DeviceDetails {
            get {
                return ResourceManager.GetString("DeviceDetails", resourceCulture);
            }
        }

        internal static string DeviceName {
            get {
                return ResourceManager.GetString("DeviceName", resourceCulture);
            }
        }

        internal static string DeviceNotResponding {
            get {
                return ResourceManager.GetString("DeviceNotResponding", resourceCulture);
            }
        }

        internal static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }

        internal static string DevicesNotFoud_D {
            get {
                return ResourceManager.GetString("DevicesNotFoud_D", resourceCulture);
            }
        }

        internal static string DevicesNotFoud_T {
            get {
                return ResourceManager.GetString("DevicesNotFoud_T", resourceCulture);
            }
        }

        internal static string Diagnostics {
            get {
                return ResourceManager.GetString("Diagnostics", resourceCulture);
            }
        }

        internal static string Dimensions {
            get {
                return ResourceManager.GetString("Dimensions", resourceCulture);
            }
        }

        internal static string DisconnectDevice {
            get {
                return ResourceManager.GetString("DisconnectDevice", resourceCulture);
            }
        }

        internal static string Disconnected {
            get {
                return ResourceManager.GetString("Disconnected", resourceCulture);
            }
        }

        internal static string DisconnectFromDevice {
            get {
                return ResourceManager.GetString("DisconnectFromDevice", resourceCulture);
            }
        }

        internal static string DisksDoNotWorkWithout {
            get {
                return ResourceManager.GetString("DisksDoNotWorkWithout", resourceCulture);
            }
        }

        internal static string DontHaveAccount {
            get {
                return ResourceManager.GetString("DontHaveAccount", resourceCulture);
            }
        }

        internal static string DontHaveDevice {
            get {
                return ResourceManager.GetString("DontHaveDevice", resourceCulture);
            }
        }

        internal static string DontHaveOrders {
            get {
                return ResourceManager.GetString("DontHaveOrders", resourceCulture);
            }
        }

        internal static string DontHaveSubscriptions {
            get {
                return ResourceManager.GetString("DontHaveSubscriptions", resourceCulture);
            }
        }

        internal static string DownloadReceipt {
            get {
                return ResourceManager.GetString("DownloadReceipt", resourceCulture);
            }
        }

        internal static string DueDatePassed {
            get {
                return ResourceManager.GetString("DueDatePassed", resourceCulture);
            }
        }

        internal static string EditPassword {
            get {
                return ResourceManager.GetString("EditPassword", resourceCulture);
            }
        }

        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }

        internal static string EmailNotValid {
            get {
                return ResourceManager.GetString("EmailNotValid", resourceCulture);
            }
        }

        internal static string EmailOrder {
            get {
                return ResourceManager.GetString("EmailOrder", resourceCulture);
            }
        }

        internal static string EmailPassIncorrect {
            get {
                return ResourceManager.GetString("EmailPassIncorrect", resourceCulture);
            }
        }

        internal static string EmailPlaceholder {
            get {
                return ResourceManager.GetString("EmailPlaceholder", resourceCulture);
            }
        }

        internal static string EmailRequired {
            get {
                return ResourceManager.GetString("EmailRequired", resourceCulture);
            }
        }

        internal static string EmailSuccessfullyVerified {
            get {
                return ResourceManager.GetString("EmailSuccessfullyVerified", resourceCulture);
            }
        }

        internal static string EmailTaken {
            get {
                return ResourceManager.GetString("EmailTaken", resourceCulture);
            }
        }

        internal static string EnterPromocode {
            get {
                return ResourceManager.GetString("EnterPromocode", resourceCulture);
            }
        }

        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        internal static string ErrorDesc {
            get {
                return ResourceManager.GetString("ErrorDesc", resourceCulture);
            }
        }

        internal static string Feedback {
            get {
                return ResourceManager.GetString("Feedback", resourceCulture);
            }
        }

        internal static string FeedbackIssue {
            get {
                return ResourceManager.GetString("FeedbackIssue", resourceCulture);
            }
        }

        internal static string FeedbackPlaceholder {
            get {
                return ResourceManager.GetString("FeedbackPlaceholder", resourceCulture);
            }
        }

        internal static string FieldCantBeEmptyIncorrect {
            get {
                return ResourceManager.GetString("FieldCantBeEmptyIncorrect", resourceCulture);
            }
        }

        internal static string Firmware {
            get {
                return ResourceManager.GetString("Firmware", resourceCulture);
            }
        }

        internal static string FirmwareUpdate {
            get {
                return ResourceManager.GetString("FirmwareUpdate", resourceCulture);
            }
        }

        internal static string ForgetDevice {
            get {
                return ResourceManager.GetString("ForgetDevice", resourceCulture);
            }
        }

        internal static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }

        internal static string ForgotPasswordQuestion {
            get {
                return ResourceManager.GetString("ForgotPasswordQuestion", resourceCulture);
            }
        }

        internal static string FreeSubscription {
            get {
                return ResourceManager.GetString("FreeSubscription", resourceCulture);
            }
        }

        internal static string GatheringYourOrders {
            get {
                return ResourceManager.GetString("GatheringYourOrders", resourceCulture);
            }
        }

        internal static string GotIt {
            get {
                return ResourceManager.GetString("GotIt", resourceCulture);
            }
        }

        internal static string GoToCart {
            get {
                return ResourceManager.GetString("GoToCart", resourceCulture);
            }
        }

        internal static string Great {
            get {
                return ResourceManager.GetString("Great", resourceCulture);
            }
        }

        internal static string GreatDeal {
            get {
                return ResourceManager.GetString("GreatDeal", resourceCulture);
            }
        }

        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        internal static string HelpDesc {
            get {
                return ResourceManager.GetString("HelpDesc", resourceCulture);
            }
        }

        internal static string HelpFeedback {
            get {
                return ResourceManager.GetString("HelpFeedback", resourceCulture);
            }
        }

        internal static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }

        internal static string hour {
            get {
                return ResourceManager.GetString("hour", resourceCulture);
            }
        }

        internal static string hours {
            get {
                return ResourceManager.GetString("hours", resourceCulture);
            }
        }

        internal static string Inactive {
            get {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }

        internal static string Included {
            get {
                return ResourceManager.GetString("Included", resourceCulture);
            }
        }

        internal static string IncorrectCode {
            get {
                return ResourceManager.GetString("IncorrectCode", resourceCulture);
            }
        }

        internal static string InDelivery {
            get {
                return ResourceManager.GetString("InDelivery", resourceCulture);
            }
        }

        internal static string Individual {
            get {
                return ResourceManager.GetString("Individual", resourceCulture);
            }
        }

        internal static string Install {
            get {
                return ResourceManager.GetString("Install", resourceCulture);
            }
        }

        internal static string InstallationProgress {
            get {
                return ResourceManager.GetString("InstallationProgress", resourceCulture);
            }
        }

        internal static string InstalledOn {
            get {
                return ResourceManager.GetString("InstalledOn", resourceCulture);
            }
        }

        internal static string ItemsCountPlural {
            get {
                return ResourceManager.GetString("ItemsCountPlural", resourceCulture);
            }
        }

        internal static string ItemsCountSingular {
            get {
                return ResourceManager.GetString("ItemsCountSingular", resourceCulture);
            }
        }

        internal static string KeepVat {
            get {
                return ResourceManager.GetString("KeepVat", resourceCulture);
            }
        }

        internal static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }

        internal static string LastConnectVersion {
            get {
                return ResourceManager.GetString("LastConnectVersion", resourceCulture);
            }
        }

        internal static string LastKnownVersion {
            get {
                return ResourceManager.GetString("LastKnownVersion", resourceCulture);
            }
        }

        internal static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }

        internal static string LastUpdateFailed {
            get {
                return ResourceManager.GetString("LastUpdateFailed", resourceCulture);
            }
        }

        internal static string LegalEntity {
            get {
                return ResourceManager.GetString("LegalEntity", resourceCulture);
            }
        }

        internal static string LegalEntityDesc {
            get {
                return ResourceManager.GetString("LegalEntityDesc", resourceCulture);
            }
        }

        internal static string LegalType {
            get {
                return ResourceManager.GetString("LegalType", resourceCulture);
            }
        }

        internal static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }

        internal static string LogIn {
            get {
                return ResourceManager.GetString("LogIn", resourceCulture);
            }
        }

        internal static string LogOut {
            get {
                return ResourceManager.GetString("LogOut", resourceCulture);
            }
        }

        internal static string ManyMore {
            get {
                return ResourceManager.GetString("ManyMore", resourceCulture);
            }
        }

        internal static string Minimum8Сharacters {
            get {
                return ResourceManager.GetString("Minimum8Сharacters", resourceCulture);
            }
        }

        internal static string minute {
            get {
                return ResourceManager.GetString("minute", resourceCulture);
            }
        }

        internal static string minutes {
            get {
                return ResourceManager.GetString("minutes", resourceCulture);
            }
        }

        internal static string Model {
            get {
                return ResourceManager.GetString("Model", resourceCulture);
            }
        }

        internal static string Models {
            get {
                return ResourceManager.GetString("Models", resourceCulture);
            }
        }

        internal static string month {
            get {
                return ResourceManager.GetString("month", resourceCulture);
            }
        }

        internal static string months {
            get {
                return ResourceManager.GetString("months", resourceCulture);
            }
        }

        internal static string MonthsFree {
            get {
                return ResourceManager.GetString("MonthsFree", resourceCulture);
            }
        }

        internal static string More {
            get {
                return ResourceManager.GetString("More", resourceCulture);
            }
        }

        internal static string MyOrders {
            get {
                return ResourceManager.GetString("MyOrders", resourceCulture);
            }
        }

        internal static string MyResidenceAddress {
            get {
                return ResourceManager.GetString("MyResidenceAddress", resourceCulture);
            }
        }

        internal static string MySubscriptions {
            get {
                return ResourceManager.GetString("MySubscriptions", resourceCulture);
            }
        }

        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        internal static string NameRequired {
            get {
                return ResourceManager.GetString("NameRequired", resourceCulture);
            }
        }

        internal static string NeedSubscription {
            get {
                return ResourceManager.GetString("NeedSubscription", resourceCulture);
            }
        }

        internal static string NewDevices {
            get {
                return ResourceManager.GetString("NewDevices", resourceCulture);
            }
        }

        internal static string NewVersionAvailable {
            get {
                return ResourceManager.GetString("NewVersionAvailable", resourceCulture);
            }
        }

        internal static string NoPartModels {
            get {
                return ResourceManager.GetString("NoPartModels", resourceCulture);
            }
        }

        internal static string NoPartModelsDesc {
            get {
                return ResourceManager.GetString("NoPartModelsDesc", resourceCulture);
            }
        }

        internal static string NoRoutines {
            get {
                return ResourceManager.GetString("NoRoutines", resourceCulture);
            }
        }

        internal static string NoRoutinesDesc {
            get {
                return ResourceManager.GetString("NoRoutinesDesc", resourceCulture);
            }
        }

        internal static string NoSuchPromocode {
            get {
                return ResourceManager.GetString("NoSuchPromocode", resourceCulture);
            }
        }

        internal static string NotEnoughQuants {
            get {
                return ResourceManager.GetString("NotEnoughQuants", resourceCulture);
            }
        }

        internal static string NotEnoughQuantsDesc {
            get {
                return ResourceManager.GetString("NotEnoughQuantsDesc", resourceCulture);
            }
        }

        internal static string NothingFound {
            get {
                return ResourceManager.GetString("NothingFound", resourceCulture);
            }
        }

        internal static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }

        internal static string NotSetYet {
            get {
                return ResourceManager.GetString("NotSetYet", resourceCulture);
            }
        }

        internal static string OhNo {
            get {
                return ResourceManager.GetString("OhNo", resourceCulture);
            }
        }

        internal static string OnlyOnePromocode {
            get {
                return ResourceManager.GetString("OnlyOnePromocode", resourceCulture);
            }
        }

        internal static string OpenSettings {
            get {
                return ResourceManager.GetString("OpenSettings", resourceCulture);
            }
        }

        internal static string OperationSuccessfullyCompleted {
            get {
                return ResourceManager.GetString("OperationSuccessfullyCompleted", resourceCulture);
            }
        }

        internal static string Optional {
            get {
                return ResourceManager.GetString("Optional", resourceCulture);
            }
        }

        internal static string OrderAccepted {
            get {
                return ResourceManager.GetString("OrderAccepted", resourceCulture);
            }
        }

        internal static string OrderDate {
            get {
                return ResourceManager.GetString("OrderDate", resourceCulture);
            }
        }

        internal static string OrderErrorOccurred {
            get {
                return ResourceManager.GetString("OrderErrorOccurred", resourceCulture);
            }
        }

        internal static string Orders {
            get {
                return ResourceManager.GetString("Orders", resourceCulture);
            }
        }

        internal static string OrdersSmall {
            get {
                return ResourceManager.GetString("OrdersSmall", resourceCulture);
            }
        }

        internal static string OrderValue {
            get {
                return ResourceManager.GetString("OrderValue", resourceCulture);
            }
        }

        internal static string Packages {
            get {
                return ResourceManager.GetString("Packages", resourceCulture);
            }
        }

        internal static string Paid {
            get {
                return ResourceManager.GetString("Paid", resourceCulture);
            }
        }

        internal static string PartModel {
            get {
                return ResourceManager.GetString("PartModel", resourceCulture);
            }
        }

        internal static string PartNumber {
            get {
                return ResourceManager.GetString("PartNumber", resourceCulture);
            }
        }

        internal static string PassNotMatch {
            get {
                return ResourceManager.GetString("PassNotMatch", resourceCulture);
            }
        }

        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }

        internal static string PasswordRequired {
            get {
                return ResourceManager.GetString("PasswordRequired", resourceCulture);
            }
        }

        internal static string PasswordSuccessfullyAccepted {
            get {
                return ResourceManager.GetString("PasswordSuccessfullyAccepted", resourceCulture);
            }
        }

        internal static string PasswordTooShort {
            get {
                return ResourceManager.GetString("PasswordTooShort", resourceCulture);
            }
        }

        internal static string Payer {
            get {
                return ResourceManager.GetString("Payer", resourceCulture);
            }
        }

        internal static string PayForOrder {
            get {
                return ResourceManager.GetString("PayForOrder", resourceCulture);
            }
        }

        internal static string PaySubscription {
            get {
                return ResourceManager.GetString("PaySubscription", resourceCulture);
            }
        }

        internal static string PayUp {
            get {
                return ResourceManager.GetString("PayUp", resourceCulture);
            }
        }

        internal static string PDFViewer {
            get {
                return ResourceManager.GetString("PDFViewer", resourceCulture);
            }
        }

        internal static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }

        internal static string Personal {
            get {
                return ResourceManager.GetString("Personal", resourceCulture);
            }
        }

        internal static string PersonalInformationSaved {
            get {
                return ResourceManager.GetString("PersonalInformationSaved", resourceCulture);
            }
        }

        internal static string PleaseDontUnplug {
            get {
                return ResourceManager.GetString("PleaseDontUnplug", resourceCulture);
            }
        }

        internal static string PoweredBy {
            get {
                return ResourceManager.GetString("PoweredBy", resourceCulture);
            }
        }

        internal static string PowerInput {
            get {
                return ResourceManager.GetString("PowerInput", resourceCulture);
            }
        }

        internal static string PreparingShopItems {
            get {
                return ResourceManager.GetString("PreparingShopItems", resourceCulture);
            }
        }

        internal static string PrivacyPolicy {
            get {
                return ResourceManager.GetString("PrivacyPolicy", resourceCulture);
            }
        }

        internal static string ProcessingYourOrder {
            get {
                return ResourceManager.GetString("ProcessingYourOrder", resourceCulture);
            }
        }

        internal static string Products {
            get {
                return ResourceManager.GetString("Products", resourceCulture);
            }
        }

        internal static string ProfileInformation {
            get {
                return ResourceManager.GetString("ProfileInformation", resourceCulture);
            }
        }

        internal static string Promocode {
            get {
                return ResourceManager.GetString("Promocode", resourceCulture);
            }
        }

        internal static string PromocodeDiscount {
            get {
                return ResourceManager.GetString("PromocodeDiscount", resourceCulture);
            }
        }

        internal static string PurchaseSubscription {
            get {
                return ResourceManager.GetString("PurchaseSubscription", resourceCulture);
            }
        }

        internal static string Quants {
            get {
                return ResourceManager.GetString("Quants", resourceCulture);
            }
        }

        internal static string QuantsBalance {
            get {
                return ResourceManager.GetString("QuantsBalance", resourceCulture);
            }
        }

        internal static string ReadyToWork {
            get {
                return ResourceManager.GetString("ReadyToWork", resourceCulture);
            }
        }

        internal static string ReassignUnavailable {
            get {
                return ResourceManager.GetString("ReassignUnavailable", resourceCulture);
            }
        }

        internal static string ReassignUnavailable_Desc {
            get {
                return ResourceManager.GetString("ReassignUnavailable_Desc", resourceCulture);
            }
        }

        internal static string Reboot {
            get {
                return ResourceManager.GetString("Reboot", resourceCulture);
            }
        }

        internal static string Reconnect {
            get {
                return ResourceManager.GetString("Reconnect", resourceCulture);
            }
        }

        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }

        internal static string RegisterFailed {
            get {
                return ResourceManager.GetString("RegisterFailed", resourceCulture);
            }
        }

        internal static string RegisterFailedNotFound {
            get {
                return ResourceManager.GetString("RegisterFailedNotFound", resourceCulture);
            }
        }

        internal static string RememberMe {
            get {
                return ResourceManager.GetString("RememberMe", resourceCulture);
            }
        }

        internal static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }

        internal static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }

        internal static string Repair {
            get {
                return ResourceManager.GetString("Repair", resourceCulture);
            }
        }

        internal static string RepeatPassword {
            get {
                return ResourceManager.GetString("RepeatPassword", resourceCulture);
            }
        }

        internal static string Resend {
            get {
                return ResourceManager.GetString("Resend", resourceCulture);
            }
        }

        internal static string ResendNewData {
            get {
                return ResourceManager.GetString("ResendNewData", resourceCulture);
            }
        }

        internal static string ResetPassword {
            get {
                return ResourceManager.GetString("ResetPassword", resourceCulture);
            }
        }

        internal static string ResidenceDeliveryAddress {
            get {
                return ResourceManager.GetString("ResidenceDeliveryAddress", resourceCulture);
            }
        }

        internal static string Resubscribe {
            get {
                return ResourceManager.GetString("Resubscribe", resourceCulture);
            }
        }

        internal static string RoutineInProgress {
            get {
                return ResourceManager.GetString("RoutineInProgress", resourceCulture);
            }
        }

        internal static string RoutineIsLocked {
            get {
                return ResourceManager.GetString("RoutineIsLocked", resourceCulture);
            }
        }

        internal static string Routines {
            get {
                return ResourceManager.GetString("Routines", resourceCulture);
            }
        }

        internal static string RunPrice {
            get {
                return ResourceManager.GetString("RunPrice", resourceCulture);
            }
        }

        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        internal static string SaveContinue {
            get {
                return ResourceManager.GetString("SaveContinue", resourceCulture);
            }
        }

        internal static string ScheduledToCancelOn {
            get {
                return ResourceManager.GetString("ScheduledToCancelOn", resourceCulture);
            }
        }

        internal static string SearchingDevices {
            get {
                return ResourceManager.GetString("SearchingDevices", resourceCulture);
            }
        }

        internal static string SearchingForParts {
            get {
                return ResourceManager.GetString("SearchingForParts", resourceCulture);
            }
        }

        internal static string second {
            get {
                return ResourceManager.GetString("second", resourceCulture);
            }
        }

        internal static string seconds {
            get {
                return ResourceManager.GetString("seconds", resourceCulture);
            }
        }

        internal static string SeeAllSupportedModels {
            get {
                return ResourceManager.GetString("SeeAllSupportedModels", resourceCulture);
            }
        }

        internal static string SelectConnectedPart {
            get {
                return ResourceManager.GetString("SelectConnectedPart", resourceCulture);
            }
        }

        internal static string SendCode {
            get {
                return ResourceManager.GetString("SendCode", resourceCulture);
            }
        }

        internal static string SendFeedback {
            get {
                return ResourceManager.GetString("SendFeedback", resourceCulture);
            }
        }

        internal static string SendingFeedback {
            get {
                return ResourceManager.GetString("SendingFeedback", resourceCulture);
            }
        }

        internal static string Shipping {
            get {
                return ResourceManager.GetString("Shipping", resourceCulture);
            }
        }

        internal static string Shop {
            get {
                return ResourceManager.GetString("Shop", resourceCulture);
            }
        }

        internal static string ShortName {
            get {
                return ResourceManager.GetString("ShortName", resourceCulture);
            }
        }

        internal static string ShortTitle {
            get {
                return ResourceManager.GetString("ShortTitle", resourceCulture);
            }
        }

        internal static string ShortTitleIssue {
            get {
                return ResourceManager.GetString("ShortTitleIssue", resourceCulture);
            }
        }

        internal static string ShortTitlePlaceholder {
            get {
                return ResourceManager.GetString("ShortTitlePlaceholder", resourceCulture);
            }
        }

        internal static string SignUp {
            get {
                return ResourceManager.GetString("SignUp", resourceCulture);
            }
        }

        internal static string SomethingWentWrong {
            get {
                return ResourceManager.GetString("SomethingWentWrong", resourceCulture);
            }
        }

        internal static string SomethingWentWrongOrder {
            get {
                return ResourceManager.GetString("SomethingWentWrongOrder", resourceCulture);
            }
        }

        internal static string Stable {
            get {
                return ResourceManager.GetString("Stable", resourceCulture);
            }
        }

        internal static string StartEntering {
            get {
                return ResourceManager.GetString("StartEntering", resourceCulture);
            }
        }

        internal static string StartWorking {
            get {
                return ResourceManager.GetString("StartWorking", resourceCulture);
            }
        }

        internal static string StatusWithDots {
            get {
                return ResourceManager.GetString("StatusWithDots", resourceCulture);
            }
        }

        internal static string String28 {
            get {
                return ResourceManager.GetString("String28", resourceCulture);
            }
        }

        internal static string String4 {
            get {
                return ResourceManager.GetString("String4", resourceCulture);
            }
        }

        internal static string String42 {
            get {
                return ResourceManager.GetString("String42", resourceCulture);
            }
        }

        internal static string String49 {
            get {
                return ResourceManager.GetString("String49", resourceCulture);
            }
        }

        internal static string String5 {
            get {
                return ResourceManager.GetString("String5", resourceCulture);
            }
        }

        internal static string String6 {
            get {
                return ResourceManager.GetString("String6", resourceCulture);
            }
        }

        internal static string String67 {
            get {
                return ResourceManager.GetString("String67", resourceCulture);
            }
        }

        internal static string String68 {
            get {
                return ResourceManager.GetString("String68", resourceCulture);
            }
        }

        internal static string String72 {
            get {
                return ResourceManager.GetString("String72", resourceCulture);
            }
        }

        internal static string String73 {
            get {
                return ResourceManager.GetString("String73", resourceCulture);
            }
        }

        internal static string String8 {
            get {
                return ResourceManager.GetString("String8", resourceCulture);
            }
        }

        internal static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }

        internal static string SubscribeFor {
            get {
                return ResourceManager.GetString("SubscribeFor", resourceCulture);
            }
        }

        internal static string Subscription {
            get {
                return ResourceManager.GetString("Subscription", resourceCulture);
            }
        }

        internal static string SubscriptionManagedVia {
            get {
                return ResourceManager.GetString("SubscriptionManagedVia", resourceCulture);
            }
        }

        internal static string Subscriptions {
            get {
                return ResourceManager.GetString("Subscriptions", resourceCulture);
            }
        }

        internal static string SubTotal {
            get {
                return ResourceManager.GetString("SubTotal", resourceCulture);
            }
        }

        internal static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }

        internal static string SuccessfullyConnected {
            get {
                return ResourceManager.GetString("SuccessfullyConnected", resourceCulture);
            }
        }

        internal static string Tax {
            get {
                return ResourceManager.GetString("Tax", resourceCulture);
            }
        }

        internal static string ThankYou {
            get {
                return ResourceManager.GetString("ThankYou", resourceCulture);
            }
        }

        internal static string ThankYouDesc {
            get {
                return ResourceManager.GetString("ThankYouDesc", resourceCulture);
            }
        }

        internal static string Till {
            get {
                return ResourceManager.GetString("Till", resourceCulture);
            }
        }

        internal static string ToBePaidTill {
            get {
                return ResourceManager.GetString("ToBePaidTill", resourceCulture);
            }
        }

        internal static string ToMyOrders {
            get {
                return ResourceManager.GetString("ToMyOrders", resourceCulture);
            }
        }

        internal static string ToMySubscriptions {
            get {
                return ResourceManager.GetString("ToMySubscriptions", resourceCulture);
            }
        }

        internal static string TopUpBalance {
            get {
                return ResourceManager.GetString("TopUpBalance", resourceCulture);
            }
        }

        internal static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }

        internal static string TotalExcludingTax {
            get {
                return ResourceManager.GetString("TotalExcludingTax", resourceCulture);
            }
        }

        internal static string TrackingNumber {
            get {
                return ResourceManager.GetString("TrackingNumber", resourceCulture);
            }
        }

        internal static string TrackOrder {
            get {
                return ResourceManager.GetString("TrackOrder", resourceCulture);
            }
        }

        internal static string TryAgain {
            get {
                return ResourceManager.GetString("TryAgain", resourceCulture);
            }
        }

        internal static string TryAgainLater {
            get {
                return ResourceManager.GetString("TryAgainLater", resourceCulture);
            }
        }

        internal static string TurnBluetooth {
            get {
                return ResourceManager.GetString("TurnBluetooth", resourceCulture);
            }
        }

        internal static string UnableDeliverD {
            get {
                return ResourceManager.GetString("UnableDeliverD", resourceCulture);
            }
        }

        internal static string UnableDeliverT {
            get {
                return ResourceManager.GetString("UnableDeliverT", resourceCulture);
            }
        }

        internal static string UnassignDevice {
            get {
                return ResourceManager.GetString("UnassignDevice", resourceCulture);
            }
        }

        internal static string UnassignDevice_Desc {
            get {
                return ResourceManager.GetString("UnassignDevice_Desc", resourceCulture);
            }
        }

        internal static string UnassignDeviceQuestion {
            get {
                return ResourceManager.GetString("UnassignDeviceQuestion", resourceCulture);
            }
        }

        internal static string UnexpectedErrorOccurred {
            get {
                return ResourceManager.GetString("UnexpectedErrorOccurred", resourceCulture);
            }
        }

        internal static string UnfortunatelySubmitYourOrder {
            get {
                return ResourceManager.GetString("UnfortunatelySubmitYourOrder", resourceCulture);
            }
        }

        internal static string UnlockNow {
            get {
                return ResourceManager.GetString("UnlockNow", resourceCulture);
            }
        }

        internal static string UpdateAppRequired {
            get {
                return ResourceManager.GetString("UpdateAppRequired", resourceCulture);
            }
        }

        internal static string UpdateAvailable {
            get {
                return ResourceManager.GetString("UpdateAvailable", resourceCulture);
            }
        }

        internal static string UpdateFirmware {
            get {
                return ResourceManager.GetString("UpdateFirmware", resourceCulture);
            }
        }

        internal static string UpdateNow {
            get {
                return ResourceManager.GetString("UpdateNow", resourceCulture);
            }
        }

        internal static string UpdatesSuccessfullyInstalled {
            get {
                return ResourceManager.GetString("UpdatesSuccessfullyInstalled", resourceCulture);
            }
        }

        internal static string UseDevice {
            get {
                return ResourceManager.GetString("UseDevice", resourceCulture);
            }
        }

        internal static string UserAccountIncomplete {
            get {
                return ResourceManager.GetString("UserAccountIncomplete", resourceCulture);
            }
        }

        internal static string UserAlreadyHasDevice {
            get {
                return ResourceManager.GetString("UserAlreadyHasDevice", resourceCulture);
            }
        }

        internal static string ValidationFailed {
            get {
                return ResourceManager.GetString("ValidationFailed", resourceCulture);
            }
        }

        internal static string VatIsNotValid {
            get {
                return ResourceManager.GetString("VatIsNotValid", resourceCulture);
            }
        }

        internal static string VatIsNotValid2 {
            get {
                return ResourceManager.GetString("VatIsNotValid2", resourceCulture);
            }
        }

        internal static string VATNoIncluded {
            get {
                return ResourceManager.GetString("VATNoIncluded", resourceCulture);
            }
        }

        internal static string VATNoIncludedCalc {
            get {
                return ResourceManager.GetString("VATNoIncludedCalc", resourceCulture);
            }
        }

        internal static string VATNoIncludedValue {
            get {
                return ResourceManager.GetString("VATNoIncludedValue", resourceCulture);
            }
        }

        internal static string VATNumber {
            get {
                return ResourceManager.GetString("VATNumber", resourceCulture);
            }
        }

        internal static string VatWarningMessage {
            get {
                return ResourceManager.GetString("VatWarningMessage", resourceCulture);
            }
        }

        internal static string Verification {
            get {
                return ResourceManager.GetString("Verification", resourceCulture);
            }
        }

        internal static string VerifyYouEmail {
            get {
                return ResourceManager.GetString("VerifyYouEmail", resourceCulture);
            }
        }

        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }

        internal static string VersionApp {
            get {
                return ResourceManager.GetString("VersionApp", resourceCulture);
            }
        }

        internal static string ViewSubscriptions {
            get {
                return ResourceManager.GetString("ViewSubscriptions", resourceCulture);
            }
        }

        internal static string VisitChoseBrands {
            get {
                return ResourceManager.GetString("VisitChoseBrands", resourceCulture);
            }
        }

        internal static string VisitChoseShopItems {
            get {
                return ResourceManager.GetString("VisitChoseShopItems", resourceCulture);
            }
        }

        internal static string VisitShop {
            get {
                return ResourceManager.GetString("VisitShop", resourceCulture);
            }
        }

        internal static string WaitingPayment {
            get {
                return ResourceManager.GetString("WaitingPayment", resourceCulture);
            }
        }

        internal static string WantToLeave {
            get {
                return ResourceManager.GetString("WantToLeave", resourceCulture);
            }
        }

        internal static string week {
            get {
                return ResourceManager.GetString("week", resourceCulture);
            }
        }

        internal static string weeks {
            get {
                return ResourceManager.GetString("weeks", resourceCulture);
            }
        }

        internal static string WeFixed {
            get {
                return ResourceManager.GetString("WeFixed", resourceCulture);
            }
        }

        internal static string Weight {
            get {
                return ResourceManager.GetString("Weight", resourceCulture);
            }
        }

        internal static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }

        internal static string WelcomeDesc {
            get {
                return ResourceManager.GetString("WelcomeDesc", resourceCulture);
            }
        }

        internal static string WeSuccessfullyProcessedOrder {
            get {
                return ResourceManager.GetString("WeSuccessfullyProcessedOrder", resourceCulture);
            }
        }

        internal static string WhatQuants {
            get {
                return ResourceManager.GetString("WhatQuants", resourceCulture);
            }
        }

        internal static string WhatQuantsDesc1 {
            get {
                return ResourceManager.GetString("WhatQuantsDesc1", resourceCulture);
            }
        }

        internal static string WhatQuantsDesc2 {
            get {
                return ResourceManager.GetString("WhatQuantsDesc2", resourceCulture);
            }
        }

        internal static string year {
            get {
                return ResourceManager.GetString("year", resourceCulture);
            }
        }

        internal static string years {
            get {
                return ResourceManager.GetString("years", resourceCulture);
            }
        }

        internal static string YouAreWelcome {
            get {
                return ResourceManager.GetString("YouAreWelcome", resourceCulture);
            }
        }

        internal static string YourAccountNowVerified {
            get {
                return ResourceManager.GetString("YourAccountNowVerified", resourceCulture);
            }
        }

        internal static string YourFirmwareUpToDate {
            get {
                return ResourceManager.GetString("YourFirmwareUpToDate", resourceCulture);
            }
        }

        internal static string YourProfile {
            get {
                return ResourceManager.GetString("YourProfile", resourceCulture);
            }
        }

        internal static string YouWillReturn {
            get {
                return ResourceManager.GetString("YouWillReturn", resourceCulture);
            }
        }

        internal static string ZipCode {
            get {
                return ResourceManager.GetString("ZipCode", resourceCulture);
            }
        }

        internal static string ZipCodePlaceholder {
            get {
                return ResourceManager.GetString("ZipCodePlaceholder", resourceCulture);
            }
        }
    }
}
