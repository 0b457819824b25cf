using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.POD;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Journeys.Helpers
{
    /// <summary>
    /// Fetches manual tile details while online and caches them on the device.
    /// </summary>
    public class ManualTileHelper
    {
        private readonly IAppServices session;

        public ManualTileHelper(IAppServices session)
        {
            this.session = session;
        }

        /// <summary>
        /// Retrieve the details for the journey, returns null if the details can not be retrieved
        /// </summary>
        /// <param name="journeyNumber">The number of the journey, required</param>
        /// <param name="stepID">Cloud step reference</param>
        /// <returns>The details of the journey, null if it could not be retrieved</returns>
        public ManualJourney GetManualTileDetails(string journeyNumber, string stepID)
        {
            // Offline, or after a failed call, the cached copy is returned as is, which may be
            // stale or null.
            if (session.Online)
            {
                // Build parameters
                GetManualTileDetailsParameters transactionParams = new GetManualTileDetailsParameters
                {
                    PODNo = journeyNumber,
                    StepID = stepID ?? string.Empty
                };

                // Get the result of the transaction
                JSONResult result = session.ExecuteTransaction(TransactionType.GetManualTileDetails, transactionParams);

                // Deserialize the returned value
                if (result.Success && result.DataString != null)
                {
                    var manualTileResult = JsonConvert.DeserializeObject<ManualJourney>(result.DataString);

                    //Remove the old entry for this Journey if it exists ready to replace it
                    this.session.DBData.DeleteByFilter<ManualJourney>(a => a.JourneyNumber == manualTileResult.JourneyNumber);

                    // Save the result on the device, overwriting existing data
                    session.DBData.Save(manualTileResult);
                }
            }

            // Return the locally stored instance
            return session.DBData.GetTable<ManualJourney>()
                .Where(a => a.JourneyNumber == journeyNumber)
                .FirstOrDefault();
        }
    }
}
