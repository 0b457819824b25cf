using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// TestCodeHelper Class
    /// </summary>
    public static class TestCodeHelper 
    {
        /// <summary>
        /// Retrieves a list of Test Codes lists from the API.
        /// Creates the TestCodes into the local Connection
        /// </summary>
        public static void GetTestCodes(IAppServices session)
        {
            if (session.Online)
            {
                TextSearchParameter parm = new TextSearchParameter 
                    { 
                        SearchText = string.Empty 
                    };            
                JSONResult result = session.ExecuteTransaction(TransactionType.LookupTestCodes, parm);

                // The stored test codes are only replaced when the server returns data, so a
                // failed or empty lookup leaves the existing offline copy in place.
                if (result.Success && result.DataString != null)
                {
                    var tbTagTypes = session.DBData.GetTable<TestCodes>();
                    // All existing TestCodes rows are deleted before the new set is saved, so the
                    // table never mixes old and new codes.
                    session.DBData.DeleteCollection(tbTagTypes);

                    //Deserialize object and save into client database
                    var testCdJson = JsonConvert.DeserializeObject<TestCodes>(result.DataString);
                    // If the save throws after the delete, the table is left empty until the next
                    // successful refresh.
                    session.DBData.Save(testCdJson);
                }
            }
        }
    }
}
