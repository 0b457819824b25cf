/*
 * Shows the fitter bookings for one selected date, with a tappable date label that opens a date
 * picker. Init binds a FitterBookingListController and must run after OnCreateView, because
 * RefreshState writes to the date label created there. The controller raises FormStateChanged, and
 * this fragment answers by redrawing the date and the adapter's bookings on the UI thread. Tapping
 * an incomplete booking opens FitterBookingJobActivity for a result, and that result makes the
 * controller update job results. Picking a date runs the controller's UpdateDate through the task
 * fragment looked up by FitterBookingListTaskFragment.FragmentTag.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    internal class FitterBookingListFragment : ListFragment
    {
        /// <summary>
        /// Sent with StartActivityForResult for the job screen and matched in OnActivityResult; any
        /// other request code goes to the base handler.
        /// </summary>
        private const int RequestCodeJob = 1;
        private FitterBookingListController controller;
        private TextView txtDate;
        private FitterBookingAdapter adapter;

        /// <summary>
        /// The handler is attached only when a different controller is passed, so calling Init
        /// again with the same controller doesn't subscribe twice. The adapter is rebuilt on every
        /// call.
        /// </summary>
        public void Init(FitterBookingListController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }
            
            adapter = new FitterBookingAdapter(Activity, this.controller);
            ListAdapter = adapter;
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.workshopFitterBookingListFragment, container, false);
            SetupControls(view);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The hosting activity wires this fragment up only if it implements IFragmentActivity;
            // otherwise nothing is called here.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }
        
        public override void OnPause()
        {
            base.OnPause();
            // UpdateState runs before SaveState, so whatever it copies into the controller state
            // is included in the save.
            UpdateState();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Guard for a fragment destroyed before Init ran, when controller is still null.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == RequestCodeJob)
            {
                // Any result code from the job screen, including a cancel, triggers the refresh of
                // job results.
                controller.UpdateJobResults();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = adapter[position];

            // A tap is refused with a message while the controller reports another booking in
            // progress. Otherwise only an incomplete booking opens the job screen, keyed by its
            // BookingRecId extra, and taps on complete bookings do nothing.
            if (controller.CheckOtherBookingInProgress(item))
            {
                var message = Resources.GetString(Resource.String.booking_cannot_be_changed);
                DialogHelper.ShowMessage(Activity, string.Empty, message);
            }
            else
            {
                if (!item.Complete)
                {
                    var intent = new Intent(Activity, typeof(FitterBookingJobActivity));
                    intent.PutExtra("BookingRecId", item.BookingRecId);
                    StartActivityForResult(intent, RequestCodeJob);
                }
            }
        }

        /// <summary>
        /// Also serves as the DatePickerFragment callback. The controller's date change goes
        /// through ExecuteGenericTask on the task fragment found by FragmentTag.
        /// </summary>
        public void UpdateDate(DateTime date)
        {
            TaskFragment
                .GetFragment<FitterBookingListTaskFragment>(Activity.FragmentManager, FitterBookingListTaskFragment.FragmentTag)
                .ExecuteGenericTask(() => { controller.UpdateDate(date); });
        }

        #region Private Methods
        
        private void SetupControls(View v)
        {
            txtDate = v.FindViewById<TextView>(Resource.Id.lblDate);
            txtDate.Click += txtDate_Click;
        }
        #endregion

        #region Event Handlers
        
        /// <summary>
        /// Controller events are posted with RunOnUiThread before touching views. A null Activity
        /// means the fragment is detached, so the refresh is skipped.
        /// </summary>
        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => { RefreshState(); });
            }
        }

        private void RefreshState()
        {
            var state = controller.State;
            // The date is shown as link text in the current culture's short date format, and
            // clicking it opens the picker.
            txtDate.SetTextAsLink(state.SelectedDate.ToShortDateString());
            adapter.UpdateItems(controller.State.Bookings);
        }

        private void UpdateState()
        {
        }

        private void txtDate_Click(object sender, EventArgs e)
        {
            var dateFrag = new DatePickerFragment(controller.State.SelectedDate, UpdateDate);
            dateFrag.Show(FragmentManager, "DatePicker");
        }
        #endregion

        #region Embedded Classes

        /// <summary>
        /// Serves rows from the controller's booking list, which it receives at construction and
        /// again through UpdateItems.
        /// </summary>
        private class FitterBookingAdapter : ModelAdapter<FitterBooking>
        {
            private FitterBookingListController controller;

            public FitterBookingAdapter(Activity context, FitterBookingListController controller)
                : base(context, controller.State.Bookings)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Fills one row with the booking's number, account name, delivery address, priority
            /// text and job number, plus a status icon.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];

                var view = GetLayout(convertView, Resource.Layout.workshopFitterBookingListItem);

                var txtNo = view.FindViewById<TextView>(Resource.Id.lblNo);
                txtNo.Text = item.Number.ToString();

                var txtInfo1 = view.FindViewById<TextView>(Resource.Id.lblInfo1);
                txtInfo1.Text = item.AccountName;

                var txtInfo2 = view.FindViewById<TextView>(Resource.Id.lblInfo2);
                txtInfo2.Text = item.DeliveryAddress;

                var txtPriority = view.FindViewById<TextView>(Resource.Id.lblPriority);
                txtPriority.Text = item.GetPriorityText();

                var txtType = view.FindViewById<TextView>(Resource.Id.lblType);
                txtType.Text = item.JobNo;

                var imgStatus = view.FindViewById<ImageView>(Resource.Id.imgStatus);
                SetStatusImage(item, imgStatus);

                return view;
            }

            private void SetStatusImage(FitterBooking item, ImageView imageView)
            {
                // InProgress is checked before Complete, so a booking flagged both shows the
                // in-progress icon. A booking with neither flag gets the none icon.
                if (item.InProgress)
                    imageView.SetImageResource(Resource.Drawable.status_inprogress);
                else if (item.Complete)
                    imageView.SetImageResource(Resource.Drawable.status_complete);
                else
                    imageView.SetImageResource(Resource.Drawable.status_none);
            }
        }

        #endregion
    }
}
