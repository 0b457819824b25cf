/*
 * Search screen for choosing a test code. The screen lists the controller's results through a
 * nested adapter. Tapping a row serializes that result to JSON and returns it as an OK result
 * under SerializedTestKey. The screen then closes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation
{
    [Activity(Label = "@string/TestSearch", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class TestSelectionActivity : SearchActivityBase<TestSelectionController, TestCodeSearchResult, TestSelectionActivity.TestSelectionAdapter>
    {
        /// <summary>
        /// Callers must read the result with this constant as the key, exactly as written.
        /// </summary>
        public const string SerializedTestKey = "SerializedTestKey ";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Built after base.OnCreate, because the adapter is given the controller's Results
            // list here.
            adapter = new TestSelectionAdapter(this, controller.Results);
            ListAdapter = adapter;
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // The result at the tapped position is serialized and placed in the result intent.
            var serializedTest = JsonConvert.SerializeObject(adapter[position]);

            Intent resultData = new Intent();
            resultData.PutExtra(SerializedTestKey, serializedTest);

            SetResult(Result.Ok, resultData);
            Finish();
        }

        protected override TestSelectionController GetController()
        {
            return new TestSelectionController(Session);
        }

        internal class TestSelectionAdapter : AdapterBase<TestCodeSearchResult> , ISearchAdapter<TestCodeSearchResult>
        {
            internal TestSelectionAdapter(Activity context, List<TestCodeSearchResult> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Each row shows the test's code and title from the result at that position.
                var view = GetLayout(convertView, Resource.Layout.TestSelectionItemListRowLayout);

                var test = this[position];

                view.FindViewById<TextView>(Resource.Id.TestCode).Text = test.Code;
                view.FindViewById<TextView>(Resource.Id.TestTitle).Text = test.Title;

                return view;
            }
        }
    }
}
