/*
 * One line of a test definition, with its name, type, result type, possible results, cost code and
 * byte-valued flags.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class ExtendedTestDefLineResult
    {
        /// <summary>
        /// Starts as an empty list so callers can add or enumerate without a null check.
        /// </summary>
        public List<string> PossibleResults { get; set; } = new List<string>();

        public string Name { get; set; }

        public string TestType { get; set; }

        public string ResultType { get; set; }

        public string DefRecId { get; set; }

        public byte ForcePhoto { get; set; }
        
        public string Description { get; set; }
        
        public string FailResult { get; set; }

        public string CostCode { get; set; }

        public byte AllowNoValue { get; set; }

        public byte DoNotAffectResult { get; set; }
    }
}
