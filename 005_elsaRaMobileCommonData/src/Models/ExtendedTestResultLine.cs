using elsaRa.Mobile.CommonData.Enums;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The extended line on a test result, used for extended pass/fail tests
    /// and also for numeric ones, where the validation screen is shown.
    /// </summary>
    public class ExtendedTestResultLine
    {
        /// <summary>
        /// The validation screen fills these values for one extended result line. Photos and the
        /// options list may be null.
        /// </summary>
        public ResultEnum Result { get; set; }
        public string Name { get; set; }
        public string ExtendedCostCode { get; set; }
        public string ExtendedDescription { get; set; }
        public string ExtendedTestResNotes { get; set; }
        public string ExtendedTestDefRecId { get; set; }
        public List<string> ExtendedResultOptions { get; set; }
        /// <summary>
        /// The selected position in ExtendedResultOptions.
        /// </summary>
        public int ExtendedResultOptionIndex { get; set; }
        public List<PhotoDTO> Photos { get; set; }
    }
}
