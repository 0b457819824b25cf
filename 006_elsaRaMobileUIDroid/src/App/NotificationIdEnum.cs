/*
 * Explicit, distinct integer values 1 through 11, one per kind of notification event. Because each
 * member has a fixed value, reordering the members does not change any id.
 */
namespace elsaRa.Mobile.UI.Droid.App
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    internal enum NotificationIdEnum
    {
        TransactionFailed = 1,
        TranFailedLostConnection = 2,
        Exception = 3,
        NewMessage = 4,
        SessionEnded = 5,
        VersionMismatch = 6,
        DownloadDataErrors = 7,
        LicenseExpiry = 8,
        DownloadDataComplete = 9,
        Offline = 10,
        LocationService = 11
    }
}
