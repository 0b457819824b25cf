/*
 * Holds the persisted state of the fitter booking job form: the step reached, the display texts,
 * the visit times and the signature inputs. Properties marked [Ignore] are not stored by SQLite,
 * so FitterBookingJobController reloads Booking and WorksOrder from BookingRecId and stores Items
 * separately.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
    public class FitterBookingJobFormState : ModelBase
    {
        #region Constructors

        public FitterBookingJobFormState()
        {
            // A signature is expected by default, and texts start empty rather than null for
            // ValidateComplete and the view.
            Items = new List<FitterBookingJobFormStateItem>();
            SignatureAvailable = true;
            NoSignatureReason = string.Empty;
            SignatoryName = string.Empty;
            SignatureText = string.Empty;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Order matters: the controllers compare these values with &gt;, so a later value means
        /// further progress.
        /// </summary>
        public enum StateEnum
        {
            Initial,
            BookingLoaded,
            Onsite,
            Offsite
        }
        #endregion

        #region Properties

        public StateEnum State { get; set; }

        [Collation("nocase")]
        public string BookingRecId { get; set; }

        [Collation("nocase")]
        public string SiteText { get; set; }

        [Collation("nocase")]
        public string AddressText { get; set; }

        [Collation("nocase")]
        public string ContactText { get; set; }

        [Collation("nocase")]
        public string MemoText { get; set; }

        public DateTime OnSiteTime { get; set; }

        public DateTime OffSiteTime { get; set; }

        public bool SignatureAvailable { get; set; }

        /// <summary>
        /// Raw signature image bytes, sent as the completion transaction's binary payload.
        /// </summary>
        public byte[] Signature { get; set; }

        [Collation("nocase")]
        public string NoSignatureReason { get; set; }

        [Collation("nocase")]
        public string SignatoryName { get; set; }

        [Collation("nocase")]
        public string SignatureText { get; set; }

        [Ignore]
        public FitterBooking Booking { get; set; }

        [Ignore]
        public WorksOrder WorksOrder { get; set; }

        [Ignore]
        public List<FitterBookingJobFormStateItem> Items { get; set; }

        #endregion
    }
}
