/*
 * Abstract subclass of MAUI's BasePlatformPermission that adds no members.
 */
namespace ObmeLia.Services.Permissions;

public abstract class BlePermission : Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission
{
}
