namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Chooses which stock fields a search matches against.
    /// </summary>
    public class AdvancedSearchConfig
    {
        /// <summary>
        /// Indicates to search in search results where ItemNo contains a match.
        /// </summary>
        public bool SearchItemNo { get; set; }
        /// <summary>
        /// Indicates to search in search results where barcode1 or barcode2 contains a match.
        /// </summary>
        public bool SearchBarcode { get; set; }
        /// <summary>
        /// Indicates to search in search results where SerialNo contains a match.
        /// </summary>
        public bool SearchSerialNo { get; set; }
        /// <summary>
        /// Indicates to search in search results where EAN contains a match.
        /// </summary>
        public bool SearchEanNo { get; set; }
        /// <summary>
        /// Indicates to search in search results where Sub Group Code contains a match
        /// </summary>
        public bool SearchSubGrpCodeNo { get; set; }
        public bool SearchStockDesc1 { get; set; }
        public bool SearchStockDesc2 { get; set; }
        public bool SearchStockDesc3 { get; set; }
        /// <summary>
        /// True only when no search field is selected, meaning the default search applies. Any
        /// field added to this class must also be added here.
        /// </summary>
        public bool UseDefaultWhereClause
        { 
            get
            {
                return !this.SearchItemNo && !this.SearchBarcode && !this.SearchSerialNo && !this.SearchEanNo && !this.SearchSubGrpCodeNo
                    && !this.SearchStockDesc1 && !this.SearchStockDesc2 && !this.SearchStockDesc3;
            }
        }
    }
}
