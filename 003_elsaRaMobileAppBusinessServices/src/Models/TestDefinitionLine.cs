/*
 * SQLite-stored line of a test definition, holding what one result should look like;
 * TestResultLine copies these values to start a result line.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class TestDefinitionLine : ModelBase
    {
        public int TestId { get; set; }

        /// <summary>
        /// Nocase collation makes SQLite compare and sort this column ignoring ASCII letter case,
        /// as for DefaultResult and Comments.
        /// </summary>
        [Collation("nocase")]
        public string Name { get; set; }

        [Collation("nocase")]
        public string DefaultResult { get; set; }

        [Collation("nocase")]
        public string Comments { get; set; }

        public ResultTypeEnum ResultType { get; set; }

        public int RequiredImageCount { get; set; }

        public int ResultNo { get; set; }

        public bool MandatoryResult { get; set; }

        public enum ResultTypeEnum
        {
            Alpha,
            Numeric,
            Numeric2dp,
            Numeric3dp
        }
    }
}
