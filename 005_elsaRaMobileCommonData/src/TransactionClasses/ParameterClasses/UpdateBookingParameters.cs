/*
 * Identifies an operated plant booking by RecId and carries a Status with PTS and FullDay flags.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class UpdateBookingParameters
    {
        public string OperatedPlantBookingRecId { get; set; }
        public OperatedPlantBookingModel.Status Status { get; set; }
        public bool PTS { get; set; }
        public bool FullDay { get; set; }
    }
}
