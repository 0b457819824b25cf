/*
 * Keeps a local copy of product groups, held separately for the labour and non-labour flag. When
 * online and not asked for offline data, GetProductGroups requests the groups for one flag value.
 * On success it replaces the stored rows for that flag with Code and Name from each returned row.
 * It then always returns the stored groups whose Labour matches the argument.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Models;


namespace elsaRa.Mobile.Core.Helpers.StockItemHelpers
    {
    class ProductGroupHelper : HelperBase
        {
        public ProductGroupHelper(ISession session)
            : base(session)
            {
            
            }



        #region Public ProductGroups

        internal List<ProductGroup> GetProductGroups(bool labour, bool useOfflineData)
            {
            if (session.Online && !useOfflineData)
                {
                Transaction transaction = new Transaction(CommonData.Enums.TransactionType.GetProductGroups);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.ProdGroupLabour, labour);

                MobileWorkingService.ElsaRaTranResult result = session.ExecuteTransaction(transaction);

                if (result.Success)
                    {
                    // The delete only touches rows with the same Labour value, so groups stored
                    // for the other flag are kept.
                    DeleteProductGroups(labour);

                    foreach (System.Data.DataRow dr in result.Data.Tables[0].Rows)
                        {
                        ProductGroup productGroup = new ProductGroup();

                        productGroup.Code = dr["Code"].ToString();
                        productGroup.Name = dr["Name"].ToString();
                        // Labour comes from the argument rather than the row, so the saved rows
                        // match both the earlier delete and the later load filter.
                        productGroup.Labour = labour;

                        session.DBData.Save(productGroup);
                        }
                    }
                }

            return LoadProductGroups(labour);
            }



        private void DeleteProductGroups(bool labour)
            {
            session.DBData.ExecuteNonQuery("Delete From ProductGroup Where Labour = ?", labour);
            }

        private List<ProductGroup> LoadProductGroups(bool labour)
            {
            return session.DBData.GetTable<ProductGroup>().Where(x => x.Labour == labour).ToList();
            }

        #endregion
        }
    }
