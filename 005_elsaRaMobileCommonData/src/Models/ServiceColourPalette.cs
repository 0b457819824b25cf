/*
 * One palette entry: a code and description, decimal brightness and colour values, and a due date.
 */
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ServiceColourPalette
    {
        #region Properties

        public string RecId { get; set; }

        public decimal Brightness { get; set; }

        public string Code { get; set; }

        public decimal Colour { get; set; }

        public string Description { get; set; }

        public DateTime DueDate { get; set; }
        #endregion
    }
}
