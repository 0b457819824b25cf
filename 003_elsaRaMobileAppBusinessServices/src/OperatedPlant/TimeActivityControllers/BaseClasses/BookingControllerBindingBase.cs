/*
 * Adds bindable view properties to the booking controllers. The non-generic class adds start and
 * stop button visibility on top of the editable base for time-capture state. The generic class
 * adds customer signature fields on top of BookingControllerBase. Each setter stores the value and
 * then raises PropertyChanged for that property, even when the value is unchanged.
 */
using System;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.State;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.BaseClasses
{
    /// <summary>
    /// Fixed to TimeCaptureControllerState, so a subclass inherits this state type;
    /// setActivityResult is passed straight to EditableBookingControllerBase.
    /// </summary>
    public abstract class BookingControllerBindingBase : EditableBookingControllerBase<TimeCaptureControllerState>
    {
        private bool startVisible;

        private bool stopVisible;

        protected BookingControllerBindingBase(IAppServices session, Action<string> setActivityResult) : base(session, setActivityResult)
        { }

        #region Bindings

        /// <summary>
        /// CaptureTimeController's SetStartStopControlVisibility always sets this and StopVisible
        /// to opposite values.
        /// </summary>
        public bool StartVisible
        {
            get => startVisible;
            set
            {
                startVisible = value;
                RaisePropertyChanged(() => StartVisible);
            }
        }

        public bool StopVisible
        {
            get => stopVisible;
            set
            {
                stopVisible = value;
                RaisePropertyChanged(() => StopVisible);
            }
        }

        #endregion Bindings
    }

    /// <summary>
    /// Having a type parameter makes this a separate class from the one above; it derives from
    /// BookingControllerBase directly, not from the editable base.
    /// </summary>
    public abstract class BookingControllerBindingBase<TState> : BookingControllerBase<TState> where TState : class
    {
        private string signatureNotes;
        private string signatureName;
        private byte[] customerSignature;
        private bool customerSignatureImageVisible;
        private bool customerSignatureButtonVisible;

        public BookingControllerBindingBase(IAppServices session) : base(session)
        { }

        #region ITimeSignatureController

        public string SignatureNotes
        {
            get => signatureNotes;
            set
            {
                signatureNotes = value;
                RaisePropertyChanged(() => SignatureNotes);
            }
        }

        public string SignatureName
        {
            get => signatureName;
            set
            {
                signatureName = value;
                RaisePropertyChanged(() => SignatureName);
            }
        }

        /// <summary>
        /// Holds the raw signature bytes; null until something assigns them.
        /// </summary>
        public byte[] CustomerSignature
        {
            get => customerSignature;
            set
            {
                customerSignature = value;
                RaisePropertyChanged(() => CustomerSignature);
            }
        }

        public bool CustomerSignatureImageVisible
        {
            get => customerSignatureImageVisible;
            set
            {
                customerSignatureImageVisible = value;
                RaisePropertyChanged(() => CustomerSignatureImageVisible);
            }
        }

        public bool CustomerSignatureButtonVisible
        {
            get => customerSignatureButtonVisible;
            set
            {
                customerSignatureButtonVisible = value;
                RaisePropertyChanged(() => CustomerSignatureButtonVisible);
            }
        }

        #endregion ITimeSignatureController
    }
}
