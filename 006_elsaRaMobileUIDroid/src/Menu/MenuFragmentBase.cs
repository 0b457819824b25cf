/*
 * Shared base for menu fragments: it inflates the home layout and shows its grid as a single
 * column. It sends grid clicks to the subclass's Gridview_ItemClick, and once the activity exists
 * it hands itself to an IFragmentActivity for setup.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Menu
{
    public abstract class MenuFragmentBase : Android.App.Fragment
    {
        protected GridView gridview;

        protected abstract void Gridview_ItemClick(Object sender, AdapterView.ItemClickEventArgs e);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment system adds the returned view to
            // container itself.
            View view = inflater.Inflate(Resource.Layout.home, container, false);
            gridview = (GridView)view.FindViewById(Resource.Id.gridview);
            RegisterForContextMenu(gridview);
            gridview.ItemClick += Gridview_ItemClick;
            SetGridviewColumns();

            return view;
        }

        void SetGridviewColumns()
        {
            gridview.SetNumColumns(1);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Host activities that do not implement IFragmentActivity skip InitializeFragment.
            IFragmentActivity act = Activity as IFragmentActivity;
            if (act != null)
            {
                act.InitializeFragment(this);
            }
        }
    }

}
