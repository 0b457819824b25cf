/*
 * Runs the stock info enquiry on a controller held by a retained task fragment; the controller is
 * created once, with an image loader, and reused after re-creation. On first creation, OnCreate
 * adds five fragments to the content view in one transaction. After re-creation the fragment
 * manager already holds them, so they are not added again. Each of those fragments receives the
 * controller through InitializeFragment. Back clears a loaded item before it closes the screen,
 * while Up closes at once.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    /// <summary>
    /// The StockInfo option from the main menu: an item search, then the item's orders, services,
    /// test and workshop history, all on the controller kept by the task fragment.
    /// </summary>
    [Activity(Label = "@string/StockInfo", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class StockInfoActivity : ActivityBase, IFragmentActivity
    {
        private StockInfoTaskFragment taskFragment;

        public void InitializeFragment(Fragment fragment)
        {
            // Fragment types not listed below receive nothing.
            var controller = taskFragment.Controller;
            if (fragment is StockInfoFragment)
            {
                ((StockInfoFragment)fragment).Init(controller);
            }
            else if (fragment is StockOrdersFragment)
            {
                ((StockOrdersFragment)fragment).Init(controller);
            }
            else if (fragment is StockServicesFragment)
            {
                ((StockServicesFragment)fragment).Init(controller);
            }
            else if (fragment is TestsHistoryFragment)
            {
                ((TestsHistoryFragment)fragment).Init(controller);
            }
            else if (fragment is WorksOrderHistoryFragment)
            {
                ((WorksOrderHistoryFragment)fragment).Init(controller);
            }
        }

        /// <summary>
        /// A loaded item is cleared first; back from the search state closes the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            // Only the ItemLoaded state is reset; every other state closes the screen.
            if (taskFragment.Controller.State.State == StockInfoFormState.FormStateEnum.ItemLoaded)
            {
                taskFragment.Controller.Reset();
            }
            else
            {
                Finish();
            }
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

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (Session == null)
            {
                return;
            }

            taskFragment = TaskFragment.GetFragment<StockInfoTaskFragment>(FragmentManager, StockInfoTaskFragment.FragmentTag);
            // The returned fragment is not kept; only the call itself matters here.
            TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, SearchTaskFragment.FragmentTag);

            if (taskFragment.Controller == null)
            {
                // Created only when the task fragment holds no controller, so after re-creation
                // the controller keeps the image loader made with the first activity.
                taskFragment.Controller = new StockInfoController(Session, new ImageLoader(Session, this));
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // Only the stock info fragment's tag is checked; all five are added in one
            // transaction, so finding it means the whole set already exists.
            if (FragmentManager.FindFragmentByTag(StockInfoFragment.FragmentTag) == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                // All five go into Android's content view under their own tags, which is how they
                // are found again after re-creation.
                transaction.Add(Android.Resource.Id.Content, new StockInfoFragment(), StockInfoFragment.FragmentTag);
                transaction.Add(Android.Resource.Id.Content, new StockOrdersFragment(), StockOrdersFragment.FragmentTag);
                transaction.Add(Android.Resource.Id.Content, new StockServicesFragment(), StockServicesFragment.FragmentTag);
                transaction.Add(Android.Resource.Id.Content, new TestsHistoryFragment(), TestsHistoryFragment.FragmentTag);
                transaction.Add(Android.Resource.Id.Content, new WorksOrderHistoryFragment(), WorksOrderHistoryFragment.FragmentTag);
                transaction.Commit();
            }
        }
    }
}
