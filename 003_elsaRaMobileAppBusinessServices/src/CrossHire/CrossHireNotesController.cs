/*
 * Attaches a free-text note to a cross-hire order and builds the mobile action record that carries
 * it. Save sends that record alone as a notes transaction. Subclasses can call GetNotesParameter
 * to attach the same note to other transactions. Notes reads and writes the loaded details, so
 * Initialise must run first.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire
{
    public class CrossHireNotesController : CrossHireEnquiryController
    {
        public CrossHireNotesController(IAppServices session, string orderNumber)
            : base(session, orderNumber)
        {
        }

        public void Save()
        {
            session.SaveTransaction(TransactionType.Notes, GetNotesParameter());
        }

        protected CreateMobileActionParameters GetNotesParameter()
        {
            bool locationCaptured = false;
            decimal latitude = 0;
            decimal longitude = 0;

            // Location is attached only when signature location capture is on and the device has a
            // fix; otherwise the flag stays false and both coordinates 0. The readings are cast to
            // decimal.
            if (session.MobileSystemOptions.CaptureSignatureLocations && session.Location.HasLocation)
            {
                locationCaptured = true;
                latitude = (decimal)session.Location.Latitude;
                longitude = (decimal)session.Location.Longitude;
            }

            // Linked to the purchase order header by its record id, with the user name in both
            // user fields. DateTime.Now is read separately for each of the three time fields, so
            // they can differ slightly.
            return new CreateMobileActionParameters(
                ParentType.PurchaseOrderHeader,
                crossHire.PopHdrRecId,
                DateTime.Now,
                ActionType.Note,
                string.Empty,
                session.Userlicence.Username,
                session.Userlicence.Username,
                session.DeviceId,
                null,
                Notes,
                locationCaptured,
                latitude,
                longitude,
                DateTime.Now,
                DateTime.Now,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty, // signatoryname
                string.Empty, // signatorypincode
                false,
                session.Depot,
                true
            );
        }

        public string Notes
        {
            get { return crossHire.Notes; }
            set
            {
                crossHire.Notes = value;
                RaisePropertyChanged(() => Notes);
            }
        }
    }
}
