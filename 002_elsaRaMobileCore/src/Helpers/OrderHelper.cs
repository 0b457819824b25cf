namespace elsaRa.Mobile.Core.Helpers
{
    using System;
    using System.Data;
    using System.Linq;
    using AppBusinessServices.Helpers;
    using AppBusinessServices.Interfaces;
    using AppBusinessServices.Models;
    using CommonData.Enums;
    using CommonData.Models;
    using CommonData.TransactionClasses.LegacyTransactionClasses;
    using CommonData.Utilities;
    using CommonData.Utilities.ExtensionMethods;
    using CommonData.Utilities.Helpers;
    using ElsaRaProductVersionEnum = CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum;

    /// <summary>
    /// A Helper Class for working with orders.
    /// </summary>
    public class OrderHelper : IOrderHelper
    {
        /// <summary>
        /// A reference to the current session.
        /// </summary>
        private Interfaces.ISession session;

        /// <summary>
        /// Initializes a new instance of the OrderHelper class.
        /// </summary>
        /// <param name="session">A reference to the session.</param>
        public OrderHelper(Interfaces.ISession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Gets an order.
        /// </summary>
        /// <param name="orderNo">The order number of the order to retrieve.</param>
        /// <returns>An order, if found; otherwise null.</returns>
        public Order GetOrder(string orderNo)
        {
            return this.GetOrder(orderNo, false);
        }

        /// <summary>
        /// Gets an order.
        /// </summary>
        /// <param name="orderNo">The order number of the order to retrieve.</param>
        /// <param name="useOfflineData">A flag indicating whether or not the data comes from offline.</param>
        /// <returns>An order, if found; otherwise null.</returns>
        public Order GetOrder(string orderNo, bool useOfflineData)
        {
            // Empty order number passed.
            if (string.IsNullOrEmpty(orderNo))
            {
                // A null or empty number is rejected before the server or the offline tables are
                // touched, so nothing is logged as recent.
                return null;
            }

            // Check for online.
            if (session.Online && !useOfflineData)
            {
                // Create a new SalesOrderEnquriy Transaction.
                CommonData.TransactionClasses.LegacyTransactionClasses.Transaction transaction = new Transaction(TransactionType.SalesOrderEnquiry);

                // Set the parameters.
                transaction.Parameters.Add(ParameterType.Ordno, orderNo);
                // These flags shape what the server sends back: notes are only returned and later
                // stored when DownloadNotes is set.
                transaction.Parameters.Add(ParameterType.Downloadnotes, this.session.MobileSystemOptions.DownloadNotes);
                transaction.Parameters.Add(ParameterType.LanguageId, this.session.Userlicence.LanguageId);
                transaction.Parameters.Add(ParameterType.PlingDumpDescriptionsRequested, this.session.SystemOptions.UseMultiLanguageItemDescriptions);

                // Execute the transaction
                MobileWorkingService.ElsaRaTranResult tranResult = this.session.ExecuteTransaction(transaction);

                // If the transaction was successful then process the result.
                if (tranResult != null && tranResult.Success)
                {
                    // Delete the current order if it exists, to account for orders coming from the same source.
                    this.DeleteOrder(orderNo);

                    // Check that we have the data in the dataset.
                    if (tranResult.Data.Tables[1].Rows.Count > 0)
                    {
                        // Only the first header row is used; the item rows in table 0 and the note
                        // rows are stored against this row's order number.
                        DataRow dr1 = tranResult.Data.Tables[1].Rows[0];
                        Order o = new Order();
                        o.OrderNo = dr1["Ordno"].ToString();
                        o.Acct = dr1["Acct"].ToString();
                        o.AcctName = dr1["AcctName"].ToString();
                        o.OrderDate = (DateTime)dr1["OrdDate"];
                        o.DelDate = (DateTime)dr1["DelDate"];
                        o.DelTime = dr1["DelTime"].ToString();
                        o.OrderBy = dr1["OrdBy"].ToString();
                        o.SalesPerson = dr1["Spname"].ToString();
                        o.SPCode = dr1["SPCode"].ToString();
                        o.Status = (Order.OrderStatus)Convert.ToInt16(dr1["Status"]);
                        o.Contact = dr1["DelCont"].ToString();
                        o.Telephone = dr1["DelTel"].ToString();
                        o.TheirRef = dr1["TheirRef"].ToString();
                        o.DelName = dr1["DelName"].ToString();
                        o.DelPCode = dr1["DelPCode"].ToString();
                        o.HireDepot = dr1["HireDepot"].ToString();
                        o.CRMDeliveryEmail = dr1["crmdelemail"].ToString();
                        o.CRMDeliveryMobile = dr1["crmdelmobno"].ToString();
                        // This reads the same column as DelTel above, so delivery telephone and
                        // CRM delivery telephone always match.
                        o.CRMDeliveryTelephone = dr1["DELTEL"].ToString();
                        o.CRMContact = dr1["crmdelcontact"].ToString();
                        o.OrdByEmail = dr1["CRMEMAIL"].ToString();
                        o.DelAddress = this.session.IsCorporate ? AddressBuilder.BuildCorporateAddress(
                            dr1["DelAddr#1"].ToString(),
                            dr1["DelAddr#2"].ToString(),
                            dr1["DelAddr#3"].ToString(),
                            dr1["DelAddr#4"].ToString(),
                            dr1["DelAddr#5"].ToString(),
                            dr1["DelPCode"].ToString(),
                            this.session.SystemOptions.GPAddresses) :
                            AddressBuilder.BuildOfficeAddress(
                                dr1["DelAddr#1"].ToString(),
                                dr1["DelAddr#2"].ToString(),
                                dr1["DelAddr#3"].ToString(),
                                dr1["DelAddr#4"].ToString(),
                                dr1["DelPCode"].ToString());
                        // For corporate sessions the mobile number is read again from the
                        // CrmDelMobNo column, overwriting the value taken from crmdelmobno.
                        if (session.IsCorporate)
                        {
                            o.CRMDeliveryMobile = dr1["CrmDelMobNo"].ToString();
                        }

                        // The header is saved before the items so that each item row can reuse the
                        // order number just read.
                        this.session.DBData.Save(o);

                        // Save the order items.
                        foreach (DataRow dri in tranResult.Data.Tables[0].Rows)
                        {
                            OrderItem i = new OrderItem();
                            i.OrderNo = o.OrderNo;
                            i.ItemNo = dri["ItemNo"].ToString();
                            i.SubGroup = dri["SubGrp"].ToString();
                            i.Type = (OrderItem.ItemType)Convert.ToInt16(dri["Type"]);
                            i.GroupType = (OrderItem.ItemGroupType)Convert.ToInt16(dri["GrpType"]);
                            i.Status = (OrderItem.ItemStatus)Convert.ToInt16(dri["Status"]);
                            i.Quantity = dri["Qty"].ConvertToDouble();
                            i.QuantityPacked = dri["QtyPacked"].ConvertToDouble();
                            i.Depot = dri["Depot"].ToString();
                            // Record and parent item ids are trimmed so that they compare equal to
                            // the trimmed ids stored on notes.
                            i.InspRecId = dri["Recid"].ToString().Trim();
                            i.InspParItem = dri["Paritem"].ToString().Trim();
                            i.DocNo2 = Convert.ToInt64(dri["DocNo#2"]);
                            i.DocDate2 = Convert.ToDateTime(dri["DocDate#2"]);
                            i.Active = Convert.ToBoolean(dri["Active"]);
                            i.OrderStatus = o.Status;
                            i.Unique = Convert.ToBoolean(dri["Unique"]);
                            // A cast or conversion fails here when a column holds DBNull, which
                            // aborts the rest of the download after the old rows have already been
                            // deleted.
                            i.RequiredImageCount = Convert.ToInt16(dri["MobileImages"]);
                            i.Memo = dri["MEMO"].ToString();
                            i.Description = dri["ItemDesc"].ToString();

                            // If we are in the Full Version, we also download the ItemLocation.
                            if (this.session.AppSettings.ProductType == ElsaRaProductVersionEnum.FullVersion)
                            {
                                i.Location = dri["Location"].ToString();
                            }

                            // If we are showing item memos we also ddownload the Memo field.
                            if (this.session.MobileSystemOptions.ShowItemMemo)
                            {
                                // When item memos are shown, this overwrites the MEMO value read
                                // above with the Memo column.
                                i.Memo = dri["Memo"].ToString();
                            }

                            this.session.DBData.Save(i);
                        }

                        // If configured, save the notes.
                        if (this.session.MobileSystemOptions.DownloadNotes && tranResult.Data.Tables.Contains(Common.Constants.TableNames.OrderNote))
                        {
                            // The note table is optional in the result, so its presence is checked
                            // to avoid a missing-table exception.
                            foreach (DataRow dr in tranResult.Data.Tables[Common.Constants.TableNames.OrderNote].Rows)
                            {
                                Note n = new Note();

                                n.TimeStamp = (DateTime)dr["Date"];
                                n.UserName = dr["UserName"].ToString();
                                n.Subject = dr["Subject"].ToString();
                                n.Details = dr["Memo"].ToString();
                                n.OrderNo = dr["contno"].ToString();
                                n.InspRECID = dr["recid"].ToString().Trim();
                                n.InspPARITEM = dr["parid"].ToString().Trim();
                                n.Type = (Note.OrderTypeEnum)Convert.ToInt16(dr["rectype"]);

                                this.session.DBData.Save(n);
                            }
                        }
                    }
                }
            }

            // The order is always read back from the offline database, so offline mode, a failed
            // call or an unknown order number all go through the same path; the result is null
            // when nothing is cached.
            Order order = this.LoadOrder(orderNo);

            // Record the order as recently used.
            RecentItemHelper.AddSalesOrder(this.session, order);
            return order;
        }

        /// <summary>
        /// Commit an added item to elsaRa.
        /// </summary>
        /// <param name="order">The order to commit against.</param>
        /// <param name="item">The added item to commit.</param>
        public void CommitAddItem(Order order, AppBusinessServices.Allocations.AddItem.AddedItem item)
        {
            // The dummy record id depends on the product type and is sent as the document number
            // below.
            string dummyRecId = Support.GetDummyRecId(this.session.AppSettings.ProductType);

            // Create a chckin transaction.
            CommonData.TransactionClasses.LegacyTransactionClasses.Transaction newTransaction = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(TransactionType.CheckIn);

            // Set the parameters.
            newTransaction.Parameters.Add(ParameterType.Orderno, order.OrderNo);
            newTransaction.Parameters.Add(ParameterType.ItemNo, item.ItemNo);
            newTransaction.Parameters.Add(ParameterType.Quantity, item.Quantity);
            newTransaction.Parameters.Add(ParameterType.DepotCode, item.ItemDepot);
            // Docno is added twice, first empty and then with the dummy record id; which one the
            // server honours depends on how Parameters treats duplicates.
            newTransaction.Parameters.Add(ParameterType.Docno, string.Empty);
            newTransaction.Parameters.Add(ParameterType.InUser, this.session.Userlicence.Username);
            newTransaction.Parameters.Add(ParameterType.Docno, dummyRecId);
            newTransaction.Parameters.Add(ParameterType.SubGroup, item.IsSubGroup);
            newTransaction.Parameters.Add(ParameterType.serviceOverridden, item.ServicesOverridden);
            if (item.OverrideShortage)
            {
                // The flag is only added when a shortage is overridden; it is left out otherwise
                // rather than sent as 0.
                newTransaction.Parameters.Add(ParameterType.IgnoreShortage, 1);
            }

            // The transaction is saved instead of executed, so it is queued and does not reach the
            // server at once.
            this.session.SaveTransaction(newTransaction);
        }

        /// <summary>
        /// Loads an order and its items from offline database.
        /// </summary>
        /// <param name="orderNo">The order number of the order to load</param>
        /// <returns>The order with its items.</returns>
        private Order LoadOrder(string orderNo)
        {
            Order o = (from a in this.session.DBData.GetTable<Order>() where a.OrderNo == orderNo select a).FirstOrDefault();
            if (o != null)
            {
                o.Items = (from a in this.session.DBData.GetTable<AppBusinessServices.Models.OrderItem>() where a.OrderNo == orderNo select a).ToList();
                // Only notes of type 1 are loaded, newest first, the same type that DeleteOrder
                // removes before a refresh.
                o.Notes = (from a in this.session.DBData.GetTable<Note>() where (int)a.Type == 1 && a.OrderNo == orderNo select a).OrderByDescending(a => a.TimeStamp).ToList();
            }

            return o;
        }

        /// <summary>
        /// Deletes an Order from the offline database.
        /// </summary>
        /// <param name="orderNo">The order number of the order to delete.</param>
        private void DeleteOrder(string orderNo)
        {
            // Create the sql statement.
            string commandText = "Delete From Note Where Type = ? and OrderNo = ?";
            // Notes go first and the header last, so an interrupted delete never leaves notes or
            // items whose order row is already gone.
            this.session.DBData.ExecuteNonQuery(commandText, 1, orderNo);

            // Create the sql statement.
            commandText = "Delete From [OrderItem] Where OrderNo = ?";
            this.session.DBData.ExecuteNonQuery(commandText, orderNo);

            // Create the sql statement.
            commandText = "Delete From [Order] Where OrderNo = ?";
            this.session.DBData.ExecuteNonQuery(commandText, orderNo);
        }
    }
}
