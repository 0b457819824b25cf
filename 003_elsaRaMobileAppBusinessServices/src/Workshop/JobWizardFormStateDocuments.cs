/*
 * Records one document attached to a workshop job: its type, source, action, copy count, order,
 * file name and path. A set of independent boolean flags marks which kind of document it is, and
 * nothing in this class enforces that only one is set. No Collation or Ignore attributes are used,
 * so every property is a plain column compared by the database's default rules.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardFormStateDocuments : ModelBase
    {
        public JobWizardFormStateDocuments()
        {
        }

        public AttachedDocumentEnums.DocumentType DocumentType { get; set; }

        public AttachedDocumentEnums.AttachedDocumentSourceCorporateEnum DocumentSource { get; set; }

        public AttachedDocumentEnums.DocumentAction DocumentAction { get; set; }

        /// <summary>
        /// Declared as decimal, so the type itself does not rule out fractional counts.
        /// </summary>
        public decimal Copies { get; set; }

        public string RecID { get; set; }

        public string OrderNo { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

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
    }
}
