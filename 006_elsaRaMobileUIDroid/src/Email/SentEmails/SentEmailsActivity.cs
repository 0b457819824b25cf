/*
 * Hosts the sent-emails list in a single SentEmailsFragment, with a SentEmailsController built
 * from the session. The Refresh menu item reloads the list through the controller. While the
 * activity lives it listens for the controller's EndDateBeforeStartDate event and shows a warning
 * dialog. The handler is removed in OnDestroy before the base teardown runs.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.SentEmails;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Email.SentEmails
{
    [Activity(Label = "@string/SentEmails", WindowSoftInputMode = SoftInput.AdjustResize)]
    class SentEmailsActivity : ActivityBaseClasses.MVVMSingleFragmentActivityBase<SentEmailsController>
    {
        #region Options Menu

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.sent_filter_options_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Reloads through the controller; the fragment is expected to show the new data.
                case Resource.Id.refreshList:
                    controller.LoadList();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        #endregion
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Relies on base.OnCreate having created the controller; the handler is removed again
            // in OnDestroy.
            controller.EndDateBeforeStartDate += ControllerOnEndDateBeforeStartDate;
         
        }

        public void InitializeFragment(Fragment fragment)
        {
            // Any other fragment type is left uninitialized.
            if (fragment is SentEmailsFragment)
            {
                ((SentEmailsFragment)fragment).Init(controller);
            }
        }

        protected override string FragmentTag
        {
            get {return "SentEmailsFragment";}
        }

        protected override Func<Fragment> FragmentConstructor
        {
            get { return () => new SentEmailsFragment(); }
        }

        protected override SentEmailsController BuildNewController()
        {
            return new SentEmailsController(Session);
        }

        private void ControllerOnEndDateBeforeStartDate(object sender, EventArgs e)
        {
            // The warning has an empty title and uses the localized end-before-start message as
            // its body.
            DialogHelper.ShowWarning(this, string.Empty, this.Resources.GetString(Resource.String.client_received_email_error_end_before_start_body));
        }

        protected override void OnDestroy()
        {
            // The controller may not exist if creation failed before it was built.
            if (controller != null)
            {
                controller.EndDateBeforeStartDate -= ControllerOnEndDateBeforeStartDate;
            }
            base.OnDestroy();
        }
    }
}
