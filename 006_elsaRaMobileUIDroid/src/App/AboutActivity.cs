/*
 * Builds an empty AboutFormState, lets AboutController fill it, and writes each value into its
 * label.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.FormState;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.App
{
    /// <summary>
    /// The About tile: the server, user, depot, product and the app and service versions of the
    /// current session, as AboutController fills them in.
    /// </summary>
    [Activity(Label = "@string/About")]
    class AboutActivity : ActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.About);

            var formState = new AboutFormState();
            // The controller is built only for its effect on formState and is then dropped. The
            // labels read formState right after, so the constructor has to fill it.
            new AboutController(Session, formState);

            // The prefixes are fixed English text. A null value leaves only the prefix, for
            // example "Server: ".
            FindViewById<TextView>(Resource.Id.txtAboutServer).Text = "Server: " + formState.Server;
            FindViewById<TextView>(Resource.Id.txtAboutUsername).Text = "User: " + formState.Username;
            FindViewById<TextView>(Resource.Id.txtAboutDepot).Text = "Depot: " + formState.Depot;
            FindViewById<TextView>(Resource.Id.txtAboutAppVersion).Text = "App version: " + formState.AppVersion;
            FindViewById<TextView>(Resource.Id.txtAboutServiceVersion).Text = "Service version: " + formState.ServiceVersion;
            FindViewById<TextView>(Resource.Id.txtAboutProductType).Text = formState.ProductType;
        }
    }
}
