/*
 * Hosts the change-container screen. It takes the controller stored on a
 * ChangeContainerTaskFragment, or builds a new one from the session when none is stored, and
 * passes it to a ChangeContainerFragment shown in the content view. Values from the intent are
 * handed to the task fragment on resume, controller messages appear as dialogs, and leaving the
 * screen resets the controller.
 */
using Android.App;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.Allocations;
using elsaRa.Mobile.AppBusinessServices.Allocations.Container;
using elsaRa.Mobile.Core.Allocation;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Allocation.ChangeContainer
{
    [Activity(Label = "@string/ChangeContainer", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class ChangeContainerActivity : ActivityBase, IFragmentActivity
    {
        public const string ContNoKey = "ContNo";
        public const string ContainerKey = "Container";

        /// <summary>
        /// Found by tag in OnCreate; it holds the controller between activity instances and runs
        /// the initial setup.
        /// </summary>
        private ChangeContainerTaskFragment taskFragment;
        private ChangeContainerController controller;
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up navigation resets the controller before finishing, as back navigation does.
                controller.Reset();
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Only a ChangeContainerFragment receives the controller; fragments of any other type are
        /// ignored.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is ChangeContainerFragment)
            {
                ((ChangeContainerFragment)fragment).Init(controller);
            }
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            controller.Reset();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            taskFragment = TaskFragment.GetFragment<ChangeContainerTaskFragment>(FragmentManager, "ChangeContainerTaskFragment");

            // A new controller is built and stored only when the task fragment holds none;
            // otherwise the stored one is reused.
            if (taskFragment.Controller == null)
            {
                var contNo = Intent.GetStringExtra(ContNoKey);
                var container = Intent.GetStringExtra(ContainerKey);
                var contractHelper = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
                var textManager = new ChangeContainerTextManager(Session);
                controller = new ChangeContainerController(Session, contractHelper, textManager);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // The handler is attached on each creation and removed in OnDestroy, so a reused
            // controller keeps no handler from a destroyed activity.
            controller.ShowMessage += controller_ShowMessage;

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetupFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();
            DoInitialSetup();
            // Setup runs first, so the raised state comes after any intent values have reached the
            // task fragment.
            controller.RaiseFormStateChanged();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.ShowMessage -= controller_ShowMessage;
            }
        }


        private void DoInitialSetup()
        {
            var contNo = Intent.GetStringExtra(ContNoKey);
            var container = Intent.GetStringExtra(ContainerKey);
            // The extras are removed after use, so later resumes skip setup. Without ContNo, setup
            // is skipped even if Container is set.
            if (contNo != null)
            {
                taskFragment.DoInitialSetup(contNo, container);
                Intent.RemoveExtra(ContNoKey);
                Intent.RemoveExtra(ContainerKey);
            }
        }

        private void SetupFragment()
        {
            var fragment = FragmentManager.FindFragmentByTag("ChangeContainerFragment");

            // Adding only when no fragment has this tag keeps a recreated activity from stacking a
            // second copy.
            if (fragment == null)
            {
                fragment = new ChangeContainerFragment();
                var tx = FragmentManager.BeginTransaction();
                tx.Add(Android.Resource.Id.Content, fragment, "ChangeContainerFragment");
                tx.Commit();
            }
        }

        private void controller_ShowMessage(object sender, AppBusinessServices.EventArgClasses.ShowMessageEventArgs e)
        {
            // Whatever thread raises the event, the dialog is shown on the UI thread.
            RunOnUiThread(() =>
                {
                    DialogHelper.ShowMessage(this, Title, e);
                });
        }
    }
}
