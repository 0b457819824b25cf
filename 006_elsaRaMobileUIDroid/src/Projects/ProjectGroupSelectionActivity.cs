/*
 * Lets the user choose one or more contract groups, found by a project search or a bay search, and
 * passes the chosen contract numbers to the off-hire screen. OnCreate reads the filter and target
 * screen from the intent, builds a ProjectContractSelectionController and attaches to its events.
 * Searches and taps go to the controller, and its FormStateChanged event redraws the screen
 * through UpdateState. Continue collects the selected rows' contract numbers, sets the bay and
 * starts the target screen, then resets and saves the controller state and closes. SearchForBay
 * and OnListItemClick are virtual so a subclass can change how bays are searched and how taps are
 * handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.Projects;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.OffHire;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;

namespace elsaRa.Mobile.UI.Droid.Projects
{
    /// <summary>
    /// Picks the groups (contracts) of a project, or the contracts on a bay, and opens the target
    /// screen named by TargetActivity for them. Filter and LoadingMode come from the caller.
    /// </summary>
    [Activity(Label = "@string/Projects", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    class ProjectGroupSelectionActivity : ListActivityBase
    {
        /// <summary>
        /// Intent extra keys a caller sets: FilterKey holds a ProjectGroupFilterEnum and
        /// TargetActivityKey a MenuItemType, both stored as ints.
        /// </summary>
        public const string FilterKey = "Filter";
        public const string TargetActivityKey = "TargetActivity";
        public const string LoadingModeKey = "LoadingMode";

        /// <summary>
        /// Holds the selection state; protected so subclasses can call it directly.
        /// </summary>
        protected ProjectContractSelectionController controller;
        protected MenuItemType targetActivity;
        ProjectGroupAdapter adapter;

        LinearLayout layBay;
        EditText txtBay;
        Button btnBaySearch;
        LinearLayout layProject;
        EditText txtProject;
        Button btnProjectSearch;
        TextView txtProjectDetails;
        Button btnContinue;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session nothing is built and the controller stays null, which is why
            // OnPause and OnDestroy test it for null.
            if (Session == null)
                return;

            SetContentView(Resource.Layout.project_group_selection);
            ActionBar?.SetDisplayHomeAsUpEnabled(true);

            // A missing filter extra reads as 0 cast to the enum, and a missing target falls back
            // to ContractOffhire.
            var filter = (ProjectGroupFilterEnum)Intent.GetIntExtra(FilterKey, 0);
            targetActivity = (MenuItemType)Intent.GetIntExtra(TargetActivityKey, (int)MenuItemType.ContractOffhire);

            controller = new ProjectContractSelectionController(Session, filter, targetActivity);
            // Initialize and SetState run before Title and State are read, and the handlers are
            // attached before any button can start a search.
            controller.Initialize();
            controller.SetState();
            Title = controller.Title;
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowMessage += controller_ShowMessage;
            controller.ShowAdvancedSearchProject += controller_ShowAdvancedSearchProject;

            layBay = FindViewById<LinearLayout>(Resource.Id.layBay);
            txtBay = FindViewById<EditText>(Resource.Id.txtBay);
            btnBaySearch = FindViewById<Button>(Resource.Id.btnBaySearch);
            layProject = FindViewById<LinearLayout>(Resource.Id.layProject);
            txtProject = FindViewById<EditText>(Resource.Id.txtProject);
            txtProject.Hint = controller.ProjectNomenclature;
            btnProjectSearch = FindViewById<Button>(Resource.Id.btnProjectSearch);
            txtProjectDetails = FindViewById<TextView>(Resource.Id.txtProjectDetails);
            btnContinue = FindViewById<Button>(Resource.Id.btnContinue);

            // Entered text is trimmed, and a null Text becomes an empty string before the search.
            btnBaySearch.Click += (sender, e) => SearchForBay(txtBay.Text?.Trim() ?? string.Empty);
            btnProjectSearch.Click += (sender, e) => controller.SearchForProject(txtProject.Text?.Trim() ?? string.Empty);
            btnContinue.Click += (sender, e) => Continue();

            // The adapter starts on the controller's item list; UpdateState hands it the current
            // list on every state change.
            adapter = new ProjectGroupAdapter(this, controller.State.Items);
            ListAdapter = adapter;

            // Draws whatever bay, project and selection the controller holds after SetState,
            // before any event has fired.
            UpdateState();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Saves the controller state each time the screen leaves the foreground; the
            // controller is null here when OnCreate returned early.
            controller?.SaveState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                // Detaches the handlers so the controller no longer calls into this destroyed
                // activity.
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowMessage -= controller_ShowMessage;
                controller.ShowAdvancedSearchProject -= controller_ShowAdvancedSearchProject;
            }
        }

        protected virtual void SearchForBay(string bay)
        {
            controller.SearchForBay(bay);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = adapter[position];
            // Without multi-select a tap picks only this group.
            if (!controller.AllowMultiSelect)
            {
                controller.State.Items.ForEach(x => x.Selected = false);
            }
            // SelectItem gets the group's key and the opposite of its current flag, so a tap
            // toggles the row.
            controller.SelectItem(item.Key, !item.Selected);
        }

        /// <summary>
        /// Opens the target screen for the selected groups' contracts; the bay is set on them
        /// first when one was scanned.
        /// </summary>
        protected void Continue()
        {
            // Selected rows' ContNo values, nulls and empty strings included, so a selected row
            // without a contract still counts here.
            var contracts = controller.State.Items.Where(x => x.Selected).Select(x => x.ContNo).ToList();
            // With nothing selected only a warning is shown: the state is left as it is and the
            // screen stays open.
            if (!contracts.Any())
            {
                DialogHelper.ShowWarning(this, string.Empty, Resources.GetString(Resource.String.SelectAGroup));
                return;
            }

            // The bay goes onto the selection, and the state is saved, before the target screen
            // starts.
            controller.SetBay();
            controller.SaveState();

            // Only the three off-hire targets start a screen; for any other target the activity
            // still resets its state and closes.
            switch (targetActivity)
            {
                case MenuItemType.ContractOffhire:
                case MenuItemType.CollectionOffhire:
                case MenuItemType.OHNC:
                    var intent = new Intent(this, typeof(OffHireContract));
                    // A lone row without a contract is the "single contract" choice: the
                    // contract is then searched on the off-hire screen as usual.
                    var childContracts = contracts.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                    // Example: selected ContNo values "", "C1" and "C2" give childContracts [C1,
                    // C2], ProjectSearch true and ContractNumber C1; a lone "" gives an empty
                    // array, ProjectSearch false and no contract number.
                    intent.PutExtra(OffHireContract.ProjectSearchKey, childContracts.Any());
                    intent.PutExtra(OffHireContract.ChildContractsKey, childContracts);
                    intent.PutExtra(OffHireContract.BayKey, controller.State.Bay ?? string.Empty);
                    if (childContracts.Any())
                    {
                        intent.PutExtra(OffHireContract.ContractNumberKey, childContracts.First());
                    }
                    StartActivity(intent);
                    break;
            }

            // Clears the selection and saves that cleared state, so the controller no longer holds
            // the selection just used.
            controller.Reset();
            controller.SaveState();
            Finish();
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Redraws on the UI thread, whichever thread raised the event.
            RunOnUiThread(UpdateState);
        }

        void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowMessage(this, string.Empty, e));
        }

        void controller_ShowAdvancedSearchProject(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            // A project search with no match shows a warning built from the ProjectNotFound format
            // string and the searched text.
            RunOnUiThread(() => DialogHelper.ShowWarning(this, string.Empty, string.Format(Resources.GetString(Resource.String.ProjectNotFound), e.SearchText)));
        }

        protected virtual void UpdateState()
        {
            var state = controller.State;
            layBay.Visibility = state.ShowBays ? ViewStates.Visible : ViewStates.Gone;
            txtBay.Text = state.Bay ?? string.Empty;
            // A null ProjNo keeps what the user typed instead of clearing the box.
            txtProject.Text = state.ProjNo ?? txtProject.Text;
            // Shows the project number and account, or nothing while no project is loaded.
            txtProjectDetails.Text = state.Project != null ? $"{state.Project.ProjectNo} {state.Project.Acct}" : string.Empty;
            adapter.UpdateItems(state.Items);
        }

        /// <summary>
        /// One row per group: its name and type, ticked when selected.
        /// </summary>
        class ProjectGroupAdapter : ModelAdapter<ProjectContractSelectionFormStateItem>
        {
            public ProjectGroupAdapter(Activity context, List<ProjectContractSelectionFormStateItem> items) : base(context, items) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = GetLayout(convertView, Resource.Layout.project_group_row);
                var item = this[position];
                // The checkbox only mirrors Selected; taps are handled by the activity's
                // OnListItemClick.
                view.FindViewById<CheckBox>(Resource.Id.chkSelected).Checked = item.Selected;
                view.FindViewById<TextView>(Resource.Id.txtGroupName).Text = item.GroupName;
                // The type line combines TypeName with the contract number through AppendDetails.
                view.FindViewById<TextView>(Resource.Id.txtTypeName).Text = AppendDetails(item.TypeName, true, string.Empty, item.ContNo);
                return view;
            }
        }
    }
}
