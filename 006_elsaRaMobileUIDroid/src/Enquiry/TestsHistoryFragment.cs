/*
 * Lists an item's test history from a StockInfoController and opens a detail screen when an entry
 * is tapped. The host activity supplies the controller through Init during OnActivityCreated. Init
 * binds an adapter to State.TestResults, and both FormStateChanged and TestHistoryLoaded refresh
 * that list on the UI thread. Tapping a row loads its test images before the detail screen opens,
 * and the test images are removed again when that screen returns.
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
    public class TestsHistoryFragment : ListFragment
    {
        public const string FragmentTag = "TestHistoryFragment";

        StockInfoController controller;
        View view;
        TestHistoryAdapter adapter;

        /// <summary>
        /// Subscribes only when the controller changes, which avoids duplicate handlers, but a new
        /// adapter over the current TestResults is built on every call.
        /// </summary>
        public void Init(StockInfoController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;

                this.controller.FormStateChanged += this.OnTestUpdated;
                this.controller.TestHistoryLoaded += this.OnTestUpdated;
            }


            adapter = new TestHistoryAdapter(Activity, this.controller.State.TestResults);
            ListAdapter = adapter;

            SetUpControls();
        }

        /// <summary>
        /// Both subscribed events end up here. The list update is skipped while the fragment has no
        /// activity.
        /// </summary>
        void OnTestUpdated(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    adapter.UpdateItems(controller.State.TestResults);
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
                this.controller.FormStateChanged -= this.OnTestUpdated;
                this.controller.TestHistoryLoaded -= this.OnTestUpdated;
            }
        }

        /// <summary>
        /// Images for the tapped test are requested before the detail activity starts. The row goes
        /// across as JSON, and the state key joins the controller's key with the test record id.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            TestHistoryItem testHistoryItem = adapter[position];
            controller.LoadTestImages(testHistoryItem.TestResRecid);

            var intent = new Intent(Activity, typeof(DisplayTestHistoryActivity));
            intent.PutExtra("ItemKey", JsonConvert.SerializeObject(testHistoryItem));
            intent.PutExtra("StateKey", this.controller.State.Key + testHistoryItem.TestResRecid);
            this.StartActivityForResult(intent, 1);            
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request code 1 is the only one this fragment uses. Test images are removed whatever
            // result code comes back, including a cancel.
            if (requestCode == 1)
            {
                this.controller.RemoveImages(CommonData.Enums.PhotoEnums.ImageType.Test);
            }
        }

        #endregion

        private class TestHistoryAdapter : ModelAdapter<TestHistoryItem>
        {
            public TestHistoryAdapter(Activity context, List<TestHistoryItem> items)
                : base(context, items)
            { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                TestHistoryItem item = this[position];
                View view = convertView;

                // A recycled row is reused as given, and only a missing one is inflated.
                if (view == null) // no view to re-use, create new
                    view = this.cdt.LayoutInflater.Inflate(Resource.Layout.listitem_twoline, null);

                view.FindViewById<TextView>(Resource.Id.Text1).Text = string.Format("{0} - {1}", item.TestCode, item.TestName);
                view.FindViewById<TextView>(Resource.Id.Text2).Text = item.TestDate.ToShortDateString();
                // An OverallResult of 0 shows the No string. Any other value, such as 1 or 2,
                // shows Yes.
                view.FindViewById<TextView>(Resource.Id.Text3).Text = item.OverallResult == 0
                    ? this.cdt.GetString(Resource.String.str_msg_No)
                    : this.cdt.GetString(Resource.String.str_msg_Yes);

                return view;
            }
        }
    }
}
