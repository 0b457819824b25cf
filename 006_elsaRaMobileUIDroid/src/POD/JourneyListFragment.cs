/*
 * Lists journeys for a chosen date and opens the detail screen for a tapped journey. The host
 * activity supplies the controller through Init, which it calls from InitializeFragment when
 * OnActivityCreated runs. Init subscribes to FormStateChanged, builds the adapter over the current
 * journeys and draws the state. Picking a new date calls SetDate as a task on the shared task
 * fragment. Each state change redraws the date link and the list on the UI thread. OnPause saves
 * the controller state and OnDestroy removes the event handler.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
namespace elsaRa.Mobile.UI.Droid.POD
{
    internal class JourneyListFragment : ListFragment
    {
        #region Fields
        private JourneyListController controller;
        private TextView txtDate;
        JourneyAdapter adapter;
        #endregion

        #region Init

        public void Init(JourneyListController activityController)
        {
            // A null controller is rejected at once, because every later step depends on it.
            if (activityController == null)
                throw new NullReferenceException("activityController");

            // The handler is subscribed only when the controller differs from the current one, so
            // a repeated Init with the same controller does not attach it twice.
            if (controller != activityController)
            {
                controller = activityController;
                controller.FormStateChanged += new EventHandler(controller_FormStateChanged);
            }

            // If State or its Journeys is null, the adapter starts with an empty list.
            var list = controller.State?.Journeys ?? new List<Journey>();

            adapter = new JourneyAdapter(Activity, list);
            ListAdapter = adapter;

            RefreshState();
        }

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework attaches the returned view
            // itself.
            View view = inflater.Inflate(Resource.Layout.JourneyListFragment, container, false);
            SetupControls(view);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // This callback is what delivers the controller, so a host that does not implement
            // IFragmentActivity leaves controller null.
            if (Activity is IFragmentActivity)
                ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public override void OnPause()
        {
            base.OnPause();
            UpdateState();
            // State is saved after UpdateState, so that anything UpdateState copies into the state
            // is included.
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            // The controller can be null here if Init never ran.
            if (controller != null)
                controller.FormStateChanged -= controller_FormStateChanged;
            base.OnDestroy();
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The tapped row position indexes the adapter, and only the journey's Number is passed
            // to the detail activity, under the key "Journey".
            var journey = adapter[position];
            Intent intent = new Intent(Activity, typeof(JourneyDetailActivity));
            intent.PutExtra("Journey", journey.Number);

            StartActivity(intent);
        }

        #endregion

        #region Controls

        private void SetupControls(View v)
        {
            txtDate = v.FindViewById<TextView>(Resource.Id.txtDate);
            txtDate.Click += (object sender, EventArgs args) =>
            {
                // The picker opens on the date currently in state and reports the chosen date to
                // UpdateDate.
                DatePickerFragment fragment = new DatePickerFragment(controller.State.Date, UpdateDate);
                fragment.Show(FragmentManager, "DatePicker");
            };
        }

        private void UpdateDate(DateTime date)
        {
            // Looks up the same task fragment tag the activity uses, so the date change runs
            // through the shared task fragment.
            TaskFragment fragment = TaskFragment.GetFragment<JourneyListTaskFragment>(FragmentManager, "JourneyListTaskFragment");
            fragment.ExecuteGenericTask(() =>
            {
                controller.SetDate(date);
            });
        }

        #endregion

        #region Event Handlers

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // The event can be raised off the UI thread and after the fragment has detached, so a
            // null Activity skips the redraw.
            Activity?.RunOnUiThread(() => RefreshState());
        }

        #endregion

        #region State

        private void RefreshState()
        {
            // Nothing is drawn until the controller has a state.
            if (controller.State == null)
                return;

            Activity.RunOnUiThread(() =>
            {
                JourneyListFormState state = controller.State;
                txtDate.SetTextAsLink(state.Date.ToShortDateString());
                // The adapter is given the journeys from the latest state, not the list it was
                // built with.
                adapter.UpdateItems(controller.State.Journeys);
            });
        }

        private void UpdateState()
        {

        }

        #endregion


        #region Adapter

        /// <summary>
        /// Binds journeys to JourneyListItem rows. The layout differs between the Corporate product
        /// and other products.
        /// </summary>
        class JourneyAdapter : ModelAdapter<Journey>
        {
            private bool corporate;
            public JourneyAdapter(Activity context, List<Journey> items) : base(context, items)
            {
                // The product type is read once, when the adapter is built. With no session the
                // adapter falls back to the non-corporate layout.
                if (Core.SessionLocator.GetSession(false) != null && Core.SessionLocator.GetSession(false).AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
                    corporate = true;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                Journey journey = this[position];
                View row = GetLayout(convertView, Resource.Layout.JourneyListItem);
                if (corporate)
                {
                    // Corporate rows show a 1-based row number and the journey number. For
                    // example, position 0 with number 123 gives "1 (123)".
                    row.FindViewById<TextView>(Resource.Id.txtCategory).Text = $"{position + 1} ({journey.Number})";
                    row.FindViewById<TextView>(Resource.Id.txtDescription).Text = journey.Description;
                }
                else
                {
                    // Other products show only the description in the category field and hide the
                    // second line.
                    row.FindViewById<TextView>(Resource.Id.txtCategory).Text = journey.Description;
                    row.FindViewById<TextView>(Resource.Id.txtDescription).Visibility = ViewStates.Gone;
                }
                row.FindViewById<TextView>(Resource.Id.txtGroup).Visibility = ViewStates.Gone;
                row.FindViewById<TextView>(Resource.Id.txtRemainingLabel).Visibility = ViewStates.Gone;
                row.FindViewById<ImageView>(Resource.Id.imgStatus).SetImageResource(GetStatusImage(journey.Complete));
                row.FindViewById<Button>(Resource.Id.btnHelp).Visibility = ViewStates.Gone;
                return row;
            }

            /// <summary>
            /// Complete journeys get the completed icon; all others get the default icon.
            /// </summary>
            private int GetStatusImage(bool complete)
            {
                if (complete)
                    return Resource.Drawable.completed;
                else
                    return Resource.Drawable.defaulticon;
            }
        }


        #endregion
    }
}
