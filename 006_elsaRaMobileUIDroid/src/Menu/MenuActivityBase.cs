/*
 * Base for menu screens that own a controller and a fragment: OnCreate builds the controller and
 * then the fragment, and both the Up button and Back simply close the activity.
 */
using System;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Menu
{
    [Android.App.ActivityAttribute()]
    abstract class MenuActivityBase<TMenuController> :
        ActivityBase
    {
        protected TMenuController controller;
        protected abstract void BuildFragment();
        protected abstract TMenuController BuildController();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Without a session the method returns early, leaving controller unset and no fragment
            // built.
            if (SessionLocator.GetSession(false) == null)
            {
                return;
            }
            // The controller is built first so BuildFragment overrides can already use it.
            controller = BuildController();
            BuildFragment();
            ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override Boolean OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            Finish();
        }
    }
}
