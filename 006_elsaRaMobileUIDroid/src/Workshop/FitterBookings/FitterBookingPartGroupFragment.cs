/*
 * Shows the product groups held in a fitter booking allocation controller's state as a list, and
 * lets the user choose one. The controller must be set through Init by the time OnActivityCreated
 * builds the adapter, because that step and OnPause use it without a null check. Tapping a row
 * runs the controller's SelectGroup through a task fragment. When the controller raises
 * FormStateChanged, the list is rebuilt on the UI thread. OnPause saves the controller state and
 * OnDestroy detaches the handler.
 */
using elsaRa.Mobile.UI.Droid.Support;
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using Android.Runtime;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using Android.Graphics.Drawables;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    internal class FitterBookingPartGroupFragment : ListFragment
    {
        public const string FragmentTag = "FitterBookingPartGroupFragment";

        #region Properties

        FitterBookingAllocationController controller;
        private ProductGroupAdapter adapter;

        #endregion

        public FitterBookingPartGroupFragment() : base()
        {
        }

        public void Init(FitterBookingAllocationController controller)
        {
            // The comparison keeps repeated Init calls with the same controller from subscribing
            // the handler again, which would refresh the list once per subscription.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // This reaches ListView, so Init needs the fragment's view to exist already.
            this.ListView.Divider = null;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ListView.SetBackgroundColor(this.Resources.GetColor(Resource.Color.activity_find_background));
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (this.Activity is IFragmentActivity)
            {
                ((IFragmentActivity)this.Activity).InitializeFragment(this);
            }

            // The adapter starts from the product groups in the controller's state at this moment;
            // later changes reach it only through RefreshState.
            this.adapter = new ProductGroupAdapter(this.Activity, this.controller.State.ProductGroups);

            this.ListAdapter = this.adapter;
        }

        public override void OnPause()
        {
            base.OnPause();

            this.UpdateState();

            this.controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (this.controller != null)
            {
                // Removing the handler stops the controller from calling back into a destroyed
                // fragment and from keeping it referenced.
                this.controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // The item is read before the task starts, so the lambda works on the row that was
            // tapped.
            FitterBookingAllocationFormStateProductGroup item = this.adapter[position];

            var task = TaskFragment.GetFragment<FitterBookingPartTaskFragment>(this.Activity.FragmentManager, "FitterBookingPartTaskFragment");

            task.ExecuteGenericTask(() =>
            {
                this.controller.SelectGroup(item);
            });
        }

        private void SetupControls(View v)
        {
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached. The event may also arrive off the UI
            // thread, so the refresh is posted to that thread.
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() => { this.RefreshState(); });
            }
        }

        private void RefreshState()
        {
            var state = this.controller.State;
            this.adapter.UpdateItems(state.ProductGroups);
            // The ListView redraws only after this notification, so it must follow UpdateItems.
            this.adapter.NotifyDataSetChanged();
        }

        private void UpdateState()
        {
        }

        #region Private Classes
        private class ProductGroupAdapter : ModelAdapter<FitterBookingAllocationFormStateProductGroup>
        {
            public ProductGroupAdapter(Activity context, List<FitterBookingAllocationFormStateProductGroup> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = base[position];
                var v = base.GetLayout(convertView, Resource.Layout.ProductGroupRowDark);
                v.FindViewById<TextView>(Resource.Id.textProductGroupRowCode).Text = item.Code;
                v.FindViewById<TextView>(Resource.Id.textProductGroupRowName).Text = item.Name;
                // Each row shows only the code and the name, so the information field is hidden.
                v.FindViewById<TextView>(Resource.Id.textProductGroupRowInformation).Visibility = ViewStates.Gone;
                return v;
            }
        }
        #endregion
    }
}
