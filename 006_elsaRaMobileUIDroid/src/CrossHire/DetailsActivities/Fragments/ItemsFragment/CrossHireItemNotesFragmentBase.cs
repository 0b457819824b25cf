using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.CrossHire;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment
{
    /// <summary>
    /// Items tab of the screens that send what was done (pick-up, drop-off): the list plus a Save
    /// option, which each screen carries out through Save.
    /// </summary>
    internal abstract class CrossHireItemNotesFragmentBase<TController> : CrossHireItemsFragmentBase<TController>
        where TController : CrossHireNotesController
    {
        protected abstract void Save();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetHasOptionsMenu(true);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.crosshire_items, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.crosshire_save)
            {
                Save();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
