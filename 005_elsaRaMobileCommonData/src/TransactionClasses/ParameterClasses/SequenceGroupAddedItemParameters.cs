/*
 * Describes one item added to a sequence group: its identity, quantity, dates, pricing, and
 * account, depot and user context.
 */
using elsaRa.Mobile.CommonData.Utilities;
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class SequenceGroupAddedItemParameters
    {
        public string ItemNo { get; set; }
        public string Description { get; set; }
        public decimal Qty { get; set; }
        public bool OverrideShortage { get; set; }
        public string Container { get; set; }
        /// <summary>
        /// SDate and EDate are strings that start empty rather than null, unlike the other strings
        /// here. No date parsing or format is applied in this class.
        /// </summary>
        public string SDate { get; set; } = string.Empty;
        public string EDate { get; set; } = string.Empty;
        public string ItemGroup { get; set; }
        public string ItemDepot { get; set; }
        public string StateKey { get; set; }
        public string Contno { get; set; }
        public string ParentRecId { get; set; }
        public string RecId { get; set; }
        public decimal SellingPrice { get; set; }
        public decimal VatCode { get; set; }
        public string NLCode { get; set; }
        public string HireDepot { get; set; }
        public string Acct { get; set; }
        /// <summary>
        /// Type, NonStock and Unique are decimals, not flags or enums, and this class puts no range
        /// on them.
        /// </summary>
        public decimal Type { get; set; }
        public string Username { get; set; }
        public string LoggedInDepot { get; set; }
        public decimal NonStock { get; set; }
        public decimal Unique { get; set; }

        /// <summary>
        /// The explicit parameterless constructor adds nothing beyond the property initializers.
        /// </summary>
        public SequenceGroupAddedItemParameters()
        {
        }
    }
}
