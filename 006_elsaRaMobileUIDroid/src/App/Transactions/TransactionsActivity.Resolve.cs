/*
 * Gives the partial ResolveActions its body: the tapped transaction goes, with the shared
 * controller, to the TransactionsTaskFragment found under its FragmentTag.
 */
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.App.Transactions
{
    internal partial class TransactionsActivity
    {
        partial void ResolveActions(Transaction transaction)
        {
            var taskFragment = TaskFragment.GetFragment<TransactionsTaskFragment>(FragmentManager, TransactionsTaskFragment.FragmentTag);
            taskFragment.ResolveActions(controller, transaction);
        }
    }
}
