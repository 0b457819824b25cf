/*
 * Base activity that refuses to run without a session, keeps the title's offline suffix in step
 * with Session.Online, runs location updates while the activity is started and sends Back and the
 * Home arrow through the ProcessExit hook. OnCreate and OnStart throw SessionLostException when
 * SessionLocator returns no session. OnStart starts a LocationUpdater that OnStop stops again, so
 * updates run only between start and stop. Permission results go to Xamarin.Essentials as well as
 * to the base class.
 */
using Android.App;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Services;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.UI.Droid.elsaRaMobile;
using Xamarin.Essentials;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    /// <summary>
    /// Base class for elsaRa Activities.
    /// </summary>
    [Activity]
    internal abstract class ActivityBase : Activity, IHasSession
    {
        /// <summary>
        /// Created on the first OnStart that needs location and reused on later starts; it stays
        /// null when capture is never wanted, and OnStop relies on that.
        /// </summary>
        private LocationUpdater locationUpdater;

        /// <summary>
        /// Gets the Session.
        /// </summary>
        public Session Session => SessionLocator.GetSession(false);

        /// <summary>
        /// Location capture will happen if UpdateLocation or user licence CaptureUsersLocation is true.
        /// </summary>
        protected bool UpdateLocation { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The Session property asks SessionLocator again on every read, so a missing session
            // is rejected here before the title is read from it.
            if (Session == null) throw new SessionLostException();

            // sets the volume of media to be controlled by the buttons on the side of the phone
            VolumeControlStream = Stream.Music;

            this.SetTitle(Session.Online);
        }

        protected override void OnStart()
        {
            if (Session == null) throw new SessionLostException();

            base.OnStart();

            // The ?. on Userlicence makes a missing licence count as false, so then only
            // UpdateLocation can turn capture on.
            if (UpdateLocation || Session.Userlicence?.CaptureUsersLocation == true)
            {
                if (locationUpdater == null)
                {
                    locationUpdater = new LocationUpdater();
                }
                locationUpdater.StartUpdates(this, Session);
            }

            this.CreateTransactionErrorIndicator();
        }

        protected override void OnResume()
        {
            base.OnResume();
            this.SetTitle(Session.Online);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Home is consumed here without calling the base handler.
                ProcessExit();
                return true;
            }
            else return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            ProcessExit();
            base.OnBackPressed();
        }

        protected override void OnStop()
        {
            base.OnStop();

             if(locationUpdater != null)
             {
                locationUpdater.StopUpdates();
             }
        }

        /// <summary>
        /// Override to perform proper cleanup when the app is exited.
        /// </summary>
        protected virtual void ProcessExit()
        {
            /* no-op */
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Xamarin.Essentials needs the result to complete its own permission requests.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

    }
}
