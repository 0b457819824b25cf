/*
 * Lets the user enter non-timer labour for the current job wizard item and lists the entries
 * already added. The host activity passes in the JobWizardController through Init, which binds the
 * list to the state's CurrentItemsListOfLabour. The add, remove and complete actions call the
 * controller and then refresh the list. The typed labour value and the recharge flag are written
 * back to the controller state on pause and before completing, and FormStateChanged redraws them
 * from the state.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments.NonTimerLabour
{
    public class NonTimerLabourFragment : ListFragment
    {
        private JobWizardController controller;

        private JobWizardFormStateItem itemState;
        /// <summary>
        /// Looked up lazily from the controller's selected item and cached once it is non-null, so
        /// a later change of selection is not picked up. While the controller or the selection is
        /// null it returns null and tries again on the next read.
        /// </summary>
        public JobWizardFormStateItem ItemState => itemState ?? (itemState = controller?.State?.SelectedItem);

        private Button btnCompleteItem;
        private CheckBox chkRecharge;

        private EditText txtLabour;

        private Button btnMinus;
        private Button btnPlus;
        private Button btnAdd;

        private LabourAdapter adapter;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Activity is IFragmentActivity) ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_labour_nontimer, container, false);
            SetupControls(v);
            return v;
        }

        /// <summary>
        /// Needs the views from SetupControls. It subscribes to FormStateChanged only when the
        /// controller changes, while the adapter and the list handlers are rebuilt on every call.
        /// </summary>
        public void Init(JobWizardController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            this.controller = controller;

            // The adapter is given the state's labour list; RemoveLabour relies on row positions
            // matching that list.
            adapter = new LabourAdapter(Activity, controller.State.CurrentItemsListOfLabour);
            ListAdapter = adapter;
            RegisterForContextMenu(ListView);
            // Removes any earlier long-click handler so repeated Init calls keep only one.
            ListView.ItemLongClick -= ListViewOnItemLongClick;
            ListView.ItemLongClick += ListViewOnItemLongClick;
            RefreshState();
        }

        public override void OnPause()
        {
            base.OnPause();
            UpdateState();
        }

        /// <summary>
        /// Detaches the form state handler so the controller no longer references this fragment.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void SetupControls(View v)
        {
            if (v != null)
            {
                btnCompleteItem = v.FindViewById<Button>(Resource.Id.btnCompleteItem);
                txtLabour = v.FindViewById<EditText>(Resource.Id.txtLabour);
                btnMinus = v.FindViewById<Button>(Resource.Id.btnMinus);
                btnPlus = v.FindViewById<Button>(Resource.Id.btnPlus);
                chkRecharge = v.FindViewById<CheckBox>(Resource.Id.chkRecharge);
                btnAdd = v.FindViewById<Button>(Resource.Id.btnAdd);

                btnMinus.Click += btnMinus_Click;
                btnPlus.Click += btnPlus_Click;
                btnCompleteItem.Click += btnCompleteItem_Click;
                btnAdd.Click += btnAdd_Click;
            }
        }

        /// <summary>
        /// Treats a comma as the decimal separator, so "1,5" becomes 1.5. Callers check the text
        /// with TryParse first because unparsable text throws.
        /// </summary>
        private double ConvertToDouble(string input)
        {
            return Convert.ToDouble(input.Replace(",", "."),
                System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds one with no upper limit, so "2" becomes "3". Invalid text is left unchanged.
        /// </summary>
        private void btnPlus_Click(object sender, EventArgs e)
        {
            double i;

            if (double.TryParse(txtLabour.Text, out i))
            {
                i = ConvertToDouble(txtLabour.Text);
                i = i + 1;
                txtLabour.Text = i.ToString();
            }
        }

        /// <summary>
        /// The long-pressed row is removed only after a yes; a no does nothing.
        /// </summary>
        private void ListViewOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            DialogHelper.ShowYesNo(Activity, string.Empty,
                Resources.GetString(Resource.String.QuestionRemoveLabour),
                (x, y) => { RemoveLabour(e.Position); }, (x, y) => { });
        }

        /// <summary>
        /// position indexes the controller's labour list directly, so it must still match the
        /// displayed rows.
        /// </summary>
        private void RemoveLabour(int position)
        {
            Labour selectedItem = controller.State.CurrentItemsListOfLabour[position];

            controller.RemoveLabour(selectedItem);

            adapter.UpdateItems(controller.State.CurrentItemsListOfLabour);
        }

        /// <summary>
        /// Subtracts one only when the value is at least 1, so it never goes negative. For example,
        /// "2.5" becomes "1.5", while "0.5" stays as it is.
        /// </summary>
        private void btnMinus_Click(object sender, EventArgs e)
        {
            double i;

            if (double.TryParse(txtLabour.Text, out i))
            {
                i = ConvertToDouble(txtLabour.Text);
                if (i >= 1)
                {
                    i = i - 1;
                    txtLabour.Text = i.ToString();
                }
            }
        }

        /// <summary>
        /// An unparsable value leaves the state's labour unchanged, while the recharge flag is
        /// copied in every case.
        /// </summary>
        private void UpdateState()
        {
            double labour;

            if (double.TryParse(txtLabour.Text, out labour))
            {
                labour = ConvertToDouble(txtLabour.Text);
                controller.State.Labour = labour;
            }

            controller.State.RechargeLabour = chkRecharge.Checked;
        }

        /// <summary>
        /// Redraws the input and the list from the state, overwriting whatever is typed.
        /// </summary>
        private void RefreshState()
        {
            txtLabour.Text = controller.State.Labour.ToString();
            chkRecharge.Checked = controller.State.RechargeLabour;
            adapter.UpdateItems(controller.State.CurrentItemsListOfLabour);
            adapter.NotifyDataSetChanged();
        }

        private void controller_FormStateChanged(object sender, JobWizardController.FormStateChangeEventArgs e)
        {
            Activity?.RunOnUiThread(RefreshState);
        }

        /// <summary>
        /// Adds an entry only for parsable text. It then resets the input to 0 and unticks recharge
        /// so the next entry starts fresh.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            double labour;

            if (double.TryParse(txtLabour.Text, out labour))
            {
                labour = ConvertToDouble(txtLabour.Text);

                controller.AddLabour(labour, chkRecharge.Checked);
                txtLabour.Text = "0";
                chkRecharge.Checked = false;

                adapter.UpdateItems(controller.State.CurrentItemsListOfLabour);
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Saves the current input to the state first so completing the item uses what is on
        /// screen.
        /// </summary>
        private void btnCompleteItem_Click(object sender, EventArgs e)
        {
            UpdateState();
            controller.CompleteCurrentItem();
        }
    }
}
