using Android.App;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Views;
using GalaSoft.MvvmLight.Views;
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
    internal abstract class MVVMActivityBase : GalaSoft.MvvmLight.Views.ActivityBase, IHasSession
    {
        /// <summary>
        /// Created on the first start that needs location and reused afterwards. OnStop stops its
        /// updates.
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

            // The session check runs after base.OnCreate and before the title reads
            // Session.Online.
            if (SessionLocator.GetSession(false) == null) throw new SessionLostException();

            // sets the volume of media to be controlled by the buttons on the side of the phone
            VolumeControlStream = Stream.Music;

            this.SetTitle(Session.Online);
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (SessionLocator.GetSession(false) == null) throw new SessionLostException();

            // Here UpdateLocation alone is enough to start updates. Session.Userlicence must not
            // be null when UpdateLocation is false.
            if (UpdateLocation || Session.Userlicence.CaptureUsersLocation)
            {
                if (locationUpdater == null)
                {
                    locationUpdater = new LocationUpdater();
                }

                locationUpdater.StartUpdates(this, Session);
            }

            // This runs on every start, whether or not location is captured.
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
                // The Up button runs ProcessExit and is consumed, so the base class does no
                // navigation.
                ProcessExit();
                return true;
            }
            
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            ProcessExit();
            base.OnBackPressed();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Stopping here means location updates only run while the activity is visible.
            if (locationUpdater != null)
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

    }
}
