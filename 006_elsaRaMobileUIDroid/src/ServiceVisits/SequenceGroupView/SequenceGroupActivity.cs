using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    /// <summary>
    /// One sequence group of the route, opened from the visit list under SequenceGroupKey: its
    /// items (allocate, collect), photos and the customer's signature, which completes the group.
    /// </summary>
    [Activity(Label = "@string/ServiceVisits", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class SequenceGroupActivity : ActivityBase, IFragmentActivity
    {
        public const string SequenceGroupKey = "SequenceGroupKey";
        private const string PhotosFragmentTag = "PhotosFragment";

        private SequenceGroupController controller;
        private TabManager tabManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var taskFragment = TaskFragment.GetFragment<SequenceGroupTaskFragment>(FragmentManager, SequenceGroupTaskFragment.FragmentTag);
            if (taskFragment.Controller == null)
            {
                controller = new SequenceGroupController(Session, Intent.GetStringExtra(SequenceGroupKey), new ImageLoader(Session, this));
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            tabManager = new TabManager(this, GetFragment, 2);
            tabManager.AddFragment(Resource.String.Items, SequenceGroupItemsFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.Photos, PhotosFragmentTag);
            tabManager.AddFragment(Resource.String.Signature, SequenceGroupSignatureFragment.FragmentTag);
        }

        private Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case SequenceGroupItemsFragment.FragmentTag:
                    return new SequenceGroupItemsFragment();
                case PhotosFragmentTag:
                    return new SequenceGroupPhotosFragment();
                case SequenceGroupSignatureFragment.FragmentTag:
                    return new SequenceGroupSignatureFragment();
            }
            return null;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void InitializeFragment(Fragment fragment)
        {
            switch (fragment)
            {
                case SequenceGroupItemsFragment items:
                    items.Init(controller);
                    break;
                case SequenceGroupPhotosFragment photos:
                    photos.Init(controller);
                    break;
                case SequenceGroupSignatureFragment signature:
                    signature.Init(controller);
                    break;
            }
        }
    }
}
