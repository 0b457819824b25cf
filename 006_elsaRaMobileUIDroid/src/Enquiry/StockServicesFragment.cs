/*
 * Lists the services of a stock item, taken from a StockInfoController that the host passes in
 * through Init once the fragment's activity is created. Init binds an adapter over State.Services
 * and subscribes to FormStateChanged and ServicesLoaded, which reload the list on the UI thread;
 * OnDestroy unhooks them. An optional switch replaces the list with the controller's
 * FilterServices result for its checked state. Each row shows code and description, the last
 * service date or a no-service message, and the period and interval figures.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    internal class StockServicesFragment : ListFragment
    {
        public const string FragmentTag = "StockServicesFragment";
        /// <summary>
        /// Together these three make 30 December 1899, which rows treat like DateTime.MinValue: a
        /// last service on either date counts as none.
        /// </summary>
        private const int SqlServerMinDateYear = 1899;
        private const int SqlServerMinDateMonth = 12;
        private const int SqlServerMinDateDay = 30;
    
        private Switch tglActiveFilter;
        private StockInfoController controller;
        private ServicesAdapter adapter;
        /// <summary>
        /// Kept from OnCreateView because SetUpControls looks up the switch in it, so Init needs
        /// OnCreateView to have run first.
        /// </summary>
        private View view;

        public void Init(StockInfoController controller)
        {
            // Hooking events only when the controller changes avoids duplicate handlers when Init
            // is called again with the same controller.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += OnServicesUpdated;
                this.controller.ServicesLoaded += OnServicesUpdated;
            }

            adapter = new ServicesAdapter(Activity, this.controller.State.Services);
            this.ListAdapter = adapter;

            SetUpControls();
        }

        private void SetUpControls()
        {
            tglActiveFilter = view.FindViewById<Switch>(Resource.Id.tglActiveFilter);
            // Invisible rather than Gone, so the hidden switch keeps its space in the layout; it
            // is shown and wired only when the controller asks for the toggle.
            tglActiveFilter.Visibility = ViewStates.Invisible;
            if (controller != null && controller.ShowActiveServicesToggle)
            {
                tglActiveFilter.Visibility = ViewStates.Visible;
                tglActiveFilter.CheckedChange += TglActiveFilter_CheckedChange;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.StockInfoServicesFragment, container, false);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // This call is what leads to Init, and it runs after OnCreateView, so view is already
            // set by then.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= OnServicesUpdated;
                controller.ServicesLoaded -= OnServicesUpdated;
            }
        }

        private void OnServicesUpdated(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                // The refresh reads State.Services from the controller.
                Activity.RunOnUiThread(() => adapter.UpdateItems(controller.State.Services));
            }
        }

        private void TglActiveFilter_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            var showOnlyActive = e.IsChecked;
            // Checked shows FilterServices(true) and unchecked FilterServices(false); the
            // controller decides which services each call returns.
            adapter.UpdateItems(controller.FilterServices(showOnlyActive));
        }

        private class ServicesAdapter : ModelAdapter<elsaRa.Mobile.AppBusinessServices.Models.ItemService>
        {
            public ServicesAdapter(Activity context, List<elsaRa.Mobile.AppBusinessServices.Models.ItemService> items) 
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];

                View view = convertView;
                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.ListItem_StockInfoService, null);
                }

                var titleText = view.FindViewById<TextView>(Resource.Id.txtService_Title);
                titleText.Text = $"{item.Code} - {item.Description}";

                var lastServiceText = view.FindViewById<TextView>(Resource.Id.txtService_LastService);
                // Example: a LastService of 30/12/1899 or DateTime.MinValue shows
                // ItemService_NoLastService; any other date is appended to the last-performed
                // label in short date format.
                if (item.LastService == DateTime.MinValue || item.LastService == new DateTime(SqlServerMinDateYear, SqlServerMinDateMonth, SqlServerMinDateDay))
                {
                    lastServiceText.SetText(Resource.String.ItemService_NoLastService);
                }
                else
                {
                    lastServiceText.Text = $"{context.Resources.GetString(Resource.String.ItemService_LastServicePerformed)} {item.LastService.ToShortDateString()}";
                }

                // The info line reads PeriodName, a dash, the HMR services label with Interval, a
                // dash, then the HMR interval label with LastInterval; both labels come from
                // string resources for every row.
                string laststr = context.GetString(Resource.String.ItemService_HMRServices);
                string intstr = context.GetString(Resource.String.ItemService_HMRInterval);
                var infoText = view.FindViewById<TextView>(Resource.Id.txtService_Info);
                infoText.Text = string.Format("{0} - {1} {2} - {3} {4}", item.PeriodName, laststr, item.Interval, intstr, item.LastInterval);

                return view;
            }
        }
    }
}
