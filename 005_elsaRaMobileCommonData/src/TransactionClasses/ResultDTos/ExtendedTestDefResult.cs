/*
 * Header of a test definition that owns its list of test lines.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class ExtendedTestDefResult
    {
        /// <summary>
        /// Initialised empty so a definition with no lines enumerates as zero items, not null.
        /// </summary>
        public List<ExtendedTestDefLineResult> TestDefLines { get; set; } = new List<ExtendedTestDefLineResult>();

        public string TestCode { get; set; }
        
        public string TestDescription { get; set; }
        
        public string TestNotes { get; set; }
        
        public string Recid { get; set; }
        
        public byte PrintTag { get; set; }

        public decimal RequiresApproval { get; set; }
    }
}
