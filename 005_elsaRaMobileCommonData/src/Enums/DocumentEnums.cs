/*
 * Numbers the kinds of document, with one enum for the corporate product line and one for the
 * office line, which names only the workshop job.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class DocumentEnums
    {
        /// <summary>
        /// No member takes 0, so default(DocumentTypeCorporate) has no name. Values run from 1 to
        /// 35 with 25 skipped, then 99, then 101 to 136, leaving 36 to 98 and 100 unnamed.
        /// </summary>
        public enum DocumentTypeCorporate
        {
           // 0 = Do not use, reserved for future use
            PickingList = 1,
            DeliveryNote = 2,
            Contract = 3,
            CollectionNote = 4,
            OffHireNote = 5,
            Invoice = 6,
            CreditNote = 7,
            TestCert = 8,
            /// <summary>
            /// WorkShopJob is 9, the same number as DocumentTypeOffice.WorkshopJob and
            /// WorkshopJobEnums.DocumentNumber, though the names differ in case.
            /// </summary>
            WorkShopJob = 9,
            PurchaseOrder = 10,
            Proforma = 11,
            SalesOrder = 12,
            DepotTransfer = 13,
            QuickCashSale = 14,
            ExportFile = 15,
            StockTransfer = 16,
            BatchNo = 17,
            VoucherNumber = 18,
            cBOMBuildNo = 19,
            StockIssue = 20,
            PayrollExport = 21,
            DamageLetter = 22,
            LossLetter = 23,
            Journey = 24,
            // 25 = Do not use
            RequisitionNo = 26,
            ProjectNo = 27,
            DelCode = 28,
            HandoverCert = 29,
            DismantleCert = 30,
            AppForPayment = 31,
            PopGrVoucher = 32,
            TSVoucher = 33,
            CRDNumber = 34,
            GenericDoc = 35,
            // Non 'numbered' documents should use 99 for printing
            ReportNoSavedSettings = 99,
            // A 100 here to indicate it's non-individual - number does not matter for depot transfer handoff
            GoodsInNote = 101,
            /// <summary>
            /// Every member from GoodsInNote to the end lies between 101 and 136, each with its own
            /// explicit value.
            /// </summary>
            ExchangeNote = 102,
            OHNCNote = 103,
            ShortageReport = 104,
            CheckList = 105,
            OSItems = 106,
            OHRequest = 107,
            JobSheet = 108,
            Estimate = 109,
            Authorisation = 110,
            Acknowledgement = 111,
            Completion = 112,
            Return = 113,
            OHRequestAlloc = 114,
            CreditRequest = 115,
            ReplRequest = 116,
            TransportNote = 117,
            InvoicePrintPreview = 118,
            ProjectCollection = 119,
            ProjectDetails = 120,
            ProjectOutstandingEquipment = 121,
            ProjectSiteBalance = 122,
            ProjectSiteHistory = 123,
            ProjectSiteStockValuation = 124,
            ProjectYardCheckerSheet = 125,
            ProjectDamageWriteOff = 126,
            ProjectSiteAdjustment = 127,
            BOMConfigurtion = 128,
            ReturnToSupplier = 129,
            RequestForCollection = 130,
            Certificates = 131,
            InvDelNote = 132,
            ItemTransferNote = 133,
            PickingListByLocation = 134,
            VehicleTransDeliveryNote = 135,
            VehicleTransCollectionNote = 136
        }

        /// <summary>
        /// Holds only WorkshopJob, at 9; as in the corporate list, 0 has no name.
        /// </summary>
        public enum DocumentTypeOffice
        {
             //0 = Do not use, reserved for future use
            WorkshopJob = 9
        }
    }
}
