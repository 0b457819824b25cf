/*
 * Presents the calendar screen as a portrait-only activity holding a single fragment: it gives its
 * base class the fragment tag, a factory for MyCalendarFragment and a new MyCalendarController
 * built from the session, and later passes that controller into the fragment. Cancelling simply
 * finishes the activity.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.MyCalendar
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "@string/MyCalendar", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class MyCalendarActivity : MVVMSingleFragmentActivityBase<MyCalendarController>
    {
        protected override string FragmentTag
        {
            get
            {
                return "MyCalendarFragment";
            }
        }

        protected override Func<Fragment> FragmentConstructor => () => new MyCalendarFragment();

        protected override MyCalendarController BuildNewController()
        {
            return new MyCalendarController(Session);
        }

        protected override void HandleActivityCancel()
        {
            this.Finish();
        }

        /// <summary>
        /// Only a MyCalendarFragment gets the controller; any other fragment passed in is ignored.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            var myCalendarFragment = fragment as MyCalendarFragment;
            if (myCalendarFragment != null)
            {
                myCalendarFragment.Init(controller);
            }
        }
    }
}
