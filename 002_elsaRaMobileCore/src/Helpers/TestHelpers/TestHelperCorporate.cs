using System.Data;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;


namespace elsaRa.Mobile.Core.Helpers.TestHelpers
    {
    /// <summary>
    /// Corporate variant of the test helper; fetches a test definition online and always answers
    /// from the device copy.
    /// </summary>
    public class TestHelperCorporate : TestHelperBase
        {
        public TestHelperCorporate(Session session)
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
            // Skipped when offline or when the caller asks for stored data; the method then
            // returns whatever LoadTestDefinition finds for the code.
            if (session.Online && !useOfflineData)
                {
                Transaction transaction = new Transaction(TransactionType.GetTestDefinition);
                transaction.Parameters.Add(ParameterType.Code, code);
                transaction.Parameters.Add(ParameterType.UseMultiLanguageItemDescriptions, session.SystemOptions.UseMultiLanguageItemDescriptions);
                transaction.Parameters.Add(ParameterType.LanguageId, session.Userlicence.LanguageId);


                // Sent only when true, so the server sees no MandatoryInspection parameter at all
                // for ordinary inspections.
                if (mandatoryInspection)
                    transaction.Parameters.Add(ParameterType.MandatoryInspection, mandatoryInspection);

                MobileWorkingService.ElsaRaTranResult result = session.ExecuteTransaction(transaction);

                // The stored copy is only cleared after a successful call, so a failed request
                // leaves the previous offline data in place.
                if (result.Success)
                    {
                    //Clear down existing data
                    DeleteTestDefinition(code);

                    DataTable testDefTable = result.Data.Tables[TableNames.TestDef];

                    // An empty TestDef table leaves the definition deleted, so the load below
                    // finds nothing for this code.
                    if (testDefTable.Rows.Count > 0)
                        {
                        DataRow testDefRow = testDefTable.Rows[0];

                        TestDefinition testDef = SaveTestDefinitionFromServer(result, testDefRow);

                        

                        // Line numbers are 1-based to match the numbered columns read per line.
                        int lineCount = GetLineCount();

                        //there will only be a quantity of Incidents and ImageCount for the first occurrence therefore set if to default for the others
                        int resultNumber = 0;
                        int itemsCount = 0;

                        for (int i = 1; i <= lineCount; i++)
                            {
                            itemsCount = 0;
                            // Each line is saved with no image count, result number, custom lines
                            // or links; only the office variant fills these.
                            SaveTestDefinitionLineFromServer(testDefRow, testDef, i, itemsCount, resultNumber, null, null, 0);
                            }
                        }
                    }
                }

            return LoadTestDefinition(code);
            }


        #endregion

        }
    }
