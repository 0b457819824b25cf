/*
 * Implements a generic list screen that runs searches through a controller and shows the results.
 * The controller is kept on a task fragment looked up by tag in the FragmentManager, so if that
 * fragment already holds one it is reused rather than built again through GetController. A search
 * can start from the Enter key, the search button, or search text passed in the starting intent,
 * and each one runs through the task fragment. The controller's SearchComplete event then brings
 * the results onto the UI thread and into the subclass's adapter. Subclasses supply GetController,
 * assign adapter, and may override SetView, SetupControls and the completion handler.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using System.Linq;
using Android.Runtime;
using Android.Graphics;
using Android.Content;
using Android.Graphics.Pdf;
using Android.Content.PM;
using elsaRa.Mobile.CommonData.Enums;
using System.Windows.Input;
using elsaRa.Mobile.AppBusinessServices.Helpers;

namespace elsaRa.Mobile.UI.Droid.Search
{
    [Activity]
    abstract class SearchActivityBase<TController, TResult, TAdapter> : SearchListActivityBase
        where TController : SearchControllerBase<TResult>
        where TAdapter : ISearchAdapter<TResult>
    {
        /// <summary>
        /// Of these intent extra names, only SearchTextKey and ItemNoKey are read here.
        /// </summary>
        public const string SearchTextKey = "SearchText";
        public const string FilterKey = "SearchFilter";
        public const string ResultKey = "Result";
        public const string ItemNoKey = "ItemNo";
        public const string ExtraResultKey = "ExtraResult";
        public const string MandatoryInspectionKey = "MandatoryInspectionKey";

        protected TController controller;

        protected AdvancedSearchTaskFragment<TController, TResult> taskFragment;

        protected EditText txtSearch;
        protected string ItemNo;

        protected ImageButton btnSearch;

        protected TAdapter adapter;

        protected abstract TController GetController();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // With no session, setup stops here, so no fragment, controller, views or handlers are
            // created.
            if (Session == null) return;

            taskFragment = TaskFragment.GetFragment<AdvancedSearchTaskFragment<TController, TResult>>(FragmentManager, "AdvancedSearchTaskFragment");
            if (taskFragment.Controller == null)
                taskFragment.Controller = GetController();

            controller = taskFragment.Controller;
            // The handler is added once per activity instance and removed in OnDestroy, so a
            // controller reused by a later instance does not keep calling a destroyed activity.
            controller.SearchComplete += Controller_SearchComplete;

            SetView();

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            // StateVisible opens the keyboard on entry, and AdjustPan pans the window instead of
            // resizing it.
            Window.SetSoftInputMode(SoftInput.AdjustPan | SoftInput.StateVisible);

            SetupControls();
        }

        protected virtual void SetView()
        {
            SetContentView(Resource.Layout.search_simple_listview_screen);
        }

        protected override void OnStart()
        {
            base.OnStart();

            var searchText = Intent.GetStringExtra(SearchTextKey);
            ItemNo = Intent.GetStringExtra(ItemNoKey);

            // The search text is removed after reading, so a later OnStart (for example, after
            // returning from another screen) does not run the same search again. ItemNo is kept
            // and reread each time.
            Intent.RemoveExtra(SearchTextKey);

            if (!string.IsNullOrWhiteSpace(searchText))
            {
                txtSearch.Text = searchText;
                // Places the cursor after the prefilled text.
                txtSearch.SetSelection(txtSearch.Length());
                taskFragment.ExecuteSearch(txtSearch.Text, ItemNo);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
                controller.SearchComplete -= Controller_SearchComplete;
        }

        protected virtual void SetupControls()
        {
            txtSearch = FindViewById<EditText>(Resource.Id.txtSearch);
            txtSearch.KeyPress += (object sender, View.KeyEventArgs e) => {
                // Only the key-up of Enter runs a search, so one press gives one search. Every
                // other key is marked unhandled so the EditText still receives the typing.
                if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
                {
                    e.Handled = true;
                    taskFragment.ExecuteSearch(txtSearch.Text, ItemNo);
                }
                else
                    e.Handled = false;
            };

            btnSearch = FindViewById<ImageButton>(Resource.Id.searchButton);
            btnSearch.Click += (sender, e) => {
                taskFragment.ExecuteSearch(txtSearch.Text, ItemNo);
            };
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            KeyboardHelper.HideSoftKeyboard(this, txtSearch);
        }

        /// <summary>
        /// SearchComplete may be raised off the UI thread, so the list update is posted through
        /// RunOnUiThread.
        /// </summary>
        protected virtual void Controller_SearchComplete(object sender, EventArgs e)
        {
            RunOnUiThread(UpdateControls);
        }

        private void UpdateControls()
        {
            adapter.UpdateItems(controller.Results);

            // The keyboard is hidden only when results came back, so after an empty search it
            // stays open for another query.
            if (controller.Results.Any())
            {
                KeyboardHelper.HideSoftKeyboard(this, txtSearch);
            }
        }
    }
}
