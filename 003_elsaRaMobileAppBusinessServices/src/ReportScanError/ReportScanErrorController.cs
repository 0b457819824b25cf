using System;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.ReportScanError
{
    /// <summary>
    /// Controller to drive the Report Scan Error screen.
    /// </summary>
    public class ReportScanErrorController : GalaSoft.MvvmLight.ViewModelBase, IMVVMController
    {
        #region Fields

        /// <summary>
        /// Built once from the session in the constructor; each search helper lives as long as the
        /// controller.
        /// </summary>
        private readonly ContractNumberSearchHelper contractNumberSearchHelper;
        /// <summary>
        /// Invoked when a contract search does not resolve to exactly one match, so the user can
        /// pick from a full search.
        /// </summary>
        private readonly Action<string> contractNumberSearchTrigger;
        /// <summary>
        /// Invoked when an account search does not resolve to exactly one match.
        /// </summary>
        private readonly Action<string> accountSearchTrigger;
        private readonly CustomerSearchHelper customerSearchHelper;

        /// <summary>
        /// Backing fields exist so the setters can raise property change notifications for the
        /// bound view.
        /// </summary>
        private string acctNo;
        private string acctName;
        private string contNo;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportScanErrorController"/> class.
        /// </summary>
        /// <param name="session">An app services object.</param>
        /// <param name="acctNo">The account number.</param>
        /// <param name="acctName">The account name.</param>
        /// <param name="contNo">The contract number.</param>
        /// <param name="itemDesc">Item Description</param>
        /// <param name="itemNo">Item Number</param>
        /// <param name="scrnMsg">Message being error logged.</param>
        /// <param name="srcScrn">Source Screen.</param>
        /// <param name="srcValue">Source Value.</param>
        /// <param name="qty">The quantity.</param>
        /// <param name="logMemo">Log memo entered by user.</param>
        /// <param name="uniqueItem">if set to <c>true</c> [unique item].</param>
        /// <param name="lastUniqueItemContNo">The last contract number to scan the unique item.</param>
        /// <param name="itemStatus">Status of the item</param>
        /// <param name="contractNumberSearchTrigger">An action to run the contract number search.</param>
        /// <param name="accountSearchTrigger">An action to run the account search.</param>
        public ReportScanErrorController(IAppServices session, string acctNo, string acctName, string contNo, string itemDesc, string itemNo, string scrnMsg, string srcScrn, int srcValue, int qty,
            string logMemo, bool uniqueItem, string lastUniqueItemContNo, ItemOffHireItem.StatusEnum itemStatus, Action<string> contractNumberSearchTrigger, Action<string> accountSearchTrigger)
        {
            // Every later call reaches the server or local store through Session, so a missing
            // session fails here rather than on first use.
            Session = session ?? throw new NullReferenceException("session");

            AcctNo = acctNo;
            AcctName = acctName;
            ContNo = contNo;

            ItemDesc = itemDesc;
            ItemNo = itemNo;
            ScrnMsg = scrnMsg;
            SrcScrn = srcScrn;
            SrcValue = srcValue;
            Quantity = qty;
            LogMemo = logMemo;

            UniqueItem = uniqueItem;
            LastUniqueItemContNo = lastUniqueItemContNo;
            ItemStatus = itemStatus;

            // Both triggers are required because any ambiguous search ends by invoking one of
            // them.
            this.contractNumberSearchTrigger = contractNumberSearchTrigger ?? throw new ArgumentNullException(nameof(contractNumberSearchTrigger));
            this.accountSearchTrigger = accountSearchTrigger ?? throw new ArgumentNullException(nameof(accountSearchTrigger));

            // The helpers take the session passed in, not the Session property, so a later
            // reassignment of Session does not reach them.
            contractNumberSearchHelper = new ContractNumberSearchHelper(session);
            customerSearchHelper = new CustomerSearchHelper(session);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the session.
        /// </summary>
        /// <value>
        /// An app services object.
        /// </value>
        public IAppServices Session { get; set; }

        /// <summary>
        /// Gets or sets the account number.
        /// </summary>
        /// <value>
        /// The account number.
        /// </value>
        public string AcctNo
        {
            get
            {
                return acctNo;
            }
            set
            {
                acctNo = value;
                RaisePropertyChanged(() => AcctNo);
            }
        }

        /// <summary>
        /// Gets or sets the account name.
        /// </summary>
        /// <value>
        /// The account name.
        /// </value>
        public string AcctName
        {
            get
            {
                return acctName;
            }
            set
            {
                acctName = value;
                RaisePropertyChanged(() => AcctName);
            }
        }

        /// <summary>
        /// Gets or sets the contract number.
        /// </summary>
        /// <value>
        /// The contract number.
        /// </value>
        public string ContNo
        {
            get
            {
                return contNo;
            }
            set
            {
                contNo = value;
                RaisePropertyChanged(() => ContNo);
            }
        }

        /// <summary>
        /// Gets Item Description.
        /// </summary>
        public string ItemDesc { get; private set; }

        /// <summary>
        /// Gets Item Number.
        /// </summary>
        public string ItemNo { get; private set; }

        /// <summary>
        /// Gets Screen Message.
        /// </summary>
        public string ScrnMsg { get; private set; }

        /// <summary>
        /// Gets Source Screen.
        /// </summary>
        public string SrcScrn { get; private set; }

        /// <summary>
        /// Gets Source Value.
        /// </summary>
        public int SrcValue { get; private set; }

        /// <summary>
        /// Gets or sets Quantity.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets Log Memo.
        /// </summary>
        public string LogMemo { get; set; }

        /// <summary>
        /// Gets a value indicating whether the item is a Unique item.
        /// </summary>
        /// <value>
        /// <c>true</c> if [unique item]; otherwise, <c>false</c>.
        /// </value>
        public bool UniqueItem { get; private set; }

        /// <summary>
        /// Last contract number to scan (unique) item.
        /// </summary>
        public string LastUniqueItemContNo { get; private set; }

        /// <summary>
        /// Gets the item status.
        /// </summary>
        public ItemOffHireItem.StatusEnum ItemStatus { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Called to initialise the MVVM class.
        /// </summary>
        public void Initialise()
        {
        }

        /// <summary>
        /// Searches for a contract, finish with either populated fields or contract number search action
        /// </summary>
        /// <param name="contractNumber">The new contract number.</param>
        public void SearchForContract(string contractNumber)
        {
            // Exactly one match fills in contract and account together; zero or several matches
            // hand the search to the user.
            var results = contractNumberSearchHelper.Search(contractNumber);

            if (results.Count == 1)
            {
                UpdateContractDetails(results[0].ContNo, results[0].AcctNo, results[0].AcctName);
            }
            else
            {
                // The term passed on is the current ContNo, not the contractNumber argument, so a
                // caller searching a different value passes the field value onwards.
                var serchTerm = ContNo;

                // Clearing before the trigger runs stops an unresolved contract number staying on
                // screen as if it were valid.
                ContNo = string.Empty;

                contractNumberSearchTrigger.Invoke(serchTerm);
            }
        }

        /// <summary>
        /// Updates the contract number, account number and account name.
        /// </summary>
        /// <param name="contNo">Contract number to set.</param>
        /// <param name="acctNo">Account number to set.</param>
        /// <param name="acctName">Account name to set.</param>
        public void UpdateContractDetails(string contNo, string acctNo, string acctName)
        {
            ContNo = contNo;
            AcctNo = acctNo;
            AcctName = acctName;
        }

        /// <summary>
        /// Searches for account number.
        /// </summary>
        /// <param name="accountNumber">The account number.</param>
        public void SearchForAccount(string accountNumber)
        {
            // Only a single match is accepted; an empty or multiple result clears both account
            // fields and opens the account search.
            var account = customerSearchHelper.Search(accountNumber);

            if (account.Count == 1)
            {
                UpdateAccountDetails(account[0].Code, account[0].Name);
            }
            else
            {
                // As with contracts, the term passed on is the current AcctNo rather than the
                // accountNumber argument.
                var serchTerm = AcctNo;

                // Number and name are cleared together so the screen never shows a name belonging
                // to a different account number.
                AcctNo = string.Empty;
                AcctName = string.Empty;

                accountSearchTrigger.Invoke(serchTerm);
            }
        }

        /// <summary>
        /// Updates the account number and account name.
        /// </summary>
        /// <param name="code">Account number to set.</param>
        /// <param name="name">Account name to set.</param>
        public void UpdateAccountDetails(string code, string name)
        {
            AcctNo = code;
            AcctName = name;
        }

        /// <summary>
        /// Creates the transaction.
        /// </summary>
        public void CreateTransaction()
        {
            // Each text field is coalesced to an empty string so the saved log never holds nulls;
            // a fresh RecId is made on each call, so calling twice saves two log rows.
            var parameters = new SaveScanErrorLogParameters()
            {
                Acct = AcctNo == null ? string.Empty : AcctNo,
                AcctName = AcctName == null ? string.Empty : AcctName,
                ContNo = ContNo == null ? string.Empty : ContNo,
                DateLogged = DateTime.Now,
                ItemDesc = ItemDesc == null ? string.Empty : ItemDesc,
                ItemNo = ItemNo == null ? string.Empty : ItemNo,
                LoggedBy = Session.Userlicence.Username,
                LogMemo = LogMemo == null ? string.Empty : LogMemo,
                Qty = Quantity,
                RecId = Guid.NewGuid(),
                ScreenMessage = ScrnMsg == null ? string.Empty : ScrnMsg,
                SourceScreen = SrcScrn == null ? string.Empty : SrcScrn,
                SourceValue = SrcValue,
            };

            // The log is queued as a transaction rather than executed, so it can be recorded while
            // offline.
            Session.SaveTransaction(CommonData.Enums.TransactionType.SaveScanErrorLog, parameters);
        }

        /// <summary>
        /// Gets the contract joined to the last contract to scan a Unique item
        /// </summary>
        public void GetNonUniqueItemContract()
        {
            // This lookup needs the server; offline it does nothing and ContNo keeps its current
            // value.
            if (Session.Online)
            {
                var parameters = new GetScanErrorLogLogicParameters
                {
                    LastUniqueItemContNo = LastUniqueItemContNo,
                    ItemNo = ItemNo
                };

                var result = Session.ExecuteTransaction(CommonData.Enums.TransactionType.GetScanErrorLogLogic, parameters);

                // A null result or blank data string leaves ContNo unchanged.
                if (result != null && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    // The payload is a JSON string, so it is deserialised rather than assigned
                    // raw; a blank value is still written to ContNo before the check below.
                    ContNo = JsonConvert.DeserializeObject<string>(result.DataString);

                    if (!string.IsNullOrWhiteSpace(ContNo))
                    {
                        // A found contract is resolved through the normal search so account number
                        // and name are filled in as well.
                        SearchForContract(ContNo);
                    }
                }
            }
        }
        #endregion
    }
}
