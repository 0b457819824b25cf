/*
 * Fills one list row per transaction. It gets a recycled or newly inflated TransactionListItem
 * view from the base adapter's GetLayout, writes the type, status, date and server details into
 * it, and passes the details view to the base's SetTextVisibility.
 */
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.App.Transactions
{
    /// <summary>
    /// A row per transaction: its type, status, date and the server's details.
    /// </summary>
    internal class TransactionAdapter : AdapterBase<Transaction>
    {
        public TransactionAdapter(Activity context, List<Transaction> items) : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is passed so a recycled row can be reused; all four text fields are
            // written again below, so a reused row shows none of its previous transaction's text.
            var view = GetLayout(convertView, Resource.Layout.TransactionListItem);
            var transaction = items[position];

            view.FindViewById<TextView>(Resource.Id.txtTransactionType).Text = transaction.Type.ToString();
            view.FindViewById<TextView>(Resource.Id.txtTransactionStatus).Text = transaction.Status.ToString();
            // "g" is the current culture's general pattern: its short date followed by its short
            // time.
            view.FindViewById<TextView>(Resource.Id.txtTransactionDate).Text = transaction.Date.ToString("g");

            var details = view.FindViewById<TextView>(Resource.Id.txtTransactionDetails);
            details.Text = transaction.Details;
            SetTextVisibility(details);

            return view;
        }
    }
}
