/*
 * Item step of the part allocation flow: a list of FitterBookingAllocationFormStateItem entries
 * from the controller's state, each row showing item number and description. The controller
 * arrives from the host activity through InitializeFragment and Init during OnActivityCreated,
 * just before the adapter is built from controller.State.Items. Tapping a row passes that item to
 * controller.SelectItem as a task on the FitterBookingPartTaskFragment. Each FormStateChanged
 * reloads the list on the UI thread.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    class FitterBookingPartItemFragment : ListFragment
    {
        public const string FragmentTag = "FitterBookingPartItemFragment";

        private FitterBookingAllocationController controller;
        /// <summary>
        /// Created in OnActivityCreated right after Init, so it exists before any row can be
        /// tapped.
        /// </summary>
        private ItemAdapter adapter;

        public FitterBookingPartItemFragment()
        {
        }

        /// <summary>
        /// Unlike the other tabs, Init does not redraw; the adapter built right after it supplies
        /// the first rows. ListView is usable here because Init is called from OnActivityCreated,
        /// after the list view exists.
        /// </summary>
        public void Init(FitterBookingAllocationController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged +=
                    controller_FormStateChanged;
            }
            ListView.Divider = null;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Applied once the ListFragment's own list view has been created.
            ListView.SetBackgroundColor(Resources.GetColor(
                Resource.Color.ListBackgroundColor));
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Must come before the adapter below, which reads controller.State.Items and needs
            // controller set.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }

            adapter = new ItemAdapter(
                Activity,
                controller.State.Items);

            ListAdapter = adapter;
        }

        public override void OnPause()
        {
            base.OnPause();

            UpdateState();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -=
                    controller_FormStateChanged;
            }
        }

        public override void OnListItemClick(
            ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // The item is taken from the adapter on the UI thread before the task starts, so the
            // selection is the tapped row even if the list reloads meanwhile.
            FitterBookingAllocationFormStateItem item = adapter[position];
            TaskFragment.GetFragment<FitterBookingPartTaskFragment>(
                Activity.FragmentManager,
                FitterBookingPartTaskFragment.FragmentTag).ExecuteGenericTask(
                    () => { controller.SelectItem(item); });
        }

        private void SetupControls(View v)
        {
        }
        
        private void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                    {
                        RefreshState();
                    });
            }
        }

        /// <summary>
        /// Replaces the adapter's items with the state's current list and makes the list redraw.
        /// </summary>
        private void RefreshState()
        {
            FitterBookingAllocationFormState state = controller.State;

            adapter.UpdateItems(state.Items);
            adapter.NotifyDataSetChanged();
        }

        private void UpdateState()
        {
        }

        /// <summary>
        /// Renders each state item with the FitterBookingPartListItem layout, giving GetLayout the
        /// row view the list offers. The matching-name field is always hidden in this list.
        /// </summary>
        private class ItemAdapter : ModelAdapter<FitterBookingAllocationFormStateItem>
        {
            public ItemAdapter(Activity context,
                List<FitterBookingAllocationFormStateItem> items)
                : base(context, items)
            {
            }

            public override View GetView(
                int position, View convertView, ViewGroup parent)
            {
                var item = (FitterBookingAllocationFormStateItem)this[position];
                View view = GetLayout(convertView, Resource.Layout.FitterBookingPartListItem);

                view.FindViewById<TextView>(
                    Resource.Id.txtItemNo).Text = item.ItemNo;
                view.FindViewById<TextView>(
                    Resource.Id.txtDescription).Text = item.Description;
                view.FindViewById<TextView>(
                    Resource.Id.txtMatchingName).Visibility = ViewStates.Gone;

                return view;
            }
            
        }


    }
}
