/*
 * Defines a Xamarin.Essentials permission that asks Android for external storage read and write
 * together at runtime, so one request covers both.
 */
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.UI.Droid.PermissionHelpers
{
    public class ReadWriteStoragePermission : Xamarin.Essentials.Permissions.BasePlatformPermission
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
            new List<(string androidPermission, bool isRuntime)>
            {
                (Android.Manifest.Permission.ReadExternalStorage, true),
                (Android.Manifest.Permission.WriteExternalStorage, true)
            }.ToArray();

    }
}
