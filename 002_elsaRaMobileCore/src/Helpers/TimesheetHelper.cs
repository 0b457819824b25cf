/*
 * Fetches timesheet parameters, contracts and checklists. It uses a server transaction when the
 * session is online and reads the local database otherwise. For parameters and checklists, a
 * successful online read replaces the matching cached rows, and the result is then read back from
 * the local store, so both methods return local data either way. Contracts are not cached; offline
 * they come from local contract tables, through either a corporate SQL join or an office LINQ path
 * chosen by session.IsCorporate. A corporate online contract fetch also stores a driver-to-stock
 * link, which the offline corporate path later uses to turn a username into an item number.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.Core.Helpers
{
    /// <summary>
    /// Keeps no state besides the session passed to the constructor; every method works through
    /// session.DBData or session.ExecuteTransaction.
    /// </summary>
    class TimesheetHelper
    {
        #region Private Fields

        Session session;

        #endregion

        #region Subclasses

        /// <summary>
        /// One row shape filled by all three contract paths; the offline corporate SQL aliases its
        /// columns (Account, AccountName, ContItemRecId, Postcode, HireDate, HireTime) to match
        /// these property names.
        /// </summary>
        internal class TimesheetContractItem
        {
            public string ContNo { get; set; }
            public string Account { get; set; }
            public string AccountName { get; set; }
            public string DelName { get; set; }
            public string TheirRef { get; set; }
            public string ContItemRecId { get; set; }
            /// <summary>
            /// Set only by the online path; the offline office path never assigns it, so it stays
            /// false, and the corporate SQL selects no column with this name.
            /// </summary>
            public bool Complete { get; set; }
            public string Postcode { get; set; }

            public string Contact { get; set; }
            public string Telephone { get; set; }
            public DateTime DelDate { get; set; }
            public string DelTime { get; set; }
            public DateTime HireDate { get; set; }
            public string HireTime { get; set; }
        }

        #endregion

        #region Constructors

        public TimesheetHelper(Session session)
        {
            this.session = session;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// When online and the call succeeds, each returned data row is expanded into seven saved
        /// rows, one per day. For example, day i = 3 reads STDHRS#3 into Hours1 and OTHRS#3#1
        /// through OTHRS#3#5 into Hours2 to Hours6, while MINHOURS is copied unchanged to every
        /// day. Each extra data row adds another seven. Offline or on failure the stored rows stay
        /// as they were.
        /// </summary>
        public List<TimesheetParm> GetTimesheetParms(int tsno)
        {
            if (session.Online == true)
            {
                #region Online

                var transaction = new Transaction(TransactionType.MOBGetTimesheetParms);
                transaction.Parameters.Add(ParameterType.TimesheetNumber, tsno);
                var results = session.ExecuteTransaction(transaction);
                if (results.Success == true)
                {
                    // Delete existing times
                    DeleteTimesheetParms(tsno);

                    foreach (System.Data.DataRow row in results.Data.Tables[0].Rows)
                    {
                        for (int i = 1; i <= 7; i++)
                        {
                            var tsp = new TimesheetParm();
                            tsp.TsNo = tsno;
                            tsp.Hours1 = row["STDHRS#" + i].ConvertToDouble();
                            tsp.Hours2 = row["OTHRS#" + i + "#1"].ConvertToDouble();
                            tsp.Hours3 = row["OTHRS#" + i + "#2"].ConvertToDouble();
                            tsp.Hours4 = row["OTHRS#" + i + "#3"].ConvertToDouble();
                            tsp.Hours5 = row["OTHRS#" + i + "#4"].ConvertToDouble();
                            tsp.Hours6 = row["OTHRS#" + i + "#5"].ConvertToDouble();
                            tsp.MinHours = row["MINHOURS"].ConvertToDouble();
                            tsp.Day = i;
                            session.DBData.Save(tsp);
                        }
                    }
                }

                #endregion
            }

            return LoadTimesheetParms(tsno);
        }

        /// <summary>
        /// Rows are materialised, then ordered by Day in memory. When nothing is stored, seven rows
        /// are returned with only TsNo and Day (1 to 7) set; they are not saved here.
        /// </summary>
        public List<TimesheetParm> LoadTimesheetParms(int tsno)
        {
            // Get the timesheet parameters from the database
            var tsParms = session.DBData.GetTable<TimesheetParm>().Where(x => x.TsNo == tsno).ToList().OrderBy(x => x.Day).ToList();
            // If no timesheet parameters, create new ones
            if (tsParms.Count == 0)
            {
                for (int i = 1; i <= 7; i++)
                {
                    var tsp = new TimesheetParm();
                    tsp.TsNo = tsno;
                    tsp.Day = i;
                    tsParms.Add(tsp);
                }
            }

            return tsParms;
        }

        /// <summary>
        /// Online, a failed transaction yields an empty list rather than falling back to local
        /// data.
        /// </summary>
        public List<TimesheetContractItem> GetTimesheetContracts(string itemNo)
        {
            List<TimesheetContractItem> contracts;

            if (session.Online == true)
            {
                contracts = GetTimesheetContractsOnline(itemNo);
            }
            else
            {
                contracts = session.IsCorporate ? GetTimesheetContractsOfflineCorporate(itemNo) : GetTimesheetContractsOfflineOffice(itemNo);
            }

            return contracts;
        }

        /// <summary>
        /// Passing useOfflineData as true skips the server even when online. On success every
        /// ItemCheck row with this GrpCode is removed, then each returned row is saved. Its GrpCode
        /// comes from the row itself, so only rows carrying the requested code show up in the final
        /// filter.
        /// </summary>
        public List<ItemCheck> GetChecklist(string grpcode, bool useOfflineData)
        {
            if (session.Online == true && useOfflineData == false)
            {
                #region Checklist Online

                var transaction = new Transaction(TransactionType.MOBGetChecklist);
                transaction.Parameters.Add(ParameterType.GroupCode, grpcode);
                var results = session.ExecuteTransaction(transaction);
                if (results.Success == true)
                {
                    // Delete existing checks
                    session.DBData.ExecuteNonQuery("Delete From ItemCheck Where GrpCode = ?", grpcode);

                    foreach (System.Data.DataRow row in results.Data.Tables[0].Rows)
                    {
                        var ic = new ItemCheck();
                        ic.GrpCode = row["GrpCode"].ToString();
                        ic.Memo = row["Memo"].ToString();

                        session.DBData.Save(ic);
                    }
                }

                #endregion
            }

            return session.DBData.GetTable<ItemCheck>().Where(x => x.GrpCode == grpcode).ToList();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Table 0 holds one contract row per result. A DBNull in Complete, DelDate or HireDate
        /// makes the Convert calls throw.
        /// </summary>
        private List<TimesheetContractItem> GetTimesheetContractsOnline(string itemNo)
        {
            List<TimesheetContractItem> contracts = new List<TimesheetContractItem>();

            var transaction = new Transaction(TransactionType.MOBGetTimesheetContracts);
            transaction.Parameters.Add(ParameterType.ItemNumber, itemNo);
            var results = session.ExecuteTransaction(transaction);
            if (results.Success == true)
            {
                foreach (System.Data.DataRow row in results.Data.Tables[0].Rows)
                {
                    TimesheetContractItem ci = new TimesheetContractItem();
                    ci.ContNo = row["ContNo"].ToString();
                    ci.Account = row["Acct"].ToString();
                    ci.AccountName = row["AcctName"].ToString();
                    ci.DelName = row["DelName"].ToString();
                    ci.TheirRef = row["TheirRef"].ToString();
                    ci.ContItemRecId = row["CIRecId"].ToString();
                    ci.Complete = Convert.ToBoolean(row["Complete"]);
                    ci.Postcode = row["DelPCode"].ToString();

                    ci.Contact = row["DelCont"].ToString();
                    ci.Telephone = row["DelTel"].ToString();
                    ci.DelDate = Convert.ToDateTime(row["DelDate"]);
                    ci.DelTime = row["DelTime"].ToString();
                    ci.HireDate = Convert.ToDateTime(row["HireDate"]);
                    ci.HireTime = row["HireTime"].ToString();
                    contracts.Add(ci);
                }

                // Table 1 is read only for the Corporate product type and only when it has rows;
                // the DriverCode from its first row becomes the current user's driver link.
                if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate && results.Data.Tables[1].Rows.Count > 0)
                {
                    string driverCode = results.Data.Tables[1].Rows[0]["DriverCode"].ToString();
                    SaveDriverLink(driverCode);
                }
            }

            return contracts;
        }

        /// <summary>
        /// The incoming value may be a username. If a DriverToStockLink has that Username, its
        /// ItemNo replaces it before querying. Rows are returned when the item status is 1, or when
        /// the contract's Confirmed is 2 and the item status is anything but 2.
        /// </summary>
        private List<TimesheetContractItem> GetTimesheetContractsOfflineCorporate(string itemNo)
        {
            var driverLink = session.DBData.GetTable<DriverToStockLink>().FirstOrDefault(x => x.Username == itemNo);
            if (driverLink != null)
            {
                itemNo = driverLink.ItemNo;
            }

            var sql = "select C.ContNo, C.Acct as Account, C.AcctName as AccountName, C.DelName, C.TheirRef, " +
                        " CI.InspRECID as ContItemRecId, C.DelPostcode as Postcode, C.Contact, C.Telephone, C.DelDate, C.DelTime, C.StartDate as HireDate, C.StartTime as HireTime, CI.Status, C.Confirmed, CI.ItemNo " +
                        "from [ContractItem] CI inner join [Contract]  C on CI.ContNo = C.ContNo where CI.ItemNo = ? and (CI.Status = 1 or (C.Confirmed = 2 and CI.Status <> 2))";

            return session.DBData.Query<TimesheetContractItem>(sql, itemNo);
        }

        /// <summary>
        /// Only items with status 1 and the given item number are used. Each item is matched to the
        /// first Contract with the same ContNo, one lookup per item. Items without a contract are
        /// skipped, and no username mapping is applied here.
        /// </summary>
        private List<TimesheetContractItem> GetTimesheetContractsOfflineOffice(string itemNo)
        {
            var contracts = new List<TimesheetContractItem>();

            var contractItems = session.DBData.GetTable<ContractItem>().Where(x => (int)x.Status == 1).Where(x => x.ItemNo == itemNo);
            foreach (var contractItem in contractItems)
            {
                var contract = session.DBData.GetTable<Contract>().FirstOrDefault(x => x.ContNo == contractItem.ContNo);
                if (contract != null)
                {
                    var ci = new TimesheetContractItem();
                    ci.ContNo = contract.ContNo;
                    ci.Account = contract.Acct;
                    ci.AccountName = contract.AcctName;
                    ci.DelName = contract.DelName;
                    ci.TheirRef = contract.TheirRef;
                    ci.ContItemRecId = contractItem.InspRECID;
                    ci.Postcode = contract.DelPostcode;

                    ci.Contact = contract.Contact;
                    ci.Telephone = contract.Telephone;
                    ci.DelDate = contract.DelDate;
                    ci.DelTime = contract.DelTime;
                    ci.HireDate = contract.StartDate;
                    ci.HireTime = contract.StartTime;
                    contracts.Add(ci);
                }
            }

            return contracts;
        }

        /// <summary>
        /// Called only after a successful online fetch, just before the fresh rows are saved.
        /// </summary>
        private void DeleteTimesheetParms(int tsno)
        {
            session.DBData.ExecuteNonQuery("Delete From TimesheetParm Where TSNo = ?", tsno);
        }

        /// <summary>
        /// Removes every link for this driver code, whoever owns it, then saves a single link from
        /// the current user's Username to the code. Afterwards the code maps to one user, but that
        /// user may still hold links to other codes, and the offline lookup takes whichever one
        /// FirstOrDefault returns.
        /// </summary>
        private void SaveDriverLink(string driverCode)
        {
            session.DBData.ExecuteNonQuery("Delete From DriverToStockLink Where ItemNo = ?", driverCode);

            var driverLink = new DriverToStockLink();
            driverLink.Username = session.Userlicence.Username;
            driverLink.ItemNo = driverCode;
            session.DBData.Save(driverLink);
        }

        #endregion
    }
}
