/*
 * Keeps the local Defects table in step with the server and removes entries from it. GetAllDefects
 * downloads every defect when online and replaces the stored rows. The two delete methods remove
 * either all rows, or the incomplete rows for one item and test.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.Core.MobileWorkingService;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using Defects = elsaRa.Mobile.Core.MobileWorkingService.Defects;
using System.Linq;

namespace elsaRa.Mobile.Core.Helpers
{
    public class DefectsHelper : IDefectHelper
    {
        private Session session;

        public DefectsHelper(Session session)
        {
            this.session = session;
        }

        public void GetAllDefects()
        {
            if (session.Online)
            {
                var oTran = new Transaction(TransactionType.GetAllDefects);

                // The delegate ignores the transaction and calls the web service with only the
                // session id.
                WebServiceEndpointDelegate<ElsaRaTranResultDefects> EndpointMethod = (tran, sessionID) =>
                {
                    return session.WebService.GetAllDefects(sessionID);
                };

                var result = session.ExecuteTransaction(oTran, true, EndpointMethod);

                if (result.Success)
                {
                    if (result.Data != null)
                    {
                        var defects = result.Data.OfType<Defects>().ToList();

                        // The table is cleared only when the server returns at least one defect,
                        // so an empty or failed reply keeps the existing rows.
                        if (defects.Count > 0)
                        {
                            DeleteFromDefects();
                        }

                        foreach (Defects data in defects)
                        {
                            // Rows are saved one at a time, after the delete.
                            session.DBData.Save(data);
                        }
                    }
                }
            }
        }

        public void DeleteFromDefects()
        {
            session.DBData.ExecuteNonQuery("Delete From Defects");
        }

        public void DeleteOldDefects(string testCode, string itemNo)
        {
            // Arguments bind to the placeholders in order, itemNo then testCode. Only rows with
            // CompletFlag 0 are removed, so completed defects stay.
            session.DBData.ExecuteNonQuery("Delete From Defects Where ItemNo = ? and TestCode = ? and CompletFlag = 0", itemNo, testCode);
        }
    }
}
