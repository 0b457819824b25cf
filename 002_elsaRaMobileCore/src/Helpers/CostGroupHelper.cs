namespace elsaRa.Mobile.Core.Helpers
{
    using System;
    using System.Data;
    using System.Linq;
    using AppBusinessServices.Interfaces;
    using SQLite;
    using CommonData.Enums;
    using CommonData.Models;
    using CommonData.TransactionClasses.LegacyTransactionClasses;
    using CommonData.Utilities.ExtensionMethods;
    using CommonData.Utilities.Helpers;

    class CostGroupHelper
    {
        private Session session;

        public CostGroupHelper(Session session)
        {
            this.session = session;
        }

        /// <summary>
        /// Gets a CostGroup.
        /// </summary>
        /// <param name="code">The code of the CostGroup to retrieve</param>
        /// <returns>The CostGroup, if its found; otherwise null.</returns>
        public CostGroup GetCostGroup(string code)
        {
            return this.GetCostGroup(code, 0, false);
        }

        /// <summary>
        /// Gets a CostGroup.
        /// </summary>
        /// <param name="code">The code of the CostGroup to retrieve</param>
        /// <param name="type">The cost type on which to filter results.</param>
        /// <returns>The CostGroup, if its found; otherwise null.</returns>
        public CostGroup GetCostGroup(string code, int type)
        {
            return this.GetCostGroup(code, type, false);
        }

        /// <summary>
        /// Gets a CostGroup.
        /// </summary>
        /// <param name="code">The code of the CostGroup to retrieve</param>
        /// <param name="type">The cost type on which to filter results.</param>
        /// <param name="useOfflineData">A flag indicating whether or not the data comes from offline.</param>
        /// <returns>The CostGroup, if its found; otherwise null.</returns>
        public CostGroup GetCostGroup(string code, int type, bool useOfflineData)
        {
            if (this.session.Online && !useOfflineData)
            {
                // An empty code is sent as the wildcard "%", so the server returns every cost
                // group; the later offline lookup then searches for the literal "%".
                if (code == "")
                {
                    code = "%";
                }

                // create the transaction.
                Transaction transaction = new Transaction(TransactionType.GetCostGroups);

                // Set the params.
                transaction.Parameters.Add(ParameterType.Code, code);
                transaction.Parameters.Add(ParameterType.CostType, type);

                // Execute.
                MobileWorkingService.ElsaRaTranResult tranResult = this.session.ExecuteTransaction(transaction);

                // If all good.
                if (tranResult.Success)
                {
                    // Remove any existing CostGroup that might exist in the Dabase.
                    foreach (DataRow dr0 in tranResult.Data.Tables[Common.Constants.TableNames.CostGroup].Rows)
                    {
                        this.DeleteCostGroup(dr0["Code"].ToString());
                    }

                    // Loop around the rows.
                    foreach (DataRow dr1 in tranResult.Data.Tables[Common.Constants.TableNames.CostGroup].Rows)
                    {
                        // Create a new CostGroup.
                        CostGroup n = new CostGroup();
                        n.Code = dr1["Code"].ToString();
                        n.Name = dr1["Name"].ToString();
                        // MobileCostType is stored as CostType, which LoadCostGroup filters on
                        // when a type above zero is given.
                        n.CostType = Convert.ToInt16(dr1["MobileCostType"]);

                        // save the CostGroup.
                        this.session.DBData.Save(n);
                    }
                }
            }

            return this.LoadCostGroup(code, type);
        }

        /// <summary>
        /// Loads a CostGroup from offline database.
        /// </summary>
        /// <param name="code">The Code of the CostGroup to load</param>
        /// <param name="type">The cost type on which to filter results.</param>
        /// <returns>The CostGroup with the SerailNumbers.</returns>
        private CostGroup LoadCostGroup(string code, int type)
        {
            var table = this.session.DBData.GetTable<CostGroup>().Where(n => n.Code == code);

            // Zero or a negative type means no filter on cost type, so the first cached group with
            // the code is returned.
            if (type > 0)
            {
                table = table.Where(c => c.CostType == type);
            }

            return table.FirstOrDefault();
        }

        /// <summary>
        /// Deletes a CostGroup from the offline database.
        /// </summary>
        /// <param name="code">The code of the CostGroup to delete.</param>
        private void DeleteCostGroup(string code)
        {
            // Create the sql statement.
            session.DBData.ExecuteNonQuery("Delete from CostGroup Where Code = ?", code);
        }
    }
}
