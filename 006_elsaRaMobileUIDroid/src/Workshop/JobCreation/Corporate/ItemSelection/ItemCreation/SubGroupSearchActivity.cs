/*
 * Lists the customer equipment subgroups from Session.SystemOptions.CustomerEquipmentSubGroups for
 * searching, using the controller and list handling of SearchActivityBase. Each row shows a
 * subgroup's code above its name. Tapping a row returns that code and name in the result intent
 * under CodeKey and NameKey with Result.Ok, and the activity then finishes.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
    [Activity(Label = "@string/SubGroupSearch")]
    class SubGroupSearchActivity : SearchActivityBase<SubGroupSearchController, SubGroupSearchResult, SubGroupSearchActivity.SubGroupSearchResultAdapter>
    {
        /// <summary>
        /// Result extras read by whatever screen started this search for a result.
        /// </summary>
        public const string CodeKey = "CodeKey";
        public const string NameKey = "NameKey";

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            // The adapter reads controller.Results, so it is created after base.OnCreate.
            base.OnCreate(bundle);

            // Create the adapter.
            adapter = new SubGroupSearchResultAdapter(this, controller.Results);

            // Bind the adapter to the list.
            ListAdapter = adapter;
        }

        protected override SubGroupSearchController GetController()
        {
            // The controller is built over the subgroup list held in the session's system options.
            return new SubGroupSearchController(Session, Session.SystemOptions.CustomerEquipmentSubGroups);
        }

        /// <summary>
        /// The tapped position indexes the adapter's items, so the result matches the row shown.
        /// </summary>
        protected override void OnListItemClick(Android.Widget.ListView l, View v, int position, long id)
        {
            // Get the selected value.
            SubGroupSearchResult selectedValue = adapter[position];

            // Close the activity.
            var returnIntent = new Intent();
            returnIntent.PutExtra(CodeKey, selectedValue.Code);
            returnIntent.PutExtra(NameKey, selectedValue.Name);
            SetResult(Result.Ok, returnIntent);
            Finish();
        }

        #region SubGroupSearchResultAdapter class

        internal class SubGroupSearchResultAdapter : AdapterBase<SubGroupSearchResult>, ISearchAdapter<SubGroupSearchResult>
        {
            public SubGroupSearchResultAdapter(Activity context, List<SubGroupSearchResult> items)
                : base(context, items)
            {
            }

            /// <summary>
            /// Reuses the recycled row when one is given and inflates the two-line layout only
            /// otherwise. The third text view is hidden on every call, so recycled rows stay hidden
            /// too.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                SubGroupSearchResult item = this[position];
                View view = convertView ?? cdt.LayoutInflater.Inflate(Resource.Layout.listview_row_2_row_header2, null);
                var tvTop = view.FindViewById<TextView>(Resource.Id.row_header_second_row_top);
                var tvBottom = view.FindViewById<TextView>(Resource.Id.row_header_second_row_bottom);
                View modelView = view.FindViewById<TextView>(Resource.Id.row_header2_bottom2);
                modelView.Visibility = ViewStates.Gone;
                tvTop.Text = item.Code;
                tvBottom.Text = item.Name;
                return view;
            }
        }

        #endregion
    }
}
