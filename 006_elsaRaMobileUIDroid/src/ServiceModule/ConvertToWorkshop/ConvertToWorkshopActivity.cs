/*
 * Runs the convert-to-workshop screen without fragments. OnCreate builds the controller from the
 * service record key in the intent, binds each view to it, and redraws the quantity, its error and
 * the plus and minus buttons whenever the controller raises PropertyChanged. Job type and notes
 * reach the controller as they change; typed quantity reaches it only when the field loses focus
 * or on Save. Save stores a ConvertToWorkshopJob transaction built from the controller and
 * finishes. Leaving by Back or Up removes the controller's photos first.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ConvertToWorkshop;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ConvertToWorkshop
{
    /// <summary>
    /// Turns one service or repair record into a workshop job: job type, quantity (at most the
    /// record's) and notes; Save queues the conversion for the server.
    /// </summary>
    [Activity(Label = "@string/ConvertToWorkshopJob", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class ConvertToWorkshopActivity : ActivityBase
    {
        public const string ServiceRecordKey = "ServiceRecordKey";

        private ConvertToWorkshopController controller;

        private TextView txtItem;
        private Spinner spiJobType;
        private Button btnMinus;
        private EditText txtQuantity;
        private Button btnPlus;
        private EditText txtNotes;
        private Button btnSave;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up goes through OnBackPressed so it also removes the photos.
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Photos taken for an abandoned conversion are not kept.
            controller.RemovePhotos();
            base.OnBackPressed();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            controller = new ConvertToWorkshopController(Session, new ImageLoader(Session, this), Intent.GetStringExtra(ServiceRecordKey));
            // Every property change redraws the quantity area on the UI thread.
            controller.PropertyChanged += (sender, e) => RunOnUiThread(RefreshState);

            SetContentView(Resource.Layout.ConvertToWorkshop);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            txtItem = FindViewById<TextView>(Resource.Id.txtItem);
            spiJobType = FindViewById<Spinner>(Resource.Id.spiJobType);
            btnMinus = FindViewById<Button>(Resource.Id.btnMinus);
            txtQuantity = FindViewById<EditText>(Resource.Id.txtQuantity);
            btnPlus = FindViewById<Button>(Resource.Id.btnPlus);
            txtNotes = FindViewById<EditText>(Resource.Id.txtNotes);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);

            txtItem.Text = controller.ItemDetails;

            var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, controller.TypeNames);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spiJobType.Adapter = adapter;
            // The handler is added after the initial selection, so a selection event that follows
            // only sets TypeIndex to the value it already has.
            spiJobType.SetSelection(controller.TypeIndex);
            spiJobType.ItemSelected += (sender, e) => controller.TypeIndex = e.Position;

            btnMinus.Click += (sender, e) => controller.DecrementQuantity();
            btnPlus.Click += (sender, e) => controller.IncrementQuantity();
            txtQuantity.FocusChange += txtQuantity_FocusChange;
            // Notes are copied on every keystroke, so Save needs no extra read of this field.
            txtNotes.TextChanged += (sender, e) => controller.Notes = txtNotes.Text;
            btnSave.Click += btnSave_Click;

            RefreshState();
        }

        private void txtQuantity_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Parsing uses the device culture; unparsable or blank text is ignored and the
            // controller keeps its last quantity while the field shows the typed text.
            if (!e.HasFocus && double.TryParse(txtQuantity.Text, out double quantity))
            {
                controller.Quantity = quantity;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Parsed again on Save because the field may still have focus, and then the focus
            // handler has not run.
            if (double.TryParse(txtQuantity.Text, out double quantity))
            {
                controller.Quantity = quantity;
            }

            // More than the record holds is refused; the quantity shows in error until changed.
            if (controller.InvalidQuantity)
            {
                DialogHelper.ShowWarning(this, Resource.String.ConvertToWorkshopJob, Resource.String.ConvertToWorkshopQuantityTooHigh);
                return;
            }

            // Stored through the session as a ConvertToWorkshopJob transaction; this path does not
            // remove the photos.
            Session.SaveTransaction(TransactionType.ConvertToWorkshopJob, controller.BuildParameters());
            Toast.MakeText(this, Resource.String.ConvertToWorkshopSaved, ToastLength.Short).Show();
            Finish();
        }

        private void RefreshState()
        {
            // Shown with default double formatting, so 2 appears as "2" and 2.5 as "2.5" in a
            // culture using a decimal point.
            txtQuantity.Text = controller.Quantity.ToString();
            // Setting Error to null clears the field's error mark once the quantity is valid
            // again.
            txtQuantity.Error = controller.InvalidQuantity ? Resources.GetString(Resource.String.ConvertToWorkshopQuantityTooHigh) : null;
            btnMinus.Enabled = controller.MinusEnabled;
            btnPlus.Enabled = controller.PlusEnabled;
        }
    }
}
