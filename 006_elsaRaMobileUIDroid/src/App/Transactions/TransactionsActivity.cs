/*
 * OnCreate builds an empty list, then starts and binds MainService. When ServiceConnected runs,
 * the screen takes the controller, subscribes to its two events and fills the list; each later
 * event reloads the whole list on the UI thread. Until then controller is null, and every handler
 * that uses it checks for that, so taps and menu choices made before the bind completes do nothing
 * here. OnDestroy undoes the work in reverse: it detaches the events, then unbinds.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Services;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.App.Transactions
{
    /// <summary>
    /// The queued and failed transactions of the session. The screen starts the MainService (whose
    /// worker sends the queue) and binds to it for the shared TransactionController; the list is
    /// refreshed whenever the controller reports a change. A transaction that needs user input is
    /// resolved through TransactionsTaskFragment.
    /// </summary>
    [Activity(Label = "@string/Transactions")]
    internal partial class TransactionsActivity : ActivityBase
    {
        private ListView lstTransactions;
        private TransactionAdapter adapter;
        private MainServiceConnection serviceConnection;
        /// <summary>
        /// Null until ServiceConnected runs; menus, taps and refreshes all test it before use.
        /// </summary>
        private TransactionController controller;

        public MainServiceBinder Binder { get; set; }

        /// <summary>
        /// OnDestroy unbinds only while this is true and then clears it, so the connection is
        /// unbound at most once.
        /// </summary>
        public bool IsBound { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Transactions);

            // The list starts empty; RefreshTransactions fills it once the controller arrives.
            adapter = new TransactionAdapter(this, new List<Transaction>());
            lstTransactions = FindViewById<ListView>(Resource.Id.lstTransactions);
            lstTransactions.Adapter = adapter;
            lstTransactions.ItemClick += LstTransactions_ItemClick;
            RegisterForContextMenu(lstTransactions);
            TaskFragment.GetFragment<TransactionsTaskFragment>(FragmentManager, TransactionsTaskFragment.FragmentTag);

            var serviceIntent = new Intent(this, typeof(MainService));
            // Starting the service as well as binding it keeps it running after this screen
            // unbinds, so its worker can go on sending the queue. Bind.AutoCreate also creates it
            // if it is not running.
            StartService(serviceIntent);
            serviceConnection = new MainServiceConnection(this);
            BindService(serviceIntent, serviceConnection, Bind.AutoCreate);
        }

        /// <summary>
        /// Called by MainServiceConnection once Binder is set: takes the service's controller (or
        /// gives the service one when its worker has not made it yet) and shows the transactions.
        /// </summary>
        public void ServiceConnected()
        {
            var service = Binder.GetMainService();

            if (service.TransactionController == null)
            {
                // Because the new controller is stored on the service, later screens that bind get
                // this same instance.
                service.TransactionController = new TransactionController(Session);
            }

            controller = service.TransactionController;
            // The handlers go through RunOnUiThread because these events can arrive off the UI
            // thread. OnDestroy removes them; otherwise the service's controller would keep this
            // activity reachable.
            controller.TransactionsUpdated += Controller_TransactionsUpdated;
            controller.TransactionUpdated += Controller_TransactionUpdated;

            RefreshTransactions();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.TransactionsMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Before the bind completes, no menu action runs and the base handles the item.
            if (controller == null)
            {
                return base.OnOptionsItemSelected(item);
            }

            switch (item.ItemId)
            {
                case Resource.Id.RetryTransactions:
                    // The processor stops at a failed transaction; started again, the worker sends
                    // the failed transactions once more, oldest first.
                    controller.StartProcessor();
                    return true;

                case Resource.Id.DeleteCompletedTransactions:
                    controller.DeleteCompletedTransactions();
                    return true;

                case Resource.Id.DeleteAllTransactions:
                    // Deleting everything needs a confirmation first; the negative handler does
                    // nothing.
                    DialogHelper.ShowAreYouSure(this, GetString(Resource.String.DeleteAllTransactionsQuestion),
                        (sender, e) => controller.DeleteAllTransactions(),
                        (sender, e) => { });
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            MenuInflater.Inflate(Resource.Menu.TransactionContextMenu, menu);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (controller != null && item.ItemId == Resource.Id.DeleteTransactionMenu)
            {
                // The menu info carries the long-pressed row's position in the adapter's current
                // items. The transaction is captured now, so the dialog deletes that row even if
                // the list reloads while the dialog is open.
                var transaction = adapter[((AdapterView.AdapterContextMenuInfo)item.MenuInfo).Position];
                DialogHelper.ShowAreYouSure(this, GetString(Resource.String.DeleteTransactionQuestion),
                    (sender, e) => controller.DeleteTransaction(transaction),
                    (sender, e) => { });
                return true;
            }

            return base.OnContextItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A resolution screen has closed: the list shows what it changed.
            RefreshTransactions();
        }

        protected override void OnDestroy()
        {
            if (controller != null)
            {
                controller.TransactionsUpdated -= Controller_TransactionsUpdated;
                controller.TransactionUpdated -= Controller_TransactionUpdated;
            }

            // Unsubscribing comes before unbinding, while the controller reference is still in
            // hand.
            if (IsBound)
            {
                UnbindService(serviceConnection);
                IsBound = false;
            }

            base.OnDestroy();
        }

        private void LstTransactions_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var transaction = adapter[e.Position];

            // Only rows waiting for user input respond to a tap; rows with any other status are
            // ignored.
            if (controller != null && transaction.Status == Transaction.StatusEnum.NeedsUserInput)
            {
                ResolveActions(transaction);
            }
        }

        /// <summary>
        /// Resolves a transaction that needs user input (TransactionsActivity.Resolve.cs, through
        /// TransactionsTaskFragment).
        /// </summary>
        partial void ResolveActions(Transaction transaction);

        private void Controller_TransactionsUpdated(object sender, EventArgs e)
        {
            RunOnUiThread(RefreshTransactions);
        }

        /// <summary>
        /// Both events lead to a full reload; the single updated transaction t is not used to patch
        /// just its row.
        /// </summary>
        private void Controller_TransactionUpdated(object sender, EventArgs e, Transaction t)
        {
            RunOnUiThread(RefreshTransactions);
        }

        private void RefreshTransactions()
        {
            if (controller == null)
            {
                return;
            }

            // GetTransactions also reports, through firstDisplayItem, a position to scroll to. For
            // example, 3 selects the fourth row, while a negative value leaves the scroll position
            // as it is.
            adapter.UpdateItems(controller.GetTransactions(out var firstDisplayItem));

            if (firstDisplayItem >= 0)
            {
                lstTransactions.SetSelection(firstDisplayItem);
            }
        }
    }
}
