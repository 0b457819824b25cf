using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A test done on an item, as the stock enquiry downloads it; the list shows OverallResult 0
    /// as "No" and any other value as "Yes".
    /// </summary>
    public class TestHistoryItem : ModelBase
    {
        public class TestResLine
        {
        }

        public string TestResRecid { get; set; }
        public string TestCode { get; set; }
        public string TestName { get; set; }
        public DateTime TestDate { get; set; }
        public int OverallResult { get; set; }
        public List<TestResLine> Results { get; set; }
    }
}
