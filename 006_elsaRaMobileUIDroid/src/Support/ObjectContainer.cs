/*
 * Boxes any managed object in a Java.Lang.Object so it fits where Android APIs expect one.
 */
using Android.OS;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class ObjectContainer : Java.Lang.Object
    {
        public ObjectContainer (object o)
        {
            Object = o;
        }

        public object Object { get; set; }
    }
}
