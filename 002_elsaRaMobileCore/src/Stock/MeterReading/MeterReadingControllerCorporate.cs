namespace elsaRa.Mobile.Core.Stock.MeterReading
{
    using Newtonsoft.Json;
    using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
    using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
    using elsaRa.Mobile.CommonData.Enums;
    using elsaRa.Mobile.Common.Resources;
    using elsaRa.Mobile.Core.Models;
    using System;
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
    using System.Linq;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

    /// <summary>
    /// Controller for the MeterReading option from the main menu.
    /// </summary>
    public class MeterReadingControllerCorporate : MeterReadingControllerBase
    { 
         #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MeterReadingControllerCorporate"/> class.
        /// </summary>
        /// <param name="session">Session object.</param>
        public MeterReadingControllerCorporate(Session session)
            : base(session)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Save the meter reading.  If not confirmed display a popup to confirm the save.
        /// </summary>
        /// <param name="confirmed">True if the user has confirmed the save.</param>
        public override void SaveMeterReading(bool confirmed)
        {
            // The first call with false only asks the user to confirm. The UI calls again with
            // true to save.
            if (!confirmed)
            {
                this.ConfirmSave();
                return;
            }

            string parameterValue = JsonConvert.SerializeObject(
                new UpdateMeterReadingParameters
                {
                    Itemno = this.State.ItemNo,
                    NewMeterReading = Convert.ToDecimal(this.State.MeterNew),
                    Username = this.session.Userlicence.Username,
                    Source = 1,
                    UpdateLastSerDate = false,
                    UpdateServiceInfo = false
                });

            var request = new Transaction(TransactionType.UpdateMeterReading);
            request.Parameters.Add(ParameterType.ParametersJSON, parameterValue);
            this.session.SaveTransaction(request);

            // The reading is queued, not sent. The reset clears the form for the next item.
            this.Reset();
        }

        /// <summary>
        /// Display message to confirm if the user wishes to save.
        /// </summary>
        protected override void ConfirmSave()
        {
            // Unlike the base class, a reading lower than the current one is not blocked for the
            // corporate product.
            string message = string.Format(Strings.MeterReadingConfirmation, this.State.MeterNew);
            this.RaiseShowConfirmationMessage(ShowMessageEventArgs.MessageType.Confirm, message);
        }
        #endregion
    }
}
