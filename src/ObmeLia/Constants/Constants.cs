/*
 * Holds the app's static settings: Bluetooth service and characteristic identifiers for two device
 * generations, text and attachment limits, timeouts, user-facing error texts, web addresses, and a
 * nested set of readable page labels. All values are set when the type is first used. The integer,
 * string and address fields are plain statics rather than constants, so other code can reassign
 * them. The class is partial, so other declarations may add members to it.
 */
using System;

namespace ObmeLia.Constants;

public static partial class Constants
{
    /// <summary>
    /// Older devices use one characteristic inside one service, so the same pair serves both
    /// reading and writing.
    /// </summary>
    public static readonly Guid OldDeviceServiceUDID = Guid.Parse("0000FFE0-0000-1000-8000-00805F9B34FB");
    public static readonly Guid OldDeviceCharacteristicUDID = Guid.Parse("0000FFE1-0000-1000-8000-00805F9B34FB");
    /// <summary>
    /// Newer devices split traffic: notifications come from a characteristic in a service parsed
    /// from the same string as the older service, while writes go to the separate service and
    /// characteristic below.
    /// </summary>
    public static readonly Guid NewDeviceServiceNotifyUDID = Guid.Parse("0000FFE0-0000-1000-8000-00805F9B34FB");
	public static readonly Guid NewDeviceCharacteristicNotifyUDID = Guid.Parse("0000FFE4-0000-1000-8000-00805F9B34FB");
    public static readonly Guid NewDeviceServiceWriteUDID = Guid.Parse("0000FFE5-0000-1000-8000-00805F9B34FB");
	public static readonly Guid NewDeviceCharacteristicWriteUDID = Guid.Parse("0000FFE9-0000-1000-8000-00805F9B34FB");

	public static int MaxHelpTitleChars = 250;
	public static int MaxHelpFeedbackChars = 500;
    public static int ResendNewCodeTime = 10;
    public static int ConnectionTimeout = 20;
    public static int MaxRoutineDescriptionsCount = 4;
	public static int MaxAttachFilesCount = 5;

	public static string ForgotCodeMessage = "Verification code is not sent or invalid";
    public static string CannotChangePassMessage = "Cannot change a password";

    public static string InstallWindowsAppURL = "https://downloads.vendor.example/EldeTraSetup.exe";
	/// <summary>
	/// Read from the OBMELIA_API_URL environment variable at type initialization, falling back to
	/// the default only when the variable is unset; a set but empty value is kept.
	/// </summary>
	public static string VendorApiURL = Environment.GetEnvironmentVariable("OBMELIA_API_URL") ?? "https://vendor.example/api";
	/// <summary>
	/// Built by concatenation during type initialization, after VendorApiURL because it appears
	/// earlier in this file, so reassigning VendorApiURL later leaves these two addresses
	/// unchanged; each keeps a {0} placeholder for string.Format.
	/// </summary>
	public static string PartModelPDFURL = VendorApiURL + "/part-model/{0}/manual";
	public static string DeviceImageURL = VendorApiURL + "/product/device-kit-image/{0}";
    public static string ContactUsURL = "https://vendor.example/support";
    public static string TermsAndConditionsURL = "https://vendor.example/terms-and-conditions";
    public static string DeleteAccountURL = "https://vendor.example/remove-user-account";
    public static string CancelGoogleSubURL = "https://play.google.com/store/account/subscriptions?sku={0}&package=com.example.app";

	/// <summary>
	/// Compile-time constant page labels, each naming its route group in parentheses.
	/// </summary>
	public static class NavigateNames
	{
		public const string FromStart = "App starts";
		public const string AccountPage = "Account Page (Account route)";
		public const string EditPasswordPage = "Edit Password Page (Account route)";
		public const string LanguagePage = "Language Page (Account route)";
		public const string MyOrdersPage = "My Orders Page (Account route)";
		public const string MySubscriptionsPage = "My Subscriptions Page (Account route)";
		public const string OrderDetailsPage = "Order Details Page (Account route)";
		public const string PersonalPage = "Personal Page (Account route)";
		public const string ProductDetailsPage = "Product Details Page (Account route)";
		public const string CarModelDetailsPage = "CarModel Details Page (Devices route)";
		public const string DriveDetailsPage = "Device Details Page (Devices route)";
		public const string DriveInformationPage = "Device Information Page (Devices route)";
		public const string DrivesPage = "Devices Page (Devices route)";
		public const string FirmwareUpdatePage = "Firmware Update Page (Devices route)";
		public const string RoutineDetailsPage = "Routine Details Page (Devices route)";
		public const string RoutinesPage = "Routines Page (Devices route)";
		public const string SearchPartNumberPage = "Search PartNumber Page (Devices route)";
		public const string BuyProductDetailsPage = "Buy Product Details Page (Shop route)";
		public const string CartPage = "Cart Page (Shop route)";
		public const string CustomerInformationPage = "Customer Information Page (Shop route)";
		public const string OrderPage = "Order Page (Shop route)";
		public const string ShopPage = "Shop Page (Shop route)";
		public const string HelpPage = "Help Page (Help route)";
		public const string LoginPage = "Help Page (Login)";
		public const string PDFPage = "PDF Page (PDF)";
		public const string ProfileWelcomePage = "Profile Welcome Page (Login)";
		public const string ResetPasswordPage = "Reset Password Page (Login)";
		public const string VerifyEmailPage = "Verify Email Page (Login)";
	}
}
