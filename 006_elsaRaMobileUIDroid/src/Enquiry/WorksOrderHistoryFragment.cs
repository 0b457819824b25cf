/*
 * Lists an item's works order history from a StockInfoController and opens a detail screen when a
 * row is tapped. The host activity passes the controller in through Init during OnActivityCreated.
 * Init binds an adapter to State.WOPHistory, and FormStateChanged and WorkshopLoaded both refresh
 * it on the UI thread. A tap loads that job's WOP images before the detail activity starts, and
 * those images are removed when it returns. The adapter draws one of two row layouts, depending on
 * whether an entry has a service type code.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;


namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    using elsaRa.Mobile.Core.Enquiry;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
    using Display;
    using Newtonsoft.Json;
    [Obsolete]
    public class WorksOrderHistoryFragment : ListFragment
    {
        public const string FragmentTag = "WorksOrderHistoryFragment";

        StockInfoController controller;
        View view;
        WOPHistoryAdapter adapter;

        /// <summary>
        /// Handlers are attached only when a new controller arrives, so they are never added twice.
        /// The adapter is rebuilt over the current WOPHistory on every call.
        /// </summary>
        public void Init(StockInfoController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;

                this.controller.FormStateChanged += this.OnWorkshopsUpdated;
                this.controller.WorkshopLoaded += this.OnWorkshopsUpdated;
            }


            adapter = new WOPHistoryAdapter(Activity, this.controller.State.WOPHistory);
            ListAdapter = adapter;

            SetUpControls();
        }

        /// <summary>
        /// Shared by both events. The update is skipped while the fragment is detached from its
        /// activity.
        /// </summary>
        void OnWorkshopsUpdated(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    adapter.UpdateItems(controller.State.WOPHistory);
                });
            }
        }

        void SetUpControls()
        {
        }
        #region Android Launch Events

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.list, container, false);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is Interfaces.IFragmentActivity)
            {
                (Activity as Interfaces.IFragmentActivity).InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                this.controller.FormStateChanged -= this.OnWorkshopsUpdated;
                this.controller.WorkshopLoaded -= this.OnWorkshopsUpdated;
            }
        }

        /// <summary>
        /// Images for the job are loaded before the detail activity starts. The row is sent as
        /// JSON, and the state key joins the controller's key with the job number.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            WorksOrderHistoryItem woHistoryItem = adapter[position];
            controller.LoadWOPImages(woHistoryItem.JobNo);

            var intent = new Intent(Activity, typeof(DisplayWorkshopHistoryActivity));
            intent.PutExtra("ItemKey", JsonConvert.SerializeObject(woHistoryItem));
            intent.PutExtra("StateKey", controller.State.Key + woHistoryItem.JobNo);
            StartActivityForResult(intent, 1);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request code 1 is the only one started here. WOP images are removed for any result
            // code.
            if (requestCode == 1)
            {
                this.controller.RemoveImages(CommonData.Enums.PhotoEnums.ImageType.WOP);
            }
        }

        #endregion

        private class WOPHistoryAdapter : ModelAdapter<WorksOrderHistoryItem>
        {
            public WOPHistoryAdapter(Activity context, List<WorksOrderHistoryItem> items)
                : base(context, items)
            { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                WorksOrderHistoryItem item = this[position];
                View view = convertView;

                if (view == null) // no view to re-use, create new
                    view = this.cdt.LayoutInflater.Inflate(Resource.Layout.listitem_androidhive, null);

                view.FindViewById<TextView>(Resource.Id.Text1).Text = string.Format("{0} - {1}", item.JobNo, item.JobItemTypeName);
                // A blank or whitespace STCode marks a booked job. Text2 and Text3 show the booked
                // date and the status, and Text4 and Text5 are hidden.
                if (string.IsNullOrWhiteSpace(item.STCode))
                {
                    view.FindViewById<TextView>(Resource.Id.Text2).Text = $"{this.cdt.Resources.GetString(Resource.String.str_lbl_Booked)} {item.JobItemDate.ToShortDateString()}";
                    view.FindViewById<TextView>(Resource.Id.Text3).Text = item.StatusName;
                    view.FindViewById<TextView>(Resource.Id.Text4).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.Text5).Visibility = ViewStates.Gone;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.Text2).Text = $"{item.ServiceTypeCode} - {item.ServiceTypeDescription}";
                    // A LastServiced equal to the NullDate sentinel is shown as Unknown instead of
                    // a date.
                    if (item.LastServiced == CommonData.Enums.NullDate.nullDate)
                    {
                        view.FindViewById<TextView>(Resource.Id.Text3).SetText(Resource.String.str_title_Unknown);
                    }
                    else
                    {
                        view.FindViewById<TextView>(Resource.Id.Text3).Text = $"{this.cdt.Resources.GetString(Resource.String.str_lbl_Serviced)} {item.LastServiced.ToShortDateString()}";
                    }
                    string forTextString = this.cdt.GetString(Resource.String.str_lbl_every);
                    string lastTextString = this.cdt.GetString(Resource.String.str_lbl_last);
                    // For example, PeriodName "Month", Interval 3 and LastInterval 2 give "Month -
                    // <every> 3 - <last> 2", where the bracketed words are the str_lbl_every and
                    // str_lbl_last resource strings.
                    view.FindViewById<TextView>(Resource.Id.Text4).Text = $"{item.PeriodName} - {forTextString} {item.Interval} - {lastTextString} {item.LastInterval}";
                    view.FindViewById<TextView>(Resource.Id.Text5).Text = item.StatusName;
                    // Text4 and Text5 are made visible again here because a recycled view may
                    // still have them Gone from a booked-job row.
                    view.FindViewById<TextView>(Resource.Id.Text4).Visibility = ViewStates.Visible;
                    view.FindViewById<TextView>(Resource.Id.Text5).Visibility = ViewStates.Visible;
                }

                return view;
            }
        }
    }
}
