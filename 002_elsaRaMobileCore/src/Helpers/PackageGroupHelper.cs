/*
 * Keeps package groups and their items in the local database, and breaks package groups through
 * legacy transactions. GetPackageGroup refreshes the local rows from the server when online and
 * not forced offline, and always returns the result of a local load. Breaking a group either runs
 * the transaction live or queues it for later, depending on the LiveAllocations option. Process
 * chains a break with caller-supplied allocate, add and message callbacks. All members share one
 * session for connectivity, the database and transaction execution.
 */
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.Core.Helpers
{
    public class PackageGroupHelper : IPackageGroupHelper
    {
        private Session session;

        public PackageGroupHelper(Session session)
        {
            this.session = session;
        }

        public PackageGroup GetPackageGroup(string code, bool useOfflineData)
        {
            if (this.session.Online && !useOfflineData)
            {
                var transaction = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.GetPackageGroup);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.PGrpCode, code);
                var res = this.session.ExecuteTransaction(transaction);

                // Local rows are deleted only after a successful reply, so a failed request leaves
                // the previous local copy in place for LoadPackageGroup.
                if (res.Success)
                {
                    this.DeletePackageGroup(code);

                    // The reply is read by position: table 0 holds group rows and table 1 holds
                    // item rows. Items are tied to their group through the shared Code column,
                    // which LoadPackageGroup filters on.
                    foreach (System.Data.DataRow row in res.Data.Tables[0].Rows)
                    {
                        var group = new PackageGroup
                        {
                            Code = row["Code"].ToString()
                        };

                        session.DBData.Save(group);
                    }

                    foreach (System.Data.DataRow row in res.Data.Tables[1].Rows)
                    {
                        var item = new PackageGroupItem
                        {
                            Code = row["Code"].ToString(),
                            ItemNo = row["ItemNo"].ToString(),
                            ItemDesc = row["ItemDesc"].ToString(),
                            Quantity = row["Quantity"].ConvertToDouble(),
                            Unique = System.Convert.ToBoolean(row["Unique"]),
                            GrpCode = row["GrpCode"].ToString(),
                            InspRecId = row["RecId"].ToString()
                        };

                        session.DBData.Save(item);
                    }
                }
            }

            return this.LoadPackageGroup(code);
        }

        /// <summary>
        /// Returns true if package broken successfully, false otherwise
        /// </summary>
        public bool BreakPackageGroup(string groupCode, string customer, bool overridePermanent, string contractNumber, string contractType, ref MobileWorkingService.ElsaRaTranResultWrite tranResult)
        {
            // This overload passes the full write result back to the caller through tranResult,
            // which Process uses to show the failure details.
            var transaction = BuildBreakPackageGroupTransaction(groupCode, customer, overridePermanent, contractNumber, contractType);

            // Live allocations
            if (this.session.MobileSystemOptions.LiveAllocations)
            {
                tranResult = this.session.ExecuteTransaction<MobileWorkingService.ElsaRaTranResultWrite>(transaction, false, this.session.WebService.DoElsaRaWriteTransaction);
                return tranResult.Success;
            }
            else
            {
                // Save break transaction since not live
                session.SaveTransaction(transaction);
                return true;
            }
        }

        /// <summary>
        /// Breaks a package group without handing back the transaction result
        /// </summary>
        public bool BreakPackageGroup(string groupCode, string customer, bool overridePermanent, string contractNumber, string contractType)
        {
            // Same branching as the overload above, but the write result is discarded and only its
            // Success flag is returned.
            var transaction = BuildBreakPackageGroupTransaction(groupCode, customer, overridePermanent, contractNumber, contractType);

            // Live allocations
            if (this.session.MobileSystemOptions.LiveAllocations)
            {
                var res = this.session.ExecuteTransaction<MobileWorkingService.ElsaRaTranResultWrite>(transaction, false, this.session.WebService.DoElsaRaWriteTransaction);
                return res.Success;
            }
            else
            {
                // Save break transaction since not live
                session.SaveTransaction(transaction);
                return true;
            }
        }

        /// <summary>
        /// Builds the BreakPackageGroup transaction shared by both overloads: group code, account,
        /// permanent-accessory override, contract number and contract type.
        /// </summary>
        private CommonData.TransactionClasses.LegacyTransactionClasses.Transaction BuildBreakPackageGroupTransaction(string groupCode, string customer, bool overridePermanent, string contractNumber, string contractType)
        {
            var transaction = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.BreakPackageGroup);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.PGrpCode, groupCode);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.Acct, customer);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.OverridePermanentAccessory, overridePermanent);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.ContNo, contractNumber);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.ContType, contractType);
            return transaction;
        }

        /// <summary>
        /// Removes the group and its items by code so the fresh server rows replace them rather
        /// than add to them.
        /// </summary>
        private void DeletePackageGroup(string code)
        {
            this.session.DBData.ExecuteNonQuery("Delete From PackageGroup Where Code = ?", code);
            this.session.DBData.ExecuteNonQuery("Delete From PackageGroupItem Where Code = ?", code);
        }

        private PackageGroup LoadPackageGroup(string code)
        {
            // Returns null when no group row exists for the code, in which case no items are
            // attached.
            var value = this.session.DBData.Query<PackageGroup>("Select * From PackageGroup Where Code = ?", code).FirstOrDefault();

            if (value != null)
            {
                value.Items = this.session.DBData.GetTable<PackageGroupItem>().Where(x => x.Code == code).ToList();
            }

            return value;
        }

        /// <summary>
        /// Breaks the package group with contract type "1", then hands the items to the callbacks.
        /// Every allocation runs before any addition.
        /// </summary>
        public void Process(System.Collections.Generic.List<TempPackageGroupItem> items, bool addExtras, bool overridePermanent, string packageCode, string acct, string contNo, System.Action<TempPackageGroupItem> AddItem, System.Action<TempPackageGroupItem> AllocateItem, System.Action<AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase.MessageType, string, string> raiseShowMessage)
        {
            var res = new MobileWorkingService.ElsaRaTranResultWrite();
            if (this.BreakPackageGroup(packageCode, acct, overridePermanent, contNo, "1", ref res))
            {
                // Substituted items match both filters. For example, with A Allocated, B Extra, C
                // Substituted and addExtras true, the calls are AllocateItem(A), AllocateItem(C),
                // AddItem(B), AddItem(C).
                foreach (var item in items.Where(x => x.Status == TempPackageGroupItem.AllocationStatus.Allocated || x.Status == TempPackageGroupItem.AllocationStatus.Substituted))
                {
                    AllocateItem(item);
                }
                if (addExtras)
                {
                    foreach (var item in items.Where(x => x.Status == TempPackageGroupItem.AllocationStatus.Extra || x.Status == TempPackageGroupItem.AllocationStatus.Substituted))
                    {
                        AddItem(item);
                    }
                }
            }
            else
            {
                // The title falls back to an empty string when the resource is null. The details
                // come from the write result, which is only filled on the live path, because the
                // queued path always reports success.
                var title = Common.Resources.Strings.BreakingPackageGroup ?? "";
                raiseShowMessage(AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase.MessageType.Error, title, res.Details);
            }
        }

        /// <summary>
        /// Executes the given package group check transaction
        /// </summary>
        public MobileWorkingService.ElsaRaTranResult ExecuteQuickOffHirePackageGroupCheck(CommonData.TransactionClasses.LegacyTransactionClasses.Transaction transaction)
        {
            // The caller's transaction is executed as given. Nothing is written to or read from
            // the local database.
            return this.session.ExecuteTransaction(transaction);
        }
    }
}
