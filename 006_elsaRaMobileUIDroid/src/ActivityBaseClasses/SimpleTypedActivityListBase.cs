/*
 * List-screen counterpart of SimpleTypedActivityBase. It keeps the session checks of
 * ListActivityBase, gets or builds its controller through a tagged task fragment, turns on the
 * Home button, and then asks the subclass to bind its adapter.
 */
using Android.App;
using Android.OS;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    using elsaRa.Mobile.UI.Droid.Support;

    internal abstract class SimpleTypedActivityListBase<TController> : ListActivityBase
    {
        protected TaskFragmentWrapper<TController> taskFragment;
        protected TController controller;

        protected abstract string TaskFragmentTag { get; }
        protected abstract TController BuildNewController();

        protected abstract void AssignAdapter();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // base.OnCreate runs first, so the session check has already passed before the
            // controller is resolved.
            taskFragment = TaskFragment.GetFragment<TaskFragmentWrapper<TController>>(this.FragmentManager, TaskFragmentTag, (a) => new TaskFragmentWrapper<TController>(a));

            // The controller is built only when the wrapper holds none; otherwise the stored
            // instance is reused without being rebuilt.
            if (taskFragment.Controller == null)
            {
                controller = BuildNewController();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            // The adapter is assigned last, so subclasses can rely on controller being set when
            // building it.
            AssignAdapter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Home closes the screen with Finish, so ProcessExit is not called on this path,
                // unlike Back.
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
