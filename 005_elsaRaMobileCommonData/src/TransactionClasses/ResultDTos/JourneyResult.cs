/*
 * Returns journeys as three flat lists of headers, steps and items, which share JourneyNumber and
 * StepId fields instead of nesting. The constructor starts all three lists empty. JourneyStep
 * gives value equality over most of its fields, with a hash code and == and != operators built on
 * the same comparison. Steps can therefore be compared, deduplicated or used as keys by content.
 */
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class JourneyResult
    {
        /// <summary>
        /// The lists start empty, so a result with no journeys can be iterated without null checks.
        /// </summary>
        public JourneyResult()
        {
            JourneyHeaders = new List<JourneyHeader>();
            JourneySteps = new List<JourneyStep>();
            JourneyItems = new List<JourneyItem>();
        }

        public List<JourneyHeader> JourneyHeaders { get; set; }
        public List<JourneyStep> JourneySteps { get; set; }
        public List<JourneyItem> JourneyItems { get; set; }

        public class JourneyHeader
        {
            public string JourneyNumber { get; set; }
            public DateTime JourneyDate { get; set; }
            public string Description { get; set; }
            public string Memo { get; set; }
            public int Status { get; set; }
            public string Username { get; set; }
        }

        /// <summary>
        /// Equality covers StepId through ContNo but leaves out CRMDelMobNo and StepReference, so
        /// two steps that differ only in those fields compare equal and hash alike. Equals and
        /// GetHashCode read mutable properties, so changing a step after it is added to a HashSet
        /// or used as a dictionary key can make it unfindable.
        /// </summary>
        public class JourneyStep : IEquatable<JourneyStep>
        {
            public string StepId { get; set; }
            public string JourneyNumber { get; set; }
            public int StepNumber { get; set; }
            public string StepDescription { get; set; }
            public string PostCode { get; set; }
            public string Memo { get; set; }
            public string ItemType { get; set; }
            public string OrderType { get; set; }
            public string Reference { get; set; }
            public bool MobileComplete { get; set; }
            public string DeliveryAddress1 { get; set; }
            public string DeliveryAddress2 { get; set; }
            public string DeliveryAddress3 { get; set; }
            public string DeliveryAddress4 { get; set; }
            public string ContNo { get; set; }
            public string CRMDelMobNo { get; set; }
            public string StepReference { get; set; }

            /// <summary>
            /// Routes through the typed overload. A null or a non-JourneyStep becomes null there
            /// and yields false.
            /// </summary>
            public override bool Equals(object obj)
            {
                return Equals(obj as JourneyStep);
            }

            /// <summary>
            /// Compares strings with ==, which is ordinal and case-sensitive and treats two null
            /// strings as equal. Example: steps that are alike except for Memo "a" versus "A" are
            /// not equal.
            /// </summary>
            public bool Equals(JourneyStep other)
            {
                return other != null &&
                       StepId == other.StepId &&
                       JourneyNumber == other.JourneyNumber &&
                       StepNumber == other.StepNumber &&
                       StepDescription == other.StepDescription &&
                       PostCode == other.PostCode &&
                       Memo == other.Memo &&
                       ItemType == other.ItemType &&
                       OrderType == other.OrderType &&
                       Reference == other.Reference &&
                       MobileComplete == other.MobileComplete &&
                       DeliveryAddress1 == other.DeliveryAddress1 &&
                       DeliveryAddress2 == other.DeliveryAddress2 &&
                       DeliveryAddress3 == other.DeliveryAddress3 &&
                       DeliveryAddress4 == other.DeliveryAddress4 &&
                       ContNo == other.ContNo;
            }

            /// <summary>
            /// Combines the same fields that Equals compares, so equal steps give equal hashes. At
            /// each step the running value is multiplied by a fixed constant and the next field's
            /// hash is added; overflow wraps silently in C#'s default unchecked context.
            /// EqualityComparer&lt;string&gt;.Default returns 0 for a null string, so null fields
            /// still hash.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = 1917984154;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(StepId);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(JourneyNumber);
                hashCode = hashCode * -1521134295 + StepNumber.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(StepDescription);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(PostCode);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Memo);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ItemType);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(OrderType);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Reference);
                hashCode = hashCode * -1521134295 + MobileComplete.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DeliveryAddress1);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DeliveryAddress2);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DeliveryAddress3);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DeliveryAddress4);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ContNo);
                return hashCode;
            }

            /// <summary>
            /// Delegates to EqualityComparer&lt;JourneyStep&gt;.Default, which handles null on
            /// either side before calling Equals. Comparing with null does not throw, and the call
            /// does not recurse into this operator.
            /// </summary>
            public static bool operator ==(JourneyStep step1, JourneyStep step2)
            {
                return EqualityComparer<JourneyStep>.Default.Equals(step1, step2);
            }

            /// <summary>
            /// Defined as the negation of ==, which keeps the two operators consistent.
            /// </summary>
            public static bool operator !=(JourneyStep step1, JourneyStep step2)
            {
                return !(step1 == step2);
            }
        }

        /// <summary>
        /// One item on a step, tied to it by StepId and StepReference; it has no equality override,
        /// so comparisons are by reference.
        /// </summary>
        public class JourneyItem
        {
            public string StepId { get; set; }
            public string StepReference { get; set; }
            public string ItemNo { get; set; }
            public string ItemDesc { get; set; }
            public string Notes { get; set; }
            public int RecIndex { get; set; }
            public string ItemDesc2 { get; set; }
            public string ItemDesc3 { get; set; }
            public string TargetId { get; set; }
            public string CiRecId { get; set; }
            public decimal RepeatDays { get; set; }
            public bool KitFlag { get; set; }

            /// <summary>
            /// AllocateItems is an int, while AllocItems below is a bool; the two are separate
            /// fields.
            /// </summary>
            public int AllocateItems { get; set; }

            public decimal QtyOrdered { get; set; }
            public decimal QtyDelivered { get; set; }
            public string PopCiRecId { get; set; }
            public bool AllocItems { get; set; }
            public string GroupCode { get; set; }
            public bool Unique { get; set; }
            public int OHStatus { get; set; }
            public string JourneyItemRecId { get; set; }
            public int Type { get; set; }
            /// <summary>
            /// CICollTime, CIDelTime and Time are strings, not DateTime, so no parsing happens
            /// here.
            /// </summary>
            public string CICollTime { get; set; }
            public string CIDelTime { get; set; }
            public string Time { get; set; }
            public string ParItem { get; set; }
            /// <summary>
            /// ItemStatus and ContItemType are nullable, so null means no value rather than 0.
            /// </summary>
            public int? ItemStatus { get; set; }
            public int? ContItemType { get; set; }
            public bool CICollFixed { get; set; }
            public bool ExtXh { get; set; }
        }
    }
}
