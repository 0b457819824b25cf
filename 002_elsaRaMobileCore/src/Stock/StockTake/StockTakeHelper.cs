/*
 * Replaces the local stock-take data with the result of one GetStockTakeItemsMultiple call for a
 * depot. Only when that call succeeds are the StockTake, Barcode and StockTakeCount tables cleared
 * and refilled from the response tables. The StockTakeMultipleCount system option decides where
 * counts come from. With it off, each item gets one count taken from its own "After" column. With
 * it on, counts come from the separate StockTakeT table and are linked by "Skrecid". Barcode rows
 * are stored only when MultipleBarcodes is set.
 */
namespace elsaRa.Mobile.Core.Stock.StockTake
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeInterfaces;
    using elsaRa.Mobile.Common.Constants;
    using elsaRa.Mobile.Common.Resources;
    using elsaRa.Mobile.CommonData.Enums;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
    using elsaRa.Mobile.CommonData.Utilities;
    using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

    /// <summary>
    /// Helper class for the stock take process.
    /// </summary>
    public class StockTakeHelper : IStockTakeHelper
    {
        #region Fields
        private Session session;
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Load items from the webservice and populate the database.
        /// </summary>
        /// <param name="depot">The depot.</param>
        /// <param name="username">The username.</param>
        public void LoadItemsOnline(string depot, string username)
        {
            var request = new Transaction(TransactionType.GetStockTakeItemsMultiple);
            request.Parameters.Add(ParameterType.Depot, depot);
            // The request sends the licensed user's name; the username argument is only written
            // onto each saved StockTake row.
            request.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
            var response = this.session.ExecuteTransaction(request);

            if (response.Success)
            {
                // All local stock-take, barcode and count rows are replaced only once the request
                // succeeds; a failed request leaves the stored data as it was.
                this.session.DBData.ExecuteNonQuery("Delete From StockTake");
                // The Barcode table is cleared even when MultipleBarcodes is off, and then nothing
                // refills it.
                this.session.DBData.ExecuteNonQuery("Delete From Barcode");
                this.session.DBData.ExecuteNonQuery("Delete From StockTakeCount");

                foreach (DataRow row in response.Data.Tables[TableNames.StockTake].Rows)
                {
                    // The trimmed RecId is the key that count rows point to in single-count mode.
                    // Type 0 becomes Hire and any other value becomes Sale, through GetTypeName.
                    var stockTakeItem = new StockTake
                    {
                        ElsaRaRecId = row["RecId"].ToString().Trim(),
                        ItemNo = row["ItemNo"].ToString(),
                        Barcode = row["Barcode"].ToString(),
                        Description = row["Desc#1"].ToString(),
                        Unique = Convert.ToBoolean(row["Unique"]),
                        Depot = row["Depot"].ToString(),
                        Location = row["Location"].ToString(),
                        CountBefore = row["Before"].ConvertToDouble(),
                        Counted = Convert.ToBoolean(row["Counted"]),
                        TypeName = this.GetTypeName(Convert.ToInt16(row["Type"])),
                        Username = username,
                        SerialNo = row["SerNo"].ToString()
                    };

                    // The Bin column is read only for the office product type; for other types Bin
                    // is left unset.
                    if (this.session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.office)
                    {
                        stockTakeItem.Bin = row["Bin"].ToString();
                    }

                    this.session.DBData.Save(stockTakeItem);

                    // Single-count mode: one count row per item, with empty references and the
                    // value from the item row's "After" column.
                    if (!this.session.SystemOptions.StockTakeMultipleCount)
                    {
                        var stockTakeCountItem = new StockTakeCount
                        {
                            StockTakeElsaRaRecId = stockTakeItem.ElsaRaRecId,
                            Reference1 = string.Empty,
                            Reference2 = string.Empty,
                            Count = row["After"].ConvertToDouble()
                        };

                        this.session.DBData.Save(stockTakeCountItem);
                    }
                }

                if (this.session.SystemOptions.StockTakeMultipleCount)
                {
                    // Multi-count mode: an item may have several count rows, told apart by Ref1
                    // and Ref2 and linked through Skrecid.
                    foreach (DataRow row in response.Data.Tables[TableNames.StockTakeT].Rows)
                    {
                        var stockTakeCountItem = new StockTakeCount();
                        stockTakeCountItem.StockTakeElsaRaRecId = row["Skrecid"].ToString();
                        stockTakeCountItem.Reference1 = row["Ref1"].ToString();
                        stockTakeCountItem.Reference2 = row["Ref2"].ToString();
                        stockTakeCountItem.Count = row["After"].ConvertToDouble();

                        this.session.DBData.Save(stockTakeCountItem);
                    }
                }

                if (this.session.SystemOptions.MultipleBarcodes)
                {
                    var itemsToSave = new List<Barcode>();
                    var data = response.Data.Tables[TableNames.Barcodes];
                    // If the response has no Barcodes table, the list stays empty and an empty
                    // list is bulk-saved.
                    if (data != null)
                    {
                        foreach (DataRow row in data.Rows)
                        {
                            var item = new Barcode
                            {
                                ItemNo = row["ItemNo"].ToString(),
                                BarcodeNo = row["Barcode"].ToString()
                            };
                            itemsToSave.Add(item);
                        }
                    }

                    this.session.DBData.BulkSave(itemsToSave);
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="StockTakeHelper" /> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <exception cref="System.NullReferenceException">session</exception>
        public StockTakeHelper(Session session)
        {
            // A null session fails here at construction, not later inside LoadItemsOnline.
            this.session = session ?? throw new System.NullReferenceException("session");
        }
        #endregion
        #region Private Methods
        private string GetTypeName(int type)
        {
            string retValue;
            // Only 0 maps to Hire; every other value, such as 1 or -1, maps to Strings.Sale.
            switch (type)
            {
                case 0:
                    retValue = Strings.Hire;
                    break;
                default:
                    retValue = Strings.Sale;
                    break;
            }

            return retValue;
        }
        #endregion
    }
}
