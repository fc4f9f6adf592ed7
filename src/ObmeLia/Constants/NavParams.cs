/*
 * Defines string keys that tag navigation parameters and back-navigation cases passed between
 * pages. Each key's value equals its member name through nameof, so renaming a member also changes
 * the string it produces.
 */
using System.Text.Json;

namespace ObmeLia.Constants;

/// <summary>
/// As const fields, these keys are copied into calling code at compile time, and two pages match on
/// a parameter only when both use the same member.
/// </summary>
public class NavParams
{
    public const string LoginBack = nameof(LoginBack);
    public const string PDFViewerBack = nameof(PDFViewerBack);
    public const string SignUp = nameof(SignUp);
    public const string ResetPass = nameof(ResetPass);
    public const string CreateNewPass = nameof(CreateNewPass);
    public const string ActivateUser = nameof(ActivateUser);
    public const string DisconnectOldApp = nameof(DisconnectOldApp);
    public const string BuyQuants = nameof(BuyQuants);
    public const string OrderModel = nameof(OrderModel);
    public const string ProductModel = nameof(ProductModel);
    public const string DriveDetails = nameof(DriveDetails);
    public const string CarModelDetails = nameof(CarModelDetails);
    public const string Routines = nameof(Routines);
    public const string RoutineDetails = nameof(RoutineDetails);
    public const string FirmwareUpdate = nameof(FirmwareUpdate);
    public const string MyOrders = nameof(MyOrders);
    public const string MySubscriptions = nameof(MySubscriptions);
    public const string BuyDrive = nameof(BuyDrive);
    public const string Cart = nameof(Cart);
    public const string Connect = nameof(Connect);
    public const string ReConnect = nameof(ReConnect);
    public const string AddressDetails = nameof(AddressDetails);
    public const string Disconnect = nameof(Disconnect);
    public const string PdfView = nameof(PdfView);
    public const string DriveInformation = nameof(DriveInformation);
    public const string ServerOrder = nameof(ServerOrder);
    /// <summary>
    /// The firmware update and routine details keys come in pairs, one for a plain return and one
    /// for an error return, so the receiving page can branch on which key arrives.
    /// </summary>
    public const string FirmwareUpdateBack = nameof(FirmwareUpdateBack);
    public const string FirmwareUpdateErrorBack= nameof(FirmwareUpdateErrorBack);
    public const string RoutineDetailsBack = nameof(RoutineDetailsBack);
    public const string RoutineDetailsErrorBack = nameof(RoutineDetailsErrorBack);
    public const string ProfileWelcomeBack = nameof(ProfileWelcomeBack);
}
