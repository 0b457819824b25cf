/*
 * Fetches a bay and its contracts, refreshing the local database from the server when the session
 * is online and then reading the result back from that local database in every case. GetBay drives
 * the flow: on a successful reply it clears the bay's cached rows through DeleteBay, saves the
 * returned rows, and LoadBay then assembles the Bay with its contracts.
 */
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Models;

namespace elsaRa.Mobile.Core.Helpers
{
    public class BayHelper
    {
        private Session session;

        public BayHelper(Session session)
        {
            this.session = session;
        }

        public Bay GetBay(string code)
        {
            if (this.session.Online)
            {
                var t = new Transaction(TransactionType.LoadBay);
                t.Parameters.Add(ParameterType.Code, code);
                t.Parameters.Add(ParameterType.Depot, this.session.Depot);
                var r = this.session.ExecuteTransaction(t);
                // When the call fails nothing local changes, and the previously cached bay, if
                // any, is returned below.
                if (r.Success)
                {
                    // Remove any existing data for this bay
                    DeleteBay(code);

                    // New bay
                    foreach (System.Data.DataRow row in r.Data.Tables[0].Rows)
                    {
                        var b = new Bay();
                        b.Code = row["Code"].ToString();
                        b.Description = row["Desc"].ToString();
                        b.Depot = row["Depot"].ToString();
                        this.session.DBData.Save(b);
                    }

                    // New bay contracts
                    foreach (System.Data.DataRow row in r.Data.Tables[1].Rows)
                    {
                        var bc = new BayContract();
                        bc.BayCode = row["Code"].ToString();
                        bc.ContNo = row["ContNo"].ToString();
                        bc.ParentContNo = row["ParContNo"].ToString();
                        // Status arrives as text, so it is converted to a 16-bit number and cast
                        // to the enum; text that is not a whole number in Int16 range throws.
                        bc.Status = (BayContract.BayContractStatusEnum) System.Convert.ToInt16(row["Status"].ToString());
                        this.session.DBData.Save(bc);
                    }
                }
            }

            // Load from local db
            return LoadBay(code);
        }

        /// <summary>
        /// Both the bay row and its contract rows go, so contracts from an earlier load cannot mix
        /// with the new ones.
        /// </summary>
        private void DeleteBay(string code)
        {
            this.session.DBData.ExecuteNonQuery("Delete From Bay Where Code = ?", code);
            this.session.DBData.ExecuteNonQuery("Delete From BayContract Where BayCode = ?", code);
        }

        private Bay LoadBay(string code)
        {
            // The result is null when no cached bay has this code, and in that case no contracts
            // are loaded.
            var bay = this.session.DBData.Query<Bay>("Select * From Bay Where Code = ?", code).FirstOrDefault();

            if (bay != null)
                bay.BayContracts =
                    this.session.DBData.GetTable<BayContract>().Where(x => x.BayCode == code).ToList();

            return bay;
        }
    }
}
