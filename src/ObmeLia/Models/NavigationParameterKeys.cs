/*
 * Names the keys for navigation parameters; nameof makes each value equal its field name, so
 * Device holds "Device". Being static readonly, not const, they cannot serve as attribute
 * arguments.
 */
namespace ObmeLia.Models;

public static class NavigationParameterKeys
{
    public static readonly string Device = nameof(Device);
    public static readonly string VerifyEmail = nameof(VerifyEmail);
    public static readonly string PartModel = nameof(PartModel);
    public static readonly string CarModel = nameof(CarModel);
    public static readonly string SelectedDrive = nameof(SelectedDrive);
    public static readonly string SelectedDriveId = nameof(SelectedDriveId);
    public static readonly string ProductModel = nameof(ProductModel);
}
