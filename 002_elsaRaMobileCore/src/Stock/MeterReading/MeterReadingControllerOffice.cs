namespace elsaRa.Mobile.Core.Stock.MeterReading
{
	using System;
	using elsaRa.Mobile.CommonData.Enums;
	using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
	using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
	using Newtonsoft.Json;

    /// <summary>
    /// Controller for the MeterReading option from the main menu.
    /// </summary>
    public class MeterReadingControllerOffice : MeterReadingControllerBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MeterReadingControllerOffice"/> class.
        /// </summary>
        /// <param name="session">Session object.</param>
        public MeterReadingControllerOffice(Session session)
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
                    MeterReadingDate = DateTime.Now
                });

            var request = new Transaction(TransactionType.UpdateMeterReading);
            request.Parameters.Add(ParameterType.ParametersJSON, parameterValue);
            this.session.SaveTransaction(request);

            // The reset clears the form after the transaction is queued.
            this.Reset();
        }
        #endregion
    }
}
