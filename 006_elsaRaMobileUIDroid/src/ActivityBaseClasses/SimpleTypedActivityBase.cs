/*
 * Activity base that keeps its controller in a tagged task fragment. On create, it reuses the
 * controller that fragment already holds, or builds one and stores it there. The Home button
 * finishes the activity.
 */
using Android.App;
using Android.OS;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    using elsaRa.Mobile.UI.Droid.Support;

    internal abstract class SimpleTypedActivityBase<TController> : MVVMActivityBase
    {
        protected TaskFragmentWrapper<TController> taskFragment;
        protected TController controller;

        protected abstract string TaskFragmentTag { get; }
        protected abstract TController BuildNewController();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The lambda wraps the fragment that GetFragment supplies, so the controller can be
            // read and written through the wrapper.
            taskFragment = TaskFragment.GetFragment(FragmentManager, TaskFragmentTag, (a) => new TaskFragmentWrapper<TController>(a));

            // A null controller means nothing is stored yet. A held controller is reused as is, so
            // state kept on it carries over to this activity instance.
            if (taskFragment.Controller == null)
            {
                controller = BuildNewController();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Finish closes this screen directly; nothing is navigated up.
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
