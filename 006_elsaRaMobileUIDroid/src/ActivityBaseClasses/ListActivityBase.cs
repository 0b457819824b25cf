/*
 * Base for list screens that need a live session: OnCreate throws SessionLostException when none
 * exists, and the title follows the session's Online flag on create and on every resume. OnStart
 * adds a transaction error indicator unless a subclass sets SuppressErrorIndicator. Both the Home
 * button and Back call the ProcessExit hook first.
 */
using System;

using Android.App;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.Core;

using SessionLocator = elsaRa.Mobile.Core.SessionLocator;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    internal interface IHasSession
    {
        Session Session { get; }
    }

    [Activity]
    internal abstract class ListActivityBase : ListActivity, IHasSession
    {
        /// <summary>
        /// Set this before OnStart runs to stop the error indicator from being created.
        /// </summary>
        protected bool SuppressErrorIndicator { get; set; }

        public Session Session
        {
            get { return SessionLocator.GetSession(false); }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The check runs after base.OnCreate, so the activity is already partly created when
            // the exception is thrown.
            if (SessionLocator.GetSession(false) == null)
            {
                throw new elsaRaMobile.SessionLostException();
            }

            // The hardware volume keys adjust the music stream while this screen is shown.
            this.VolumeControlStream = Stream.Music;

            this.SetTitle(this.Session.Online);

            this.ListView.Divider = null;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!SuppressErrorIndicator)
            {
                ActivityBaseExtensions.CreateTransactionErrorIndicator(this);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A session can be lost after creation, so a missing one here throws a
            // NullReferenceException named "Session" rather than failing inside the property
            // access.
            var online = (this.Session ?? throw new NullReferenceException("Session")).Online;
            this.SetTitle(online);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ProcessExit();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            ProcessExit();
            // ProcessExit runs before base back handling, which normally finishes the activity.
            base.OnBackPressed();
        }

        protected virtual void ProcessExit()
        {
        }
    }
}
