/*
 * Holds the working state of a proof-of-delivery screen as a SQLite row. Scalar fields such as
 * state, POD number, notes, signature and times are columns. Members marked [Ignore], such as the
 * linked ProofOfDel, Contract, Order, WorksOrder and the item, image and checklist lists, live
 * only in memory. Most display properties read from whichever source document is set, checking
 * Contract, then Order, then WorksOrder. They fall back to empty strings, and for collection PODs
 * some switch to the document's collection fields.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using SQLite;
using elsaRa.Mobile.AppBusinessServices.Models;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.Core.POD
{
    public class PODFormState : ModelBase, IPhotoDisplayFragmentControllerState
    {
        /// <summary>
        /// The constructor never sets State, so a new instance starts at Search, the first member,
        /// with value 0.
        /// </summary>
        public enum StateEnum
        {
            Search,
            PODLoaded,
            PODLoadedReadOnly,
            Test,
            CountingStock,
            Photos
        }

        /// <summary>
        /// The lists are created here because they are [Ignore]d and never filled from a stored
        /// row. Without this, a fresh instance would have null lists. The three times start at the
        /// shared NullDate.nullDate value, so "not yet set" checks must compare against that value,
        /// not default(DateTime).
        /// </summary>
        public PODFormState()
        {
            Items = new List<PODFormStateItem>();
            Images = new List<FormStateImage>();
            // Local clock time at construction, not UTC.
            StartDate = DateTime.Now;
            Checklists = new List<PODFormStateChecklist>();

            SetOffTime = NullDate.nullDate;
            ArrivedTime = NullDate.nullDate;
            BeginTime = NullDate.nullDate;

        }

        public StateEnum State { get; set; }

        public ProofOfDelType PODType { get; set; }

        public bool CustomCheckbox1 { get; set; }

        public long PODNo { get; set; }

        /// <summary>
        /// SQLite NOCASE collation makes comparisons and sorting on this column case-insensitive,
        /// but only for ASCII letters.
        /// </summary>
        [Collation("nocase")]
        public string Notes { get; set; }

        [Collation("nocase")]
        public string PrintedName { get; set; }

        /// <summary>
        /// Stored as a raw byte blob in the row.
        /// </summary>
        public byte[] Signature { get; set; }

        [Collation("nocase")]
        public string NewImage { get; set; }

        [Collation("nocase")]
        public string AddedImage { get; set; }

        public DateTime StartDate { get; set; }

        /// <summary>
        /// Only a works order supplies a type. When just a Contract or Order is linked, the result
        /// is empty.
        /// </summary>
        [Ignore]
        public string OrderType
        {
            get
            {
                if (WorksOrder != null)
                {
                    return WorksOrder.Type.ToString().SplitOnCapitals();//converts RefurbishmentRepair to Refurbishment Repair
                }

                return string.Empty;
            }
        }

        [Ignore]
        public ProofOfDel ProofOfDel { get; set; }

        [Ignore]
        public Contract Contract { get; set; }

        [Ignore]
        public WorksOrder WorksOrder { get; set; }

        [Ignore]
        public ManualJourney ManualJourney { get; set; }

        [Ignore]
        public Order Order { get; set; }

        /// <summary>
        /// Comes from the linked ProofOfDel's DocNo, not from the stored PODNo property, so the two
        /// can differ.
        /// </summary>
        [Ignore]
        public string PodNoString
        {
            get
            {
                if (ProofOfDel != null)
                {
                    return ProofOfDel.DocNo.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The priority is Contract, then Order's OrderNo, then WorksOrder's JobNo. The setter
        /// discards assigned values, so the number always comes from the linked document.
        /// </summary>
        [Ignore]
        public string ContNo
        {
            get
            {
                if (Contract != null)
                {
                    return Contract.ContNo;
                }

                if (Order != null)
                {
                    return Order.OrderNo;
                }

                if (WorksOrder != null)
                {
                    return WorksOrder.JobNo;
                }
                return String.Empty;
            }

            set
            {

            }
        }

        /// <summary>
        /// Formats "account: name". String.Format renders null arguments as empty, so a works order
        /// with no account and no name gives ": ", and that is turned into an empty string. The
        /// Contract and Order branches return the formatted text unchanged.
        /// </summary>
        [Ignore]
        public string AccountText
        {
            get
            {
                if (Contract != null)
                {
                    return string.Format("{0}: {1}", Contract.Acct, Contract.AcctName);
                }

                if (Order != null)
                {
                    return string.Format("{0}: {1}", Order.Acct, Order.AcctName);
                }

                if (WorksOrder != null)
                {
                    var entry = string.Format("{0}: {1}", WorksOrder.Acct, WorksOrder.AcctName);
                    if (entry == ": ")
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return entry;
                    }

                }
                return String.Empty;
            }
        }

        /// <summary>
        /// For a collection, CollName is used only when it is non-empty; otherwise the delivery
        /// name is used. Orders have no collection branch.
        /// </summary>
        [Ignore]
        public string DelName
        {
            get
            {
                if (Contract != null)
                {
                    if (this.PODType == ProofOfDelType.Collection && !string.IsNullOrEmpty(Contract.CollName))
                    {
                        return Contract.CollName;
                    }
                    return Contract.DelName;
                }

                if (Order != null)
                {
                    return Order.DelName;
                }

                if (WorksOrder != null)
                {
                    if (this.PODType == ProofOfDelType.Collection && !string.IsNullOrEmpty(WorksOrder.CollName))
                    {
                        return WorksOrder.CollName;
                    }
                    return WorksOrder.DelName;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// The contract branch decides by CollName, not CollContact. A collection with CollName set
        /// returns CollContact even when that is empty.
        /// </summary>
        [Ignore]
        public string Contact
        {
            get
            {
                if (Contract != null)
                {
                    if (this.PODType == ProofOfDelType.Collection && !string.IsNullOrEmpty(Contract.CollName))
                    {
                        return Contract.CollContact;
                    }

                    return Contract.Contact;
                }

                if (Order != null)
                {
                    return Order.Contact;
                }

                if (WorksOrder != null)
                {
                    return WorksOrder.ContactName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The contract branch uses the same CollName test as Contact. A null works-order phone
        /// becomes an empty string, but Contract and Order values pass through as they are.
        /// </summary>
        [Ignore]
        public string Telephone
        {
            get
            {
                if (Contract != null)
                {
                    if (this.PODType == ProofOfDelType.Collection &&
                        !string.IsNullOrEmpty(Contract.CollName))
                    {
                        return Contract.CollTelephone;
                    }

                    return Contract.Telephone;
                }

                if (Order != null)
                {
                    return Order == null ? string.Empty : Order.Telephone;
                }

                if (WorksOrder != null)
                {
                    if (WorksOrder.ContactTelephone == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return WorksOrder.ContactTelephone;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The order here is Contract, WorksOrder, Order. If both an Order and a WorksOrder are
        /// set, this property uses the works order while the others use the order.
        /// </summary>
        [Ignore]
        public string Mobile
        {
            get
            {
                if (Contract != null)
                {
                    return Contract.CRMDeliveryMobile;
                }

                if (WorksOrder != null)
                {
                    return WorksOrder.CRMDeliveryMobile;
                }

                return Order == null ? string.Empty : Order.CRMDeliveryMobile;
            }
        }

        /// <summary>
        /// Unlike the contract branch, a works-order collection returns CollAddress without
        /// checking CollName.
        /// </summary>
        [Ignore]
        public string Address
        {
            get
            {
                if (Contract != null)
                {
                    if (PODType == ProofOfDelType.Collection && !string.IsNullOrEmpty(Contract.CollName))
                    {
                        return Contract.CollAddress;
                    }
                    return Contract.DelAddress;
                }

                if (Order != null)
                {
                    return Order.DelAddress;
                }

                if (WorksOrder != null)
                {
                    if (PODType == ProofOfDelType.Collection)
                    {
                        return WorksOrder.CollAddress;
                    }
                    else
                    {
                        return WorksOrder.DelAddress;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Puts the name on its own line before the address when the name is not blank. For
        /// example, DelName "Site A" and Address "1 Road" give "Site A" + newline + "1 Road". A
        /// blank name gives just "1 Road".
        /// </summary>
        [Ignore]
        public string FullAddress
        {
            get
            {
                return (String.IsNullOrWhiteSpace(DelName) ? string.Empty : DelName + Environment.NewLine) + Address;
            }
        }

        /// <summary>
        /// Contract and Order always return their CRM delivery email. Only a works order switches
        /// between collection and delivery email by PODType.
        /// </summary>
        public string Email
        {
            get
            {
                if (Contract != null)
                {
                    return Contract.CRMDeliveryEmail;
                }

                if (Order != null)
                {
                    return Order.CRMDeliveryEmail;
                }

                if (WorksOrder != null)
                {
                    if (PODType == ProofOfDelType.Collection)
                    {
                        return WorksOrder.CollEmail;
                    }
                    else
                    {
                        return WorksOrder.DelEmail;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The Order source reads its OrderBy field, while the other two read OrdBy.
        /// </summary>
        public string OrdBy
        {
            get
            {
                if (Contract != null)
                {
                    return Contract.OrdBy;
                }

                if (Order != null)
                {
                    return Order.OrderBy;
                }

                if (WorksOrder != null)
                {
                    return WorksOrder.OrdBy;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Only a Contract supplies this number; with an Order, a WorksOrder or nothing linked, the
        /// result is empty.
        /// </summary>
        public string OrdByTelephone
        {
            get
            {
                if (Contract != null)
                {
                    return Contract.OrdByContactNo;
                }

                if (Order != null)
                {
                    return string.Empty;
                }

                if (WorksOrder != null)
                {
                    return string.Empty;
                }

                return string.Empty;
            }
        }

        [Ignore()]
        public List<FormStateImage> Images { get; set; }

        [Ignore()]
        public List<PODFormStateItem> Items { get; set; }

        public string MobileRecId { get; set; }


        public int SelectedTab { get; set; }

        [Ignore()]
        public List<PODFormStateChecklist> Checklists { get; set; }

        /// <summary>
        /// These three times start at NullDate.nullDate from the constructor until they are
        /// assigned.
        /// </summary>
        public DateTime SetOffTime { get; set; }

        public DateTime ArrivedTime { get; set; }

        public DateTime BeginTime { get; set; }

    }
}
