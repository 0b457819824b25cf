/*
 * Shows the first step of the job wizard, where a job is looked up by number or by barcode or
 * advanced search, and then its details are shown. The wizard's shared controller owns the form
 * state, and this fragment draws that state again whenever the controller raises FormStateChanged.
 * Init must run after OnCreateView, because it uses the search control that SetupControls finds.
 * Edits to the short description and the chosen status are written back into the controller. On
 * pause the controller saves its state.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    using elsaRa.Mobile.UI.Droid.NfcSupport;
    using elsaRa.Mobile.UI.Droid.Search;

    internal class JobFragment :
        SearchFragmentBase<elsaRa.Mobile.UI.Droid.Search.SearchJob>
    {
        /// <summary>
        /// Intent extra holding a job number to look up when the fragment starts.
        /// </summary>
        public const string JobNoKey = "JobNo";
        /// <summary>
        /// Intent extra flag, read on each start, telling the controller whether the job was
        /// created on the mobile device.
        /// </summary>
        public const string CorpCreateWSJKey = "CorpCreateWSJKey";

        /// <summary>
        /// Request codes given to started activities, so that OnActivityResult can tell a barcode
        /// scan result from an advanced search result.
        /// </summary>
        private const int RequestCodeBarcode = 1;
        private const int RequestCodeAdvancedSearch = 2;

        private JobWizardController controller;

        public TextView ShortDescLabel { get; protected set; }

        public EditText ShortDesc { get; protected set; }

        public TextView DescriptionLabel { get; protected set; }

        public TextView Description { get; protected set; }

        public TextView ContractLabel { get; protected set; }

        public TextView ContractText { get; protected set; }

        public TextView StatusText { get; protected set; }

        public Spinner StatusSpinner { get; protected set; }

        /// <summary>
        /// Binds the fragment to the wizard controller and prepares the search control. The
        /// identity check stops a second call with the same controller from adding the event
        /// handlers twice. The search control setup, scanner wiring and refresh still run on every
        /// call.
        /// </summary>
        public void Init(JobWizardController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += this.controller_FormStateChanged;
                this.controller.ShowAdvancedSearchJob += this.controller_ShowAdvancedSearchJob;
            }

            this.serItem.Initialize(this.controller);

            this.serItem.BtnBarcode.SetupScanner(this, RequestCodeBarcode);

            this.RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            View v = inflater.Inflate(Resource.Layout.JobFragment, container, false);
            this.SetupControls(v);
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (this.Activity is IFragmentActivity)
            {
                ((IFragmentActivity)this.Activity).InitializeFragment(this);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            // The job number is removed from the intent once it has been read, so a later OnStart
            // on the same activity gets null and does not run the search again.
            string jobNo = this.Activity.Intent.GetStringExtra(JobNoKey);
            this.Activity.Intent.RemoveExtra(JobNoKey);
            if (!string.IsNullOrWhiteSpace(jobNo))
            {
                this.serItem.Search(jobNo, false);
            }

            // Unlike the job number, this flag stays in the intent until OnDestroy, so it is
            // applied again on every start.
            bool corpCreateWSJKey = this.Activity.Intent.GetBooleanExtra(CorpCreateWSJKey, false);
            this.controller.State.IsJobCreatedInMobile = corpCreateWSJKey;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Form values are copied into the controller state before SaveState, so the saved
            // state holds the latest edits.
            this.UpdateState();
            this.controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The guard covers a fragment destroyed before Init ever set a controller.
            if (this.controller != null)
            {
                this.controller.FormStateChanged -= this.controller_FormStateChanged;
                this.controller.ShowAdvancedSearchJob -= this.controller_ShowAdvancedSearchJob;
                this.Activity.Intent.RemoveExtra(CorpCreateWSJKey);
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Routes each result by the request code it was started with. Any other code is passed
            // to the base fragment.
            switch (requestCode)
            {
                case RequestCodeBarcode:
                    this.serItem.BtnBarcode.HandleBarcode(resultCode, data);
                    break;
                case RequestCodeAdvancedSearch:
                    this.HandleAdvancedSearchResult(resultCode, data);
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        private void SetupControls(View v)
        {
            this.serItem = v.FindViewById<SearchJob>(Resource.Id.serItem);
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // The controller may raise the event from a background thread, so the refresh is
            // posted to the UI thread. It is skipped when the fragment is no longer attached to an
            // activity.
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() => this.RefreshState());
            }
        }

        /// <summary>
        /// Copies controller state into the views. It does nothing until the view exists. Before a
        /// job is loaded, only the search box is usable and the data rows are hidden. Once a job is
        /// loaded, the search box is locked to the job number and the job fields are filled in.
        /// </summary>
        private void RefreshState()
        {
            if (this.View != null)
            {
                JobWizardFormState State = this.controller.State;

                var datalayoutVisible = false;

                if (!this.controller.State.JobLoaded)
                {
                    this.serItem.Enabled = true;
                    this.serItem.Text = State.JobNo;
                }
                else
                {
                    this.serItem.Enabled = false;
                    this.serItem.Text = State.JobNo;
                    this.View.FindViewById<TextView>(Resource.Id.txtJobType).Text = State.JobTypeName;

                    StatusText = this.View.FindViewById<TextView>(Resource.Id.txtStatus);

                    // The status spinner is offered only when the controller allows extra statuses
                    // and the job's status is no later than ManagerCreated in enum order.
                    // Otherwise the status is shown as read-only text.
                    if (controller.ShowExtraWSJStatuses && State.Job.Status <= WorksOrder.StatusEnum.ManagerCreated)
                    {
                        SetupStatusSpinner();
                    }
                    else
                    {
                        StatusText.Text = State.Job.StatusName();
                    }

                    this.View.FindViewById<TextView>(Resource.Id.txtCustomer).Text = string.Format("{0} {1}", State.Job.Acct, State.Job.AcctName);
                    this.View.FindViewById<TextView>(Resource.Id.txtManager).Text = string.Format("{0} {1}", State.Job.Manager, State.Job.ManagerName);
                    this.View.FindViewById<TextView>(Resource.Id.txtJobDate).Text = string.Format("{0} {1}", State.Job.JobDate.ToShortDateString(), State.Job.JobTime);

                    ContractLabel = this.View.FindViewById<TextView>(Resource.Id.lblContract);
                    ContractText = View.FindViewById<TextView>(Resource.Id.txtContract);

                    this.View.FindViewById<TextView>(Resource.Id.txtContact).Text = State.Job.ContactName;
                    this.View.FindViewById<TextView>(Resource.Id.txtTel).SetTextAsLink(State.Job.ContactTelephone, TextViewHelper.LinkType.Telephone);

                    // The address shown is the collection address when the system option says so,
                    // and the delivery address otherwise. Both are shown as the name, then a new
                    // line, then the address, as a tappable link.
                    if (Session.SystemOptions.DefaultToCollectionAddress)
                    {
                        controller.SearchForCollectionAddress();
                        this.View.FindViewById<TextView>(Resource.Id.txtAddress).SetTextAsLink(State.Job.CollName + System.Environment.NewLine + State.Job.CollAddress, TextViewHelper.LinkType.Address);
                    }
                    else
                    {
                        this.View.FindViewById<TextView>(Resource.Id.txtAddress).SetTextAsLink(State.Job.DelName + System.Environment.NewLine + State.Job.DelAddress, TextViewHelper.LinkType.Address);
                    }

                    DescriptionLabel = View.FindViewById<TextView>(Resource.Id.lblDescription);
                    Description = View.FindViewById<TextView>(Resource.Id.txtDescription);
                    Description.Text = State.Job.ShortDesc;

                    ShortDescLabel = View.FindViewById<TextView>(Resource.Id.lblItemDescription);
                    ShortDesc = View.FindViewById<EditText>(Resource.Id.txtJobShortDescription);
                    // The handler is attached before Text is set, so the loaded value also passes
                    // through ShortDesc_TextChanged.
                    ShortDesc.TextChanged += ShortDesc_TextChanged;
                    ShortDesc.Text = State.Job.ShortDesc;

                    this.View.FindViewById<TextView>(Resource.Id.txtCustomerRef).Text = controller.State.Job.TheirRef;

                    datalayoutVisible = true;

                    // Contract fields appear only with cost linking. Hire jobs show BrkContNo and
                    // other job types show ContNo, so a Hire job with BrkContNo "B1" shows "B1".
                    if(controller.IsWSJCostLinking)
                    {
                        ContractLabel.Visibility = ViewStates.Visible;
                        ContractText.Visibility = ViewStates.Visible;

                        ContractText.Text = State.Job.Type == WorksOrder.TypeEnum.Hire ? State.Job.BrkContNo : State.Job.ContNo;
                    }
                    else
                    {
                        ContractText.Text = string.Empty;
                        ContractLabel.Visibility = ViewStates.Gone;
                        ContractText.Visibility = ViewStates.Gone;
                    }

                    // Corporate sessions swap the read-only description for the editable short
                    // description.
                    if(Session.IsCorporate)
                    {
                        DescriptionLabel.Visibility = ViewStates.Gone;
                        Description.Visibility = ViewStates.Gone;

                        ShortDescLabel.Visibility = ViewStates.Visible;
                        ShortDesc.Visibility = ViewStates.Visible;
                    }
                }

                var visibility = datalayoutVisible ? ViewStates.Visible : ViewStates.Gone;

                this.View.FindViewById(Resource.Id.layDataLabels).Visibility = visibility;
                this.View.FindViewById(Resource.Id.layDataRow2).Visibility = visibility;
                this.View.FindViewById(Resource.Id.layDataRow3).Visibility = visibility;

                // Runs last, so a job created on the device clears the search text even after it
                // was set above.
                if (controller.State.IsJobCreatedInMobile)
                {
                    serItem.Text = string.Empty;
                }
            }
        }

        private void ShortDesc_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the job's short description in step with every edit, so the value is already
            // in state when OnPause saves.
            controller.State.Job.ShortDesc = ShortDesc.Text;
        }

        private void UpdateState()
        {

        }

        private void controller_ShowAdvancedSearchJob(object sender, AppBusinessServices.EventArgClasses.ShowAdvancedSearchEventArgs e)
        {
            // Opens the workshop search screen. Its result comes back through OnActivityResult
            // with RequestCodeAdvancedSearch.
            WorkshopSearchActivity.ShowSearch(this, RequestCodeAdvancedSearch, e);
        }

        private void HandleAdvancedSearchResult(Result resultCode, Intent data)
        {
            // A cancelled search does nothing. On success the chosen job number is read from the
            // "Result" extra and searched the same way as a typed number.
            if (resultCode == Result.Ok)
            {
                string JobNo = data.GetStringExtra("Result");
                this.serItem.Search(JobNo, false);
            }
        }

        /// <summary>
        /// Replaces the status text with a spinner. Its entries follow the order of
        /// controller.Statuses, so a spinner position is also an index into that list.
        /// </summary>
        private void SetupStatusSpinner()
        {
            StatusText.Visibility = ViewStates.Gone;

            StatusSpinner = this.View.FindViewById<Spinner>(Resource.Id.spiStatus);

            StatusSpinner.Visibility = ViewStates.Visible;

            var options = controller.Statuses.Select(a => Resources.GetString(a.DisplayStringId)).ToArray();

            // Finds the status whose DatabaseId matches the job's numeric status. SingleOrDefault
            // throws if more than one status matches.
            var status = controller.Statuses.SingleOrDefault(a => a.DatabaseId == (decimal)controller.State.Job.Status);
            controller.StatusIndex = controller.Statuses.IndexOf(status);

            ArrayAdapter<string> spinnerArrayAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, options);
            spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            StatusSpinner.Adapter = spinnerArrayAdapter;

            StatusSpinner.ItemSelected += StatusSpinner_ItemSelected;

            // Selects the job's current status. From then on, user choices update
            // controller.StatusIndex through StatusSpinner_ItemSelected.
            StatusSpinner.SetSelection(controller.StatusIndex);
        }

        private void StatusSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            controller.StatusIndex = e.Position;
        }
    }
}
