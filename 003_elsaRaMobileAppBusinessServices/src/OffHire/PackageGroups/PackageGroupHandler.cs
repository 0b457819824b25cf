using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.PackageGroups
{
    /// <summary>
    /// Decides whether a scanned return belongs to a package group and, if so, returns the group,
    /// flags it as broken, or asks for the group to be scanned instead.
    /// </summary>
    public class PackageGroupHandler
    {
        public PackageGroupHandler(IAppServices session, ItemOffHireController controller,
                                   IOffHireTextManager textManager, ITransactionExecutor transactionExecutor,
                                   IPackageGroupHelper packageGroupHelper)
        {
            this.session = session ?? throw new NullReferenceException(nameof(session));
            this.controller = controller ?? throw new NullReferenceException(nameof(controller));
            this.packageGroupHelper = packageGroupHelper ??
                                      throw new NullReferenceException(nameof(packageGroupHelper));
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            this.transactionExecutor = transactionExecutor ??
                                       throw new NullReferenceException(nameof(transactionExecutor));
        }

        private readonly IAppServices session;
        private readonly ItemOffHireController controller;
        private readonly IPackageGroupHelper packageGroupHelper;
        private readonly IOffHireTextManager textManager;
        private readonly ITransactionExecutor transactionExecutor;

        /// <summary>
        /// Check to see if the scanned off item is a package group item that needs to be offhired.
        /// Or if its a package group item that needs to be broken from its owning group.
        /// </summary>
        internal bool HandlePackageGroup(ItemOffHireItem item)
        {
            bool wasGroup = false;

            // Offline there is no check at all, so every scan is treated as a plain item and false
            // is returned.
            if (session.Online)
            {
                var transaction = new Transaction(TransactionType.CheckPackageGroup);
                transaction.Parameters.Add(ParameterType.ItemNo, item.Barcode);
                var result = transactionExecutor.ExecuteTransaction(transaction);

                // A failed call also returns false, so the scan carries on as an ordinary item
                // rather than being blocked.
                if (result.Success)
                {
                    // Only the first row of the first table is read; an empty result table would
                    // throw here rather than count as no group.
                    var checkResult = (CheckResult) Convert.ToInt32(result.Data.Tables[0].Rows[0]["Result"]);

                    var groupCode = result.Data.Tables[0].Rows[0]["GroupCode"].ToString();
                    var contNo = result.Data.Tables[0].Rows[0]["ContNo"].ToString();
                    var itemNo = result.Data.Tables[0].Rows[0]["ItemNo"].ToString();

                    // NoGroup and any unlisted code fall through, leaving wasGroup false.
                    switch (checkResult)
                    {
                        case CheckResult.GroupFound:
                            OffhireGroup(groupCode, contNo, item);
                            wasGroup = true;
                            break;

                        case CheckResult.GroupFoundBroken:
                            ShowBrokenGroup(groupCode, item);
                            wasGroup = true;
                            break;

                        case CheckResult.ItemIsInGroup:
                            ShowItemIsInGroup(groupCode, item, itemNo);
                            wasGroup = true;
                            break;
                    }
                }
            }

            return wasGroup;
        }

        /// <summary>
        /// Handles the option to offhire a package group rather than an item
        /// </summary>
        private void OffhireGroup(string groupCode, string contNo, ItemOffHireItem offhireItem)
        {
            // Reads the group definition from the helper; the scanned item is then replaced by one
            // scan per member item.
            var group = packageGroupHelper.GetPackageGroup(groupCode, false);

            // Scan the unique items first, because the parent item HAS to be
            // scanned first in case it has been offhired.
            foreach (var item in group.Items.OrderBy(x => !x.Unique))
                controller.ProcessBarcode(item.ItemNo, contNo, false, false, groupCode, item.Quantity, "");

            // Finally remove the group item itself
            controller.State.Items.Remove(offhireItem);
        }

        /// <summary>
        /// Handles the output informing the user they tried to offhire a broken (nothing to offhire) package group.
        /// </summary>
        private void ShowBrokenGroup(string groupCode, ItemOffHireItem item)
        {
            item.Status = ItemOffHireItem.StatusEnum.Error;
            item.PackageGroup = groupCode;
            item.Details = textManager.OffHirePackageGroupBroken();
        }

        /// <summary>
        /// Handles informing the user they are scanning an item that is in a package group.
        /// They will have to scan the package group itself to process it off.
        /// </summary>
        private void ShowItemIsInGroup(string groupCode, ItemOffHireItem item, string itemNo)
        {
            // The item stays in the list with this status, so staff must scan the group code
            // rather than the member.
            item.Status = ItemOffHireItem.StatusEnum.BreakPackageGroup;
            item.PackageGroup = groupCode;
            // The format string takes the item number as {0} and the group code as {1}.
            item.Details = string.Format(textManager.OffHirePackageGroupItem(), itemNo, groupCode);
        }


        /// <summary>
        /// The numbers must match the Result values returned by the CheckPackageGroup transaction;
        /// NoGroup is 4, not 0.
        /// </summary>
        private enum CheckResult
        {
            NoGroup = 4,
            GroupFound = 1,
            GroupFoundBroken = 2,
            ItemIsInGroup = 3
        }
    }
}
