namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Holds one item and quantity carried by a push message.
    /// </summary>
    public class PushMessageItem : ModelBase
    {
        #region Properties

        public string ItemNo { get; set; }
        public string ItemDesc { get; set; }
        public decimal Qty { get; set; }

        /// <summary>
        /// RecID for the Cont Item in elsaRa
        /// </summary>
        public string CIRecID { get; set; }
        /// <summary>
        /// RecID For the PushMessage in elsaRa
        /// </summary>
        public string PMRecID { get; set; }

        #endregion
    }
}
