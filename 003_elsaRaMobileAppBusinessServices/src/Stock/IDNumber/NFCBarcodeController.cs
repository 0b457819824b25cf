/*
 * Finds which stock item numbers carry a given barcode and exposes an NFC tag value for binding.
 * GetStockWithThisBarcode picks its source by connectivity. Offline it queries the local corporate
 * stock table. Online it runs a web transaction and throws ElsaRaTransactionException if no usable
 * result comes back. The found numbers can then be joined into one comma-separated string.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;

namespace elsaRa.Mobile.AppBusinessServices.Stock.IDNumber
{
    public class NFCBarcodeController : ViewModelBase, IMVVMController
    {
        #region Atributes

        private readonly IAppServices session;
        private string nfcTag;

        #endregion

        #region Constructor

        public NFCBarcodeController(IAppServices session)
        {
            this.session = session ?? throw new System.NullReferenceException("session");
        }

        #endregion

        #region Initialization

        public void Initialise()
        {
        }

        #endregion

        #region Properties

        public string NFCTag
        {
            get
            {
                return this.nfcTag;
            }
            set
            {
                this.nfcTag = value;
                this.RaisePropertyChanged(() => this.NFCTag);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The two paths differ on failure: offline gives an empty list when nothing matches, while
        /// online throws when the call fails or returns no data string.
        /// </summary>
        public List<string> GetStockWithThisBarcode(string scannedBarCode)
        {
            if (!this.session.Online)
            {
                return this.GetStockWithThisBarcodeOffline(scannedBarCode);
            }
            else
            {
                return this.GetStockWithThisBarcodeOnline(scannedBarCode);
            }
        }

        private List<string> GetStockWithThisBarcodeOnline(string scannedBarCode)
        {
            var transactionParameters = new GetStockWithThisBarcodeParameters()
            {
                Barcode = scannedBarCode
            };

            var transactionResult = this.session.ExecuteTransaction(TransactionType.CheckStockWithThisBarcode, transactionParameters);

            // An empty but non-null DataString still passes this check and is handed to GetData.
            if (transactionResult != null && transactionResult.Success && transactionResult.DataString != null)
            {
                var itemNoSearchResults = transactionResult.GetData<List<string>>();
                return itemNoSearchResults;
            }

            throw new ElsaRaTransactionException("Unable to get CheckStockWithThisBarcode result from the web service");
        }

        private List<string> GetStockWithThisBarcodeOffline(string scannedBarCode)
        {
            // Barcodes must match exactly. Every matching row adds its ItemNo, so the same number
            // can appear more than once.
            return this.session.DBData.GetTable<CommonData.Models.StockItemCorporate>()
                                       .Where(a => a.Barcode == scannedBarCode)
                                       .Select(a => a.ItemNo).ToList();
        }

        /// <summary>
        /// Comma-separated with no spaces, e.g. ["A1","B2"] gives "A1,B2". An empty list gives an
        /// empty string, and a null list makes string.Join throw ArgumentNullException.
        /// </summary>
        public string TransformListOfItemsInToString(List<string> items)
        {
            return string.Join(",", items);
        }

        #endregion
    }
}
