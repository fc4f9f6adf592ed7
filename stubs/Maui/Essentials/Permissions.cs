// Stand-in for Essentials' Permissions: on the desktop every permission the app asks for is granted.
namespace Microsoft.Maui.ApplicationModel;

public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted, Limited }

public static class Permissions
{
    public abstract class BasePermission
    {
        /// <summary>
        /// Always Granted here, unlike MAUI, where the platform's answer may be denied.
        /// </summary>
        public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
        public virtual Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
    }

    public abstract class BasePlatformPermission : BasePermission { }

    public class StorageRead : BasePlatformPermission { }

    public class StorageWrite : BasePlatformPermission { }

    public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();

    public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
}
