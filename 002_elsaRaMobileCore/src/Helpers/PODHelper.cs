/*
 * Gets a proof-of-delivery record for a document, refreshing it from the server when the session
 * is online and offline data isn't forced, then always reading the result back from the local
 * database. The online path first removes the locally stored record, runs a GetProofOfDelivery
 * transaction, and saves the first returned row as a new ProofOfDel. LoadPOD is the single read
 * path, used both to find the record to delete and to return the final result, so both use the
 * same depot filtering. The loaded record, which can be null, is then passed to the recent-items
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.Helpers
{
    /// <summary>
    /// Helper code for POD, specific core implementations for work order POD transactions
    /// </summary>
    public class PODHelper
    {
        private ISession session;

        public PODHelper(ISession session)
        {
            this.session = session;
        }

        public ProofOfDel GetProofOfDel(long docNo, ProofOfDel.ProofOfDelType type, bool useOfflineData, bool fromJourney)
        {
            // Delegates with an empty contract number, so the server request carries a blank
            // ContNo.
            return this.GetProofOfDel(docNo, type, string.Empty, useOfflineData, fromJourney);
        }

        public ProofOfDel GetProofOfDel(long docNo, ProofOfDel.ProofOfDelType type, string contNo, bool useOfflineData, bool fromJourney)
        {
            // Depot is blanked when the system runs a single depot or doesn't number documents per
            // depot. For example, "D1" stays "D1" only if SingleDepot is false and DepotDocNos is
            // true. An empty depot also turns off depot filtering in LoadPOD.
            string depot = this.session.Depot;

            if (this.session.SystemOptions.SingleDepot || !this.session.SystemOptions.DepotDocNos)
            {
                depot = string.Empty;
            }

            if (this.session.Online && !useOfflineData)
            {
                // The local copy is removed before the request is sent. If the transaction fails
                // or returns no rows, nothing is saved in its place, so the load below finds no
                // record for this key.
                this.DeletePOD(docNo, type, depot);

                var transaction = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.GetProofOfDelivery);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.DocNo, docNo.ToString());
                transaction.Parameters.Add(CommonData.Enums.ParameterType.Depot, depot);
                // The enum is sent as its integer value in text form.
                transaction.Parameters.Add(CommonData.Enums.ParameterType.ContType, ((int)type).ToString());
                transaction.Parameters.Add(CommonData.Enums.ParameterType.ContNo, contNo);
                // The server-side document match is the inverse of the local DontFilterPODByDepot
                // option, so server and local filtering follow the same setting.
                transaction.Parameters.Add(CommonData.Enums.ParameterType.PODMatchDocNo, !this.session.MobileSystemOptions.DontFilterPODByDepot);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.StartFromBypassSignatureCheck, fromJourney);
                var res = session.ExecuteTransaction(transaction);

                if (res != null && res.Success)
                {
                    // Only the first returned row is used, and any further rows are ignored.
                    if (res.Data.Tables[Common.Constants.TableNames.ProofOfDelivery].Rows.Count > 0)
                    {
                        var dr = res.Data.Tables[Common.Constants.TableNames.ProofOfDelivery].Rows[0];

                        ProofOfDel pod = new ProofOfDel();

                        pod.DocNo = System.Convert.ToInt64(dr["docno"]);

                        // With a single depot the stored depot is blank, which matches the blank
                        // depot used for the lookup above.
                        if (this.session.SystemOptions.SingleDepot)
                        {
                            pod.Depot = string.Empty;
                        }
                        else
                        {
                            pod.Depot = dr["depot"].ToString();
                        }

                        pod.InspRecId = dr["recid"].ToString();
                        pod.TimeStamp = (DateTime)dr["timestamp"];
                        pod.Username = dr["username"].ToString();
                        pod.ContNo = dr["contno"].ToString();
                        pod.Acct = dr["acct"].ToString();
                        pod.AcctName = dr["acctname"].ToString();
                        pod.PrintedName = dr["printedname"].ToString();
                        pod.Notes = dr["notes"].ToString();
                        pod.Type = type;
                        // The column is converted to a 16-bit integer and then cast to the enum,
                        // so any numeric value is accepted even if it has no named member.
                        pod.OrderType = (ProofOfDel.OrderTypeEnum)Convert.ToInt16(dr["OrderType"]);

                        // VAT number and custom checkbox are read only for the RaoHirePOS product
                        // type. A database null in the checkbox column becomes false.
                        if (this.session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.RaoHirePOS)
                        {
                            pod.VatReg = dr["VATREGNO"].ToString();
                            if (dr["CUSTOMCHECKBOX"] != DBNull.Value)
                            {
                                pod.CustomCheckBox = Convert.ToBoolean(dr["CUSTOMCHECKBOX"]);
                            }
                            else
                            {
                                pod.CustomCheckBox = false;
                            }
                        }

                        if (dr["signature"] != DBNull.Value)
                        {
                            pod.Signature = (byte[])dr["signature"];
                        }
                        else
                        {
                            pod.Signature = null;
                        }

                        this.session.DBData.Save(pod);
                    }
                }
            }

            // Runs on both paths, so offline calls return whatever is already stored locally.
            var newPod = this.LoadPOD(docNo, type, depot);
            AppBusinessServices.Helpers.RecentItemHelper.AddProofOfDel(this.session, newPod);
            return newPod;
        }

        private void DeletePOD(long docNo, ProofOfDel.ProofOfDelType type, string depot)
        {
            // Images are loaded onto the record by LoadPOD and are deleted as a collection before
            // the record itself.
            ProofOfDel pod = this.LoadPOD(docNo, type, depot);

            if (pod != null)
            {
                this.session.DBData.DeleteCollection(pod.Images);
            }

            this.session.DBData.Delete(pod);
        }

        private ProofOfDel LoadPOD(long docNo, ProofOfDel.ProofOfDelType type, string depot)
        {
            // The type is compared as an integer on both sides.
            var value = this.session.DBData.GetTable<ProofOfDel>().Where(x => x.DocNo == docNo && (int)x.Type == (int)type);

            // Depot narrows the match only when a depot was supplied and the DontFilterPODByDepot
            // option is off. Otherwise the first record for the document number and type is
            // returned, whatever its depot.
            if (!string.IsNullOrEmpty(depot) && !this.session.MobileSystemOptions.DontFilterPODByDepot)
            {
                value = value.Where(x => x.Depot == depot);
            }

            var pod = value.FirstOrDefault();

            if (pod != null)
            {
                // Images are linked by the record's local Id, so this has to run after the record
                // has been found.
                pod.Images.AddRange(this.session.DBData.GetTable<ProofOfDelImage>().Where(x => x.ProofOfDelId == pod.Id));
            }

            return pod;
        }
    }
}
