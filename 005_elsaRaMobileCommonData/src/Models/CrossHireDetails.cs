using elsaRa.Mobile.CommonData.Enums;
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The details of a cross hire order from the server
    /// </summary>
    public class CrossHireDetails : ModelBase
    {
        /// <summary>
        /// The status of the pop header, such as whether invoiced,
        /// on hold, price pending, on order or on hire
        /// </summary>
        /// <example>
        /// Invoiced,OnHold,PricePending,OnOrder,OnHire
        /// </example>
        /// <see cref="elsaRa.Mobile.CommonData.Enums.OfficePopHdrStatus"/>
        public OfficePopHdrStatus Status { get; set; }
        /// <summary>
        /// The type of supplier transfer, i.e. Issolation, Commercial,Emergency
        /// </summary>
        /// <example>
        /// Isolation,Commercial,Emergency
        /// </example>
        /// <see cref="elsaRa.Mobile.CommonData.Enums.OfficePopHdrType"/>
        public OfficePopHdrType Type { get; set; }
        /// <summary>
        /// The supplier account
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// Who the supplier transfer was ordered by
        /// </summary>
        public string OrderedBy { get; set; }
        /// <summary>
        /// The collection instructions
        /// </summary>
        public string CollectionInstructions { get; set; }
        /// <summary>
        /// The return instructions
        /// </summary>
        public string ReturnInstructions { get; set; }
        /// <summary>
        /// The delivery name
        /// </summary>
        public string DeliveryName { get; set; }
        /// <summary>
        /// The delivery address on the transfer
        /// </summary>
        public string DeliveryAddress { get; set; }
        /// <summary>
        /// The telephone number to deliver to
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// The collection date
        /// </summary>
        public DateTime CollectionDate { get; set; }
        /// <summary>
        /// The return date
        /// </summary>
        public DateTime ReturnDate { get; set; }
        /// <summary>
        /// The internal memo
        /// </summary>
        public string InternalMemo { get; set; }
        /// <summary>
        /// The external memo
        /// </summary>
        public string ExternalMemo { get; set; }
        /// <summary>
        /// The order number we have generated for this item
        /// </summary>
        public string OrderNumber { get; set; }
        /// <summary>
        /// The items hired in from the supplier account
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PopItem> Items { get; set; }
        /// <summary>
        /// The notes on the transfer
        /// </summary>
        public string Notes { get; set; }
        /// <summary>
        /// The actual rec id on imperium
        /// </summary>
        public string PopHdrRecId { get; set; }
    }

    /// <summary>
    /// A simple search result from a search for cross hire orders
    /// </summary>
    public class CrossHireSearchResult : ModelBase, Interfaces.ISearchResult
    {
        public enum ResultType
        {
            Issue
        }

        /// <summary>
        /// The order number we have generated for this item
        /// </summary>
        public string OrderNumber { get; set; }
        /// <summary>
        /// The status of the XH order
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// The type of XH order
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// The stored int is cast without any check, so a value outside the enum still produces an
        /// unnamed enum value.
        /// </summary>
        public OfficePopHdrStatus GetStatusAsEnum()
        {
            return (OfficePopHdrStatus)Status;
        }
        /// <summary>
        /// The same unchecked cast applies to Type.
        /// </summary>
        public OfficePopHdrType GetTypeAsEnum()
        {
            return (OfficePopHdrType)Type;
        }
        /// <summary>
        /// Fully serialized data for adding the xh order back onto an open order
        /// </summary>
        public string SerializedData { get; set; }
        /// <summary>
        /// The account name for who we will hire these items from
        /// </summary>
        public string AccountName { get; set; }
    }
}
