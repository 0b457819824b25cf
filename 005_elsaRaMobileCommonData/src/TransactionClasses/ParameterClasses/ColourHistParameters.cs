/*
 * A settable record of an ItemNo's Colour, DueDate and ActualDate, alongside NextColour,
 * NextDueDate, ServiceType, TestDef and MobileRecId.
 */
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class ColourHistParameters
    {
        public string ItemNo { get; set; }
        public decimal Colour { get; set; }
        public string ServiceType { get; set; }
        public DateTime DueDate { get; set; }
        public string TestDef { get; set; }
        public DateTime ActualDate { get; set; }
        public decimal NextColour { get; set; }
        public DateTime NextDueDate { get; set; }
        /// <summary>
        /// PassFail is a Byte, so it ranges from 0 to 255 and defaults to 0.
        /// </summary>
        public Byte PassFail { get; set; }
        public string MobileRecId { get; set; }
    }
}
