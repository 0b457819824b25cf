/*
 * Holds the signature state a bulk-acceptance view binds to. Each setter stores the value and
 * raises PropertyChanged every time, even when the value is unchanged. Setting one property never
 * updates another, so the two visibility flags are set by the controller, not by
 * CustomerSignature's setter.
 */
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.BulkAcceptance
{
    public class BulkAcceptanceControllerBindings : ViewModelBase
    {
        private string signatureNotes;
        public string SignatureNotes
        {
            get { return this.signatureNotes; }
            set
            {
                this.signatureNotes = value;
                RaisePropertyChanged(() => SignatureNotes);
            }
        }

        private string signatureName;
        public string SignatureName
        {
            get { return this.signatureName; }
            set
            {
                this.signatureName = value;
                RaisePropertyChanged(() => SignatureName);
            }
        }

        /// <summary>
        /// Raw signature image bytes; null means no signature, which is how the controller's
        /// validation and visibility logic read it.
        /// </summary>
        private byte[] customerSignature;
        public byte[] CustomerSignature
        {
            get { return this.customerSignature; }
            set
            {
                this.customerSignature = value;
                RaisePropertyChanged(() => CustomerSignature);
            }
        }

        private bool customerSignatureImageVisible;
        public bool CustomerSignatureImageVisible
        {
            get { return this.customerSignatureImageVisible; }
            set
            {
                this.customerSignatureImageVisible = value;
                RaisePropertyChanged(() => CustomerSignatureImageVisible);
            }
        }

        /// <summary>
        /// True while CustomerSignature is null, once SetSignatureControlVisibility has run.
        /// </summary>
        private bool customerSignatureButtonVisible;
        public bool CustomerSignatureButtonVisible
        {
            get { return this.customerSignatureButtonVisible;}
            set
            {
                this.customerSignatureButtonVisible = value;
                RaisePropertyChanged(() => CustomerSignatureButtonVisible);
            }
        }
    }
}
