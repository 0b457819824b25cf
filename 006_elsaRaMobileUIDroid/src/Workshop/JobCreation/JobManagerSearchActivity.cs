/*
 * Lets the user search job managers and returns the chosen one to the screen that started it.
 * GetController gives the shared search base a JobManagerSearchController, and OnCreate binds an
 * adapter over that controller's Results list. Each row shows code, name and user name. A tap
 * writes those three values into a result Intent under the key constants, sets Result.Ok and
 * finishes.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation
{
    [Activity(Label = "@string/JobManagerSearch")]
    class JobManagerSearchActivity : SearchActivityBase<JobManagerSearchController, JobManagerSearchResult, JobManagerSearchActivity.JobManagerSearchResultAdapter>
    {
        /// <summary>
        /// Extra keys the caller uses to read the chosen job manager back from the result Intent.
        /// </summary>
        public const string CodeKey = "CodeKey";
        public const string NameKey = "NameKey";
        public const string UserNameKey = "UserNameKey";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The adapter is built on the controller's Results list, so it runs after
            // base.OnCreate.
            this.adapter = new JobManagerSearchResultAdapter(this, controller.Results);
            this.ListAdapter = this.adapter;
        }

        protected override JobManagerSearchController GetController()
        {
            return new JobManagerSearchController(Session);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = this.adapter[position];

            var resultIntent = new Intent();

            // All three values come from the tapped row's item and go back under their matching
            // keys.
            resultIntent.PutExtra(CodeKey, item.Code);
            resultIntent.PutExtra(NameKey, item.Name);
            resultIntent.PutExtra(UserNameKey, item.UserName);

            SetResult(Result.Ok, resultIntent);

            this.Finish();
        }

        internal class JobManagerSearchResultAdapter : AdapterBase<JobManagerSearchResult>, ISearchAdapter<JobManagerSearchResult>
        {
            public JobManagerSearchResultAdapter(Activity context, List<JobManagerSearchResult> items) : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                JobManagerSearchResult item = this[position];
                // A recycled row view is reused when Android supplies one; otherwise a new row is
                // inflated.
                var view = convertView ?? cdt.LayoutInflater.Inflate(Resource.Layout.basic_list_item_2_line, null);

                var txtCode = view.FindViewById<TextView>(Resource.Id.txtFirstLine);
                var txtName = view.FindViewById<TextView>(Resource.Id.txtSecondLine);
                var txtUserName = view.FindViewById<TextView>(Resource.Id.txtThirdLine);

                txtCode.Text = item.Code;
                txtName.Text = item.Name;
                txtUserName.Text = item.UserName;

                return view;
            }
        }
    }
}
