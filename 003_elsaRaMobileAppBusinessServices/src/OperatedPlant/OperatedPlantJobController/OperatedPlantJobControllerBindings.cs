using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.OperatedPlantJobController
{
    /// <summary>
    /// The binding class for the booking controll controller
    /// </summary>
    public class OperatedPlantJobControllerBindings : ViewModelBase
    {
        /// <summary>
        /// Each setter raises property change so header fields refresh when SetHeaderProperties
        /// runs during Initialise.
        /// </summary>
        private string contNo;

        /// <summary>
        /// The contract number to be bound to the UI
        /// </summary>
        public string ContNo
        {
            get { return contNo; }
            set
            {
                // The values are not compared before notifying, so every assignment raises a
                // change even when the value is the same.
                contNo = value; RaisePropertyChanged(() => ContNo);
            }
        }

        private string machine;

        /// <summary>
        /// The machine description to be bound to the UI
        /// </summary>
        public string Machine
        {
            get { return machine; }
            set
            {
                machine = value; RaisePropertyChanged(() => Machine);
            }
        }

        private string acct;

        /// <summary>
        /// The account details to be bound to the UI
        /// </summary>
        public string Acct
        {
            get { return acct; }
            set
            {
                acct = value; RaisePropertyChanged(() => Acct);
            }
        }
        private string address;

        /// <summary>
        /// The address to be bound to the UI
        /// </summary>
        public string Address
        {
            get { return address; }
            // The address arrives already formatted by AddressBuilder from the site address lines
            // and postcode.
            set { address = value; RaisePropertyChanged(() => Address); }
        }

        private string telephone;

        /// <summary>
        /// The telephone number to be bound to the UI
        /// </summary>
        public string Telephone
        {
            get { return telephone; }
            set
            {
                telephone = value; RaisePropertyChanged(() => Telephone);
            }
        }

        private string contact;

        /// <summary>
        /// The contact to be bound to the UI
        /// </summary>
        public string Contact
        {
            get { return contact; }
            set
            {
                contact = value; RaisePropertyChanged(() => Contact);
            }
        }

        private string details;

        /// <summary>
        /// The details to be bound to the UI
        /// </summary>
        public string Details
        {
            get { return details; }
            set
            {
                details = value; RaisePropertyChanged(() => Details);
            }
        }


        private string delContact;

        /// <summary>
        /// The delivery contact to be bound to the UI
        /// </summary>
        public string DelContact
        {
            get { return delContact; }
            set
            {
                delContact = value; RaisePropertyChanged(() => DelContact);
            }
        }

        private bool allowBulkAcceptance;

        /// <summary>
        /// Whether the bulk accept button should be allowed to be clicked
        /// </summary>
        public bool AllowBulkAcceptance
        {
            get { return allowBulkAcceptance; }
            set
            {
                // This is set by SetBulkAcceptVisibility every time the bookings change, not by
                // the view.
                allowBulkAcceptance = value;
                RaisePropertyChanged(() => AllowBulkAcceptance);
            }
        }
    }
}
