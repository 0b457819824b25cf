/*
 * Shows the service and repair list and handles the filter spinner, the search button and row
 * taps. Views are found in OnCreateView, but nothing is bound until the host activity calls Init
 * from OnActivityCreated with the shared controller and task fragment. Full loads go through the
 * task fragment's RefreshItems, single-item searches through the controller, and the controller's
 * ItemsUpdated event rebuilds the rows on the UI thread. Tapping a row opens BookOutActivity for
 * that row's item and history record.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// The service and repair list: a filter, a search on item number or barcode, and one row an
    /// item.
    /// </summary>
    internal class AllItemsFragment : Fragment
    {
        public const string FragmentTag = "AllItemsFragment";

        private AllItemsController controller;
        private AllItemsTaskFragment taskFragment;
        private Spinner spnFilter;
        private EditText txtSearch;
        private ListView lstItems;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ServiceAllItems, container, false);
            spnFilter = view.FindViewById<Spinner>(Resource.Id.spnAllItemsFilter);
            txtSearch = view.FindViewById<EditText>(Resource.Id.txtAllItemsSearch);
            lstItems = view.FindViewById<ListView>(Resource.Id.lstAllItems);
            lstItems.ItemClick += lstItems_ItemClick;
            view.FindViewById<Button>(Resource.Id.btnAllItemsSearch).Click += btnSearch_Click;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public void Init(AllItemsController controller, AllItemsTaskFragment taskFragment)
        {
            this.controller = controller;
            this.taskFragment = taskFragment;
            // Added here and removed in OnDestroy, so a controller that outlives this fragment
            // stops calling into it.
            controller.ItemsUpdated += controller_ItemsUpdated;

            var filterAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, controller.GetFilterOptions());
            spnFilter.Adapter = filterAdapter;
            // The spinner position and the FilterEnum value are cast into each other, so the order
            // of GetFilterOptions must match the enum's values.
            spnFilter.SetSelection((int)controller.FormState.Filter);
            // The handler is attached after SetSelection; if the spinner then reports the restored
            // position, it equals the saved filter and no reload follows.
            spnFilter.ItemSelected += spnFilter_ItemSelected;

            // The first load runs once the screen is up; after that the list is kept.
            if (controller.FormState.State == AllItemsFormState.StateEnum.Initial)
            {
                taskFragment.RefreshItems();
            }

            // Shows the items the form state already holds; the rows are rebuilt again whenever
            // ItemsUpdated fires.
            ShowItems();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.ItemsUpdated -= controller_ItemsUpdated;
            }
        }

        private void spnFilter_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A new filter reloads, because the search narrows the loaded list.
            if ((int)controller.FormState.Filter != e.Position)
            {
                controller.FormState.Filter = (AllItemsFormState.FilterEnum)e.Position;
                taskFragment.RefreshItems();
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // A blank or whitespace search reloads the list for the current filter instead of
            // searching.
            if (string.IsNullOrWhiteSpace(txtSearch.Text))
            {
                taskFragment.RefreshItems();
            }
            else
            {
                controller.SearchForItem(txtSearch.Text.Trim());
            }
        }

        private void lstItems_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes FormState.Items directly, which holds because ShowItems builds
            // one row per item in the same order; the adapter must be rebuilt whenever Items
            // changes.
            var item = controller.FormState.Items[e.Position];
            var intent = new Intent(Activity, typeof(BookOutActivity));
            intent.PutExtra(BookOutActivity.ItemNumberKey, item.ItemNo);
            intent.PutExtra(BookOutActivity.HistoryRecIdKey, item.HistoryRecId);
            StartActivity(intent);
        }

        private void controller_ItemsUpdated(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached, so a late event is dropped;
            // otherwise the rebuild runs on the UI thread whichever thread raised the event.
            Activity?.RunOnUiThread(ShowItems);
        }

        private void ShowItems()
        {
            // Each row joins item number, description, the localized Repair or Service text, the
            // depot in brackets and the record's short date.
            var rows = controller.FormState.Items.Select(a => string.Format("{0} {1} - {2} ({3}) {4}",
                a.ItemNo, a.ItemDesc, a.Type == ServiceSearchResult.ResultType.Repair ? GetString(Resource.String.Repair) : GetString(Resource.String.Service),
                a.Depot, a.Date.ToShortDateString())).ToList();
            // A new adapter replaces all rows at once rather than updating the old one.
            lstItems.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, rows);
        }
    }
}
