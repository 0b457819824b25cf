// Stands in for Xamarin.Essentials' Permissions: a desktop asks the user for nothing, so every
// permission reads as granted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static partial class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            /// <summary>
            /// Always Granted here, with no prompt; Xamarin.Essentials reports the platform's real
            /// status, and a request may ask the user.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];
        }

        public class Camera : BasePlatformPermission
        {
        }

        public class StorageRead : BasePlatformPermission
        {
        }

        public class StorageWrite : BasePlatformPermission
        {
        }
    }
}
