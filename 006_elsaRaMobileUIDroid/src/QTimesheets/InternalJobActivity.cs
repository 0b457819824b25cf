/*
 * Hosts the internal job screen: it obtains a shared controller through a tagged task fragment,
 * attaches the job fragment once, and loads a job when a key arrives in the launching intent. The
 * controller is created and initialized only when the task fragment holds none, and later activity
 * instances reuse that one. Back, Up and resume all act on the controller's state, and its
 * messages are shown as dialogs while this activity is subscribed.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    [Activity(Label = "@string/InternalJob", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class InternalJobActivity : ActivityBase, IFragmentActivity
    {
        public const string InternalJobFragmentTag = "InternalJobFragment";
        /// <summary>
        /// Intent extra name for the key of the job to open. OnResume reads it and then removes it.
        /// </summary>
        public const string InternalJobKeyKey = "JobKey";

        private InternalJobTaskFragment taskFragment;
        private InternalJobController controller;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Up always resets the controller before closing, whatever the form state.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.controller.Reset();
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void InitializeFragment(Android.App.Fragment fragment)
        {
            // Only InternalJobFragment receives the controller. Any other fragment type is
            // ignored.
            if (fragment is InternalJobFragment)
            {
                ((InternalJobFragment)fragment).Init(this.controller);
            }
        }

        public override void OnBackPressed()
        {
            var finish = false;
            // Closes only from the initial state or when a job key is set. In any other state,
            // back only resets the controller and the screen stays open.
            if (controller.State.State == InternalJobFormState.StateEnum.Intitial || !String.IsNullOrEmpty(controller.State.JobKey)) finish = true;
            controller.Reset();
            if (finish) Finish();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<InternalJobTaskFragment>(FragmentManager, "InternalJobTaskFragment");

            // A controller stored on the task fragment is reused instead of being created and
            // initialized again.
            if (this.taskFragment.Controller == null)
            {
                this.controller = new InternalJobController(Session, new ImageLoader(Session, this));
                this.controller.Initialize();
                this.taskFragment.Controller = this.controller;
            }
            else
            {
                this.controller = this.taskFragment.Controller;
            }

            this.controller.ShowMessage += this.controller_ShowMessage;

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupFragment();

            if (Session.MobileSystemOptions.CaptureSignatureLocations)
            {
                UpdateLocation = true;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            var jobKey = this.Intent.GetStringExtra(InternalJobKeyKey);
            // Removing the key means a later resume does not reload the same job. Those resumes
            // only re-raise the form state.
            this.Intent.RemoveExtra(InternalJobKeyKey);
            if (!String.IsNullOrEmpty(jobKey))
            {
                this.controller.LoadJob(jobKey);
            }
            else
            {
                controller.RaiseFormStateChanged();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The controller can live on in the task fragment, so the handler is detached to stop
            // it calling this activity.
            if (this.controller != null)
            {
                this.controller.ShowMessage -= this.controller_ShowMessage;
            }
        }


        private void SetupFragment()
        {
            var fragment = this.FragmentManager.FindFragmentByTag(InternalJobFragmentTag);
            // The fragment is added only when none with this tag exists, so no duplicate is
            // stacked over the content.
            if (fragment == null)
            {
                fragment = new InternalJobFragment();
                var transaction = this.FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, fragment, InternalJobFragmentTag);
                transaction.Commit();
            }
        }

        private void controller_ShowMessage(object sender, elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgs e)
        {
            DialogHelper.ShowMessage(this, e);
        }
    }
}
