/*
 * Records one requested download and its outcome: the kind of item, its number, depot type,
 * document type, success flag and message. It also turns these into readable labels. TypeName maps
 * the item kind to a resource string and defers to DocumentTypeName for deliveries, and
 * GetDescription joins those labels with Number. A new item starts as NotSet with document type
 * NA, Success false and the not-found message, so it reads as a failed lookup until the download
 * result fills it in.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
    public class DownloadItem : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        /// <summary>
        /// NA is the default for items that are not delivery documents, and DocumentTypeName shows
        /// it as the unknown text.
        /// </summary>
        public enum DocumentTypeEnum { Delivery, Collection, Exchange, NA }

        public DownloadItem()
        {
            this.ItemType = Common.Constants.DownloadItemTypeEnum.NotSet;
            DocumentType = DocumentTypeEnum.NA;
            // Message starts as the not-found text, so an item that never gets a result message
            // still reports that outcome.
            Message = Common.Resources.Strings.ItemNotFound;
        }

        public Common.Constants.DownloadItemTypeEnum ItemType { get; set; }

        [Collation("nocase")]
        public string Number { get; set; }

        [Collation("nocase")]
        public string DepotType { get; set; }

        public DocumentTypeEnum DocumentType { get; set; }

        public bool Success { get; set; }

        [Collation("nocase")]
        public string Message { get; set; }

        /// <summary>
        /// TypeName is computed from ItemType on each read and is not stored. NotSet and any kind
        /// not listed below fall through to the unknown text.
        /// </summary>
        [Ignore]
        public string TypeName 
        {
            get
            {
                string type = elsaRa.Mobile.Common.Resources.Strings.Unknown;
                
                switch (this.ItemType)
                {
                    case Common.Constants.DownloadItemTypeEnum.Contract:
                        type = Common.Resources.Strings.HireContract;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.Delivery:
                        // Deliveries are named by their document type, so a Delivery item with
                        // DocumentType Exchange reads as the exchange label rather than a generic
                        // delivery label.
                        type = DocumentTypeName;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.SalesOrder:
                        type = Common.Resources.Strings.SalesOrder;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.Stock:
                        type = Common.Resources.Strings.StockItem;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.WorkshopJob:
                        type = Common.Resources.Strings.WorkshopJob;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.CostGroups:
                        type = Common.Resources.Strings.CostGroup;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.Timesheet:
                        type = Common.Resources.Strings.Timesheet;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.ServiceVisits:
                        type = Common.Resources.Strings.ServiceVisits;
                        break;
                    case Common.Constants.DownloadItemTypeEnum.DownloadLookUp:
                        type = Common.Resources.Strings.DownloadLookUp;
                        break;
                    // Both depot transfer kinds, the download and the allocation request, share
                    // the one depot transfer label.
                    case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.DepotTransferDownload):
                    case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.DepotTransferAllocationRequest):
                        type = Common.Resources.Strings.DepotTransfer;
                        break;
                    case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.DefectsDownload):
                        type = Common.Resources.Strings.Defects;
                        break;
                    case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.TestCodesDownload):
                        type = Common.Resources.Strings.TestCodes;
                        break;
					case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.CrosshireDownload):
						type = Common.Resources.Strings.CrossHire;
						break;
					case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.OperatedPlantDownload):
						type = Common.Resources.Strings.OperatedPlant;
						break;
					case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.OperatedPlantMyCalendarDownload):
						type = Common.Resources.Strings.OperatedPlantMyCalendar;
						break;
					case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.ServiceInfoDownload):
						type = Common.Resources.Strings.ServiceInfo;
						break;
					case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.StockDepotComposition):
						type = Common.Resources.Strings.StockComposition;
						break;
					case (elsaRa.Mobile.Common.Constants.DownloadItemTypeEnum.CreateWorkshopJob):
						type = Common.Resources.Strings.CreateWorkshopJobDataDownloadDesc;
						break;
				}

                return type;
            }
        }

        /// <summary>
        /// Maps DocumentType to its resource label, and NA gives the unknown text.
        /// </summary>
        public string DocumentTypeName
        {
            get
            {
                string documentType = elsaRa.Mobile.Common.Resources.Strings.Unknown;

                switch (this.DocumentType)
                {
                    case DocumentTypeEnum.Delivery:
                        documentType = Common.Resources.Strings.Delivery;
                        break;
                    case DocumentTypeEnum.Collection:
                        documentType = Common.Resources.Strings.Collection;
                        break;
                    case DocumentTypeEnum.Exchange:
                        documentType = Common.Resources.Strings.Exchange;
                        break;
                }

                return documentType;
            }
        }

        /// <summary>
        /// Builds the one-line text for the item from TypeName, DocumentTypeName and Number.
        /// </summary>
        public string GetDescription()
        {
            string description;

            if(this.ItemType == Common.Constants.DownloadItemTypeEnum.Delivery)
            {
                // For a Delivery, TypeName is already the document label. Example: DocumentType
                // Collection and Number 123 give "<Collection> (<Collection>): 123".
                description = string.Format("{0} ({1}): {2}", this.TypeName, this.DocumentTypeName, this.Number);
            }
            else
            {
                // Other kinds give "<label>: <Number>". Example: a Stock item numbered 55 gives
                // the stock-item label, a colon and 55. A null Number leaves nothing after the
                // colon.
                description = string.Format("{0}: {1}", this.TypeName, this.Number);
            }

            return description;
        }
    }
}
