namespace elsaRa.Mobile.UI.Droid.ErrorManagement
{
    using System;
    using System.Linq;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using elsaRa.Mobile.AppBusinessServices.ErrorManagement;
    using elsaRa.Mobile.AppBusinessServices.Models;
    using elsaRa.Mobile.Core;
    using elsaRa.Mobile.UI.Droid.App;
    using elsaRa.Mobile.UI.Droid.Support;

    /// <summary>
    /// An activity for displaying error logs
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTop, Label = "@string/ErrorLog")]
    internal class ErrorActivity : ListActivity
    {
        /// <summary>
        /// The error adapter
        /// </summary>
        private ErrorItemAdapter adapter;

        /// <summary>
        /// Initialize the options menu.
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <returns>True if the menu creation succeeded</returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.ErrorItemActions, menu);

            // The delete-all action is hidden when there are no errors to delete.
            if (!ErrorDatabaseWrapper.GetErrorCollection().Any())
            {
                menu.FindItem(Resource.Id.DeleteError).SetVisible(false);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Handle when one of the options is selected.
        /// </summary>
        /// <param name="item">One of the valid ErrorItemActions commands</param>
        /// <returns>True if the delete option was chosen otherwise superclass executed.</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                case Resource.Id.DeleteError:
                    // Nothing is deleted until the user confirms; the negative handler does
                    // nothing.
                    DialogHelper.ShowAreYouSure(this, GetString(Resource.String.ErrorDeleteLog), (x, y) =>
                                {
                                    ErrorDatabaseWrapper.DeleteErrorCollection();
                                    // The list is re-read after deletion because the adapter holds
                                    // its own list.
                                    this.adapter.UpdateItems(ErrorDatabaseWrapper.GetErrorCollection());
                                },
                                (x, y) =>
                                {
                                });
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Raised when created.
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ErrorActivity);

            var currentSession = SessionLocator.GetSession(false);

            // Without a session the screen stays empty, and no adapter, click handler or context
            // menu is attached.
            if (currentSession == null) return;

            // instantiate the adapter and set the list view to use it
            adapter = new ErrorItemAdapter(this, ErrorDatabaseWrapper.GetErrorCollection());
            ListAdapter = adapter;

            // attach an event to the list item being clicked
            ListView.ItemClick += ListView_ItemClick;
            RegisterForContextMenu(ListView);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// Listviews the item clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AdapterView.ItemClickEventArgs"/> instance containing the event data.</param>
        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The position index is valid only while the adapter list matches what is on screen.
            var selectedError = ((ErrorItemAdapter)ListAdapter)[e.Position];
            StartShowErrorActivity(selectedError);
        }

        /// <summary>
        /// Raised when the context menu last appeared.
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <param name="v">The v.</param>
        /// <param name="menuInfo">The menu info.</param>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            MenuInflater.Inflate(Resource.Menu.ErrorItemContextMenu, menu);
        }

        /// <summary>
        /// Raised when a context menu item is selected.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True if selected else the default is returned</returns>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            // The row is resolved before the switch so both actions work on the same error.
            var selectedError = adapter[((AdapterView.AdapterContextMenuInfo)item.MenuInfo).Position];

            switch (item.ItemId)
            {
                case Resource.Id.ViewErrorDetailsMenu:
                    StartShowErrorActivity(selectedError);
                    return true;

                case Resource.Id.DeleteErrorMenu:
                    // The store is changed first and then re-read, so the list shows what is
                    // actually stored.
                    ErrorDatabaseWrapper.DeleteError(selectedError);
                    adapter.UpdateItems(ErrorDatabaseWrapper.GetErrorCollection());
                    return true;
            }

            return base.OnContextItemSelected(item);
        }

        /// <summary>
        /// Starts the show error activity.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        private void StartShowErrorActivity(Error errorMessage)
        {
            var showErrorIntent = new Intent(this, typeof(ShowSavedError));
            showErrorIntent.PutExtra("MessageKey", errorMessage.Message);
            showErrorIntent.PutExtra("StackTraceKey", errorMessage.StackTrace);
            showErrorIntent.PutExtra("ExceptionTypeKey", errorMessage.Type);
            // ShowSavedError (through ShowError) reads these keys, so names must be kept in step with it.
            showErrorIntent.PutExtra("ErrorIdKey", errorMessage.Id);

            StartActivity(showErrorIntent);
        }

        /// <summary>
        /// Called when the activity is resumed.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // update the adapter because this is a static class and the ErrorActivity has dynamically loaded
            var items = ErrorDatabaseWrapper.GetErrorCollection();

            // An adapter created here is never assigned to ListAdapter, so nothing shows until
            // OnCreate has set one.
            if (adapter == null)
            {
                adapter = new ErrorItemAdapter(this, items);
            }
            else
            {
                // Picks up errors logged elsewhere while this screen was in the background.
                adapter.UpdateItems(items);
            }
        }

        /// <summary>
        /// Called when destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ListView.ItemClick -= ListView_ItemClick;
        }
    }
}
