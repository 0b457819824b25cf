/*
 * Holds one document attached to an order: its kind, source and action as enums, a copy count,
 * record and order identifiers, the file's name and path, a set of per-document-kind flags, an
 * amended marker and the raw bytes. Every member is a plain auto-property, so nothing here checks
 * or links values, and the strings and ImageBytes start as null.
 */
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.Models
{
    public class AttachedDocuments : ModelBase
    {
        public AttachedDocumentEnums.DocumentType DocumentType { get; set; }

        public AttachedDocumentEnums.AttachedDocumentSourceCorporateEnum DocumentSource { get; set; }

        public AttachedDocumentEnums.DocumentAction DocumentAction { get; set; }

        public decimal Copies { get; set; }

        public string RecID { get; set; }

        public string OrderNo { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        /// <summary>
        /// Each Is... flag is an independent bool, and nothing in this class keeps them consistent
        /// with DocumentType or stops more than one being true at once.
        /// </summary>
        public bool IsAuthorisationNote { get; set; }

        public bool IsAcknowledgment { get; set; }

        public bool IsEstimate { get; set; }

        public bool IsJobSheet { get; set; }

        public bool IsCompletionNote { get; set; }

        public bool IsReturnNote { get; set; }

        public bool IsInvoice { get; set; }

        public bool IsPickingList { get; set; }

        public bool IsDeliveryNote { get; set; }

        public bool IsContract { get; set; }

        public bool IsCollectionNote { get; set; }

        public bool IsOffHireNote { get; set; }

        public bool IsInvoiceAdvanced { get; set; }

        public bool IsExchangeNote { get; set; }

        public bool IsSalesOrder { get; set; }

        public bool IsVehicleTransDeliveryNote { get; set; }

        public bool IsVehicleTransCollectionNote { get; set; }

        public bool DocAmended { get; set; }

        public byte[] ImageBytes { get; set; }
    }
}
