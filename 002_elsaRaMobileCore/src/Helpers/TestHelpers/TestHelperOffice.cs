/*
 * Office variant of test definition retrieval: fetches a definition by code from the server,
 * stores it on the device and returns the stored copy. When online and not limited to offline
 * data, it sends the code, the multi-language flag, the language and any requested inspection
 * flags. On success it deletes the stored definition for the code. If the header table has a row,
 * it saves that header and then each line from 1 to GetLineCount(). Each line is passed an image
 * count, a result number, the custom line table and that line's custom link rows.
 * BuildTestDefinition adds the line's mandatory flag on top of the base mapping.
 */
using System;
using System.Linq;
using System.Data;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.Core.Helpers.TestHelpers
    {
    public class TestHelperOffice : TestHelperBase
        {
        public TestHelperOffice(Session session)
            : base(session)
            {
            
            }



        #region Public

        /// <summary>
        /// Get the TestDefinition from the Server and save it on the device.
        /// where applicable the Incidents will also be populated and passed back, each one with child Images.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="mandatoryInspection"></param>
        /// <param name="operatedPlantInspection"></param>
        /// <returns></returns>
        public override TestDefinition GetTestDefinition(string code, bool useOfflineData, bool mandatoryInspection = false, bool operatedPlantInspection = false)
            {
            if (session.Online && !useOfflineData)
                {
                Transaction transaction = new Transaction(TransactionType.GetTestDefinition);
                transaction.Parameters.Add(ParameterType.Code, code);
                transaction.Parameters.Add(ParameterType.UseMultiLanguageItemDescriptions, session.SystemOptions.UseMultiLanguageItemDescriptions);
                transaction.Parameters.Add(ParameterType.LanguageId, session.Userlicence.LanguageId);

                // Both inspection flags are only added to the transaction when true; false is sent
                // as an absent parameter.
                if (mandatoryInspection)
                    transaction.Parameters.Add(ParameterType.MandatoryInspection, mandatoryInspection);

                if (operatedPlantInspection)
                    transaction.Parameters.Add(ParameterType.OperatedPlantInspection, operatedPlantInspection);


                MobileWorkingService.ElsaRaTranResult result = session.ExecuteTransaction(transaction);

                if (result.Success)
                    {
                    //Clear down existing data
                    DeleteTestDefinition(code);

                    DataTable testDefTable = result.Data.Tables[TableNames.TestDef];

                    // With no header row nothing is saved after the delete, and the method returns
                    // only what LoadTestDefinition finds.
                    if (testDefTable.Rows.Count > 0)
                        {
                        // Only the first header row is used, even if more are returned.
                        DataRow testDefRow = testDefTable.Rows[0];

                        TestDefinition testDef = SaveTestDefinitionFromServer(result, testDefRow);

                        int lineCount = GetLineCount();

                        //there will only be a quantity of Incidents and ImageCount for the first occurrence therefore set if to default for the others
                        int resultNumber = 0;
                        int itemsCount = 0;

                        // linkCount is the total number of link rows across all lines, or 0 when
                        // the custom link table is absent; the same total is passed for every
                        // line.
                        int linkCount = result.Data.Tables[TableNames.TestDefCustomLink] != null ? result.Data.Tables[TableNames.TestDefCustomLink].Rows.Count : 0;

                        for (int i = 1; i <= lineCount; i++)
                            {
                            itemsCount = 0;
                            // Image counts are only looked up for the ElsaRaMobileOffice product
                            // type; for other types itemsCount stays 0.
                            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.ElsaRaMobileOffice)
                                {
                                DataTable imagesTable = result.Data.Tables[TableNames.TestDefImages];

                                if (imagesTable.Rows.Count > 0)
                                    {
                                    foreach (DataRow imageRow in imagesTable.Rows)
                                        {
                                        // Every image row is scanned, so if several rows carry the
                                        // same result number, the last one sets itemsCount.
                                        if (Convert.ToInt32(imageRow["RESULTNUMBER"]) == i)
                                            {
                                            resultNumber = i;
                                            itemsCount = Convert.ToInt32(imageRow["IMAGECOUNT"]);
                                            }
                                        }

                                    }
                                }


                            // The custom line table is passed as retrieved, which may be null if
                            // the result has no such table.
                            var dt = result.Data.Tables[TableNames.TestDefCustomLine];

                            DataTable customTable = result.Data.Tables[TableNames.TestDefCustomLink];

                            if (customTable != null)
                                {
                                // DataTable.Select with a filter such as "LINE =3" returns only
                                // the link rows whose LINE column equals the current line number.
                                var thisLineLinks = customTable.Select("LINE =" + i.ToString());
                                    
                                SaveTestDefinitionLineFromServer(testDefRow, testDef, i, itemsCount, resultNumber, dt, thisLineLinks, linkCount);
                                }
                            else
                                {
                                // Without a link table, the line is saved with null links and a
                                // link count of 0.
                                SaveTestDefinitionLineFromServer(testDefRow, testDef, i, itemsCount, resultNumber, dt, null, 0);

                                }

                            }
                        }
                    }
                }

            return LoadTestDefinition(code);
            }

        protected override TestDefinitionLine BuildTestDefinition(DataRow dr, int i, TestDefinition test)
            {
            // The base mapping runs first; this override only adds the mandatory result.
            var result = base.BuildTestDefinition(dr, i, test);

            result.MandatoryResult = DataTypeConversions.MandatoryTestDefToBool(dr[string.Format("Mandatory#{0}", i)]);

            return result;
            }

        #endregion

        }
    }
