/*
 * Search screen for picking a workshop job template. A TemplateSelectionController supplies the
 * Results list, which TemplateSelectionAdapter shows as rows. A tap turns the chosen result into a
 * WorkshopTemplate, serializes it to JSON, and returns it to the caller as an Ok result under
 * SerializedTemplateKey.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation
{
    [Activity(Label = "@string/TestSearch", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class TemplateSelectionActivity : SearchActivityBase<TemplateSelectionController, WorkshopJobTemplateSearchResult, TemplateSelectionActivity.TemplateSelectionAdapter>
    {
        public const string SerializedTemplateKey = "SerializedTemplateKey";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            adapter = new TemplateSelectionAdapter(this, controller.Results);
            ListAdapter = adapter;
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var template = adapter[position];
            var intent = new Intent();

            // Field names differ between the two types: JobNo becomes TemplateCode and JobDesc
            // becomes Description, while the rest copy across by name. Default is always false for
            // a template picked here.
            var templateSerialized = JsonConvert.SerializeObject(new WorkshopTemplate()
            {
                TemplateCode = template.JobNo,
                Description = template.JobDesc,
                TestCode = template.TestCode,
                TheirRef = template.TheirRef,
                Acct = template.Acct,
                JobType = template.JobType,
                TemplateServicePeriod = template.TemplateServicePeriod,
                TemplateParts = template.TemplateParts,
                PerType = template.PerType,
                Default = false
            });

            intent.PutExtra(SerializedTemplateKey, templateSerialized);
            // The caller reads the JSON under SerializedTemplateKey from the returned intent, and
            // Finish then closes the search.
            SetResult(Result.Ok, intent);

            Finish();
        }

        protected override TemplateSelectionController GetController()
        {
            return new TemplateSelectionController(Session);
        }

        internal class TemplateSelectionAdapter : AdapterBase<WorkshopJobTemplateSearchResult>, ISearchAdapter<WorkshopJobTemplateSearchResult>
        {
            internal TemplateSelectionAdapter(Activity context, System.Collections.Generic.List<WorkshopJobTemplateSearchResult> items) : base(context, items) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // GetLayout is handed convertView, the row Android offers for reuse, together with
                // the SearchRow_Job layout id.
                View view = GetLayout(convertView, Resource.Layout.SearchRow_Job);

                var item = this[position];
                view.FindViewById<TextView>(Resource.Id.txtItemNo).Text = item.JobNo;
                // For JobType R, JobDesc Service and TheirRef PO1, the row reads "R - Service -
                // PO1". A null part renders as empty and leaves its dashes in place.
                view.FindViewById<TextView>(Resource.Id.txtDescription).Text = $"{item.JobType} - {item.JobDesc} - {item.TheirRef}";

                return view;
            }
        }
    }
}
