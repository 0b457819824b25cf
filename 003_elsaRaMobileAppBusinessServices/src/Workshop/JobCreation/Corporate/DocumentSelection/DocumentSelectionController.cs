/*
 * Backs a document-selection screen. It loads or creates a stored DocumentSelectionState, attaches
 * the AttachedDocuments item passed in, and validates that item before the screen hands it back.
 * Initialise must run first, because State stays null until it does and ValidateDocument reads
 * State.WSJDocuments. Results reach the view only through events: FormStateChanged after a reset,
 * ReturnDocuments when items are saved, and FileValidationFail with the message of the first
 * failed check.
 */
using System;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using static elsaRa.Mobile.CommonData.Enums.AttachedDocumentEnums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.DocumentSelection
{   
    public class DocumentSelectionController : ViewModelBase, IMVVMController
    {
        readonly IAppServices session;

        public DocumentSelectionState State { get; private set; }

		/// <summary>
		/// Item supplied by the caller; Initialise places it in State.WSJDocuments, which is what
		/// validation reads.
		/// </summary>
		AttachedDocuments documentItem;

		public event EventHandler FormStateChanged;
        public event EventHandler ReturnDocuments;
        public event EventHandler<ContDocFileValidationEventArgs> FileValidationFail;

        public readonly string[] DocumentActions = { Strings.ToScreen, Strings.Print };

       public DocumentSelectionController(IAppServices session, AttachedDocuments documentItem)
       {
			this.session = session;
			this.documentItem = documentItem;
       }

        public void Initialise()
        {
            // Any exception while loading the stored state falls back to a fresh state; both paths
            // attach the caller's item and store it at once.
            try
            {
				State = session.DBApp.LoadSingle<DocumentSelectionState>();
                State.WSJDocuments = documentItem;
                SaveState();
            }
            catch
            {
                State = new DocumentSelectionState();
                State.WSJDocuments = documentItem;
                SaveState();
            }
        }

        public void SaveState()
        {
            session.DBApp.FlushSingle(State);
        }

        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Replaces State with a new object and notifies the view; it does not reattach the
        /// caller's item or store the new state.
        /// </summary>
        public void Reset()
        {
            State = new DocumentSelectionState();
            RaiseStateChanged();
        }

        public void RaiseReturnDocumentItems()
        {
            ReturnDocuments?.Invoke(this, new EventArgs()); 
        }

        /// <summary>
        /// Stores nothing itself; it only raises ReturnDocuments.
        /// </summary>
        public void saveDocumentItems()
        {
            RaiseReturnDocumentItems();
        }

        public string GetDummyRecID()
        {
            return Support.GetDummyRecId(ElsaRaProductVersionEnum.Regular);
        }

        public void RaiseFileValidationFail(String message)
        {
            FileValidationFail?.Invoke(this, new ContDocFileValidationEventArgs(message));
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which raises
        /// FileValidationFail with that check's message and returns false; true means every
        /// applicable check passed.
        /// </summary>
        public bool ValidateDocument()
        {
            if (string.IsNullOrWhiteSpace(State.WSJDocuments.FileName))
            {
                RaiseFileValidationFail(Strings.FileNameBlank);
                return false;
            }

            if (string.IsNullOrWhiteSpace(State.WSJDocuments.FilePath))
            {
                if (State.WSJDocuments.DocumentType == DocumentType.WebAddress)
                    RaiseFileValidationFail(Strings.WebAddressBlank);
                else
                    RaiseFileValidationFail(Strings.FilePathBlank);
                return false;
            }

            if (State.WSJDocuments.DocumentType == DocumentType.WebAddress)
            {
                bool www = true;
                bool http = true;
                bool https = true;
                bool fileuri = true;                

                if (State.WSJDocuments.FilePath.Length >= 4)
                    if (State.WSJDocuments.FilePath.Substring(0, 4) == "www.")
                        www = false;

                if (State.WSJDocuments.FilePath.Length >= 7)
                    if (State.WSJDocuments.FilePath.Substring(0, 7) == "http://")
                        http = false;

                if (State.WSJDocuments.FilePath.Length >= 8)
                    if (State.WSJDocuments.FilePath.Substring(0, 8) == "https://")
                        https = false;

                if (State.WSJDocuments.FilePath.Length >= 8)
                    if (State.WSJDocuments.FilePath.Substring(0, 8) == "file:///")
                        fileuri = false;
    

                if (www && http && https && fileuri)
                {
                    RaiseFileValidationFail(Strings.InvalidWebAddress);
                    return false;
                }
            }

            // A printed invoice must end in lower-case .pdf with at least one character before it:
            // a.pdf passes, while .pdf (length 4) and a.PDF fail.
            if (State.WSJDocuments.DocumentAction == DocumentAction.Print && State.WSJDocuments.IsInvoice)
            {
                if ((State.WSJDocuments.FilePath.Length <= 4) || (State.WSJDocuments.FilePath.Substring(State.WSJDocuments.FilePath.Length - 4) != ".pdf"))
                {
                    RaiseFileValidationFail(Strings.FilePDFFail);
                    return false;
                }
            }

            // Any printed document needs 1 to 99 copies; 0 and 100 are both rejected.
            if (State.WSJDocuments.DocumentAction == DocumentAction.Print)
            { 
                if (State.WSJDocuments.Copies < 1 || State.WSJDocuments.Copies > 99)
                {
                    RaiseFileValidationFail(Strings.PrintCopiesFail);
                    return false;
                }
            }

            return true;
        }

    }
}
