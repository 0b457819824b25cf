/*
 * Holds two shared constants: the string key RemoveItemKey and the request code
 * DetailsRequestCode, set to 1.
 */
using Android.Content;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Support
{
    class GenericBaseKeys
    {
        public const string RemoveItemKey = "RemoveItemKey";
        public const int DetailsRequestCode = 1;
    }
}
