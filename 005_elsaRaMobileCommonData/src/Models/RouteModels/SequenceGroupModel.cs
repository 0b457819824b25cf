/*
 * Maps one sequence group of a route to a SQLite row, joined to its header by RouteHeaderRecId and
 * to its items by SequenceGroupKey. Its route items are kept as JSON text in SerializedItems;
 * RouteListItems turns that text into a list on first read and caches it, and GetAddress joins the
 * delivery address lines through AddressBuilder.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models.RouteModels
{
    public class SequenceGroupModel : ModelBase
    {
        public string RouteHeaderRecId { get; set; }

        public string SequenceGroupKey { get; set; }

        [Collation("nocase")]
        public string ContractNumber { get; set; }

        [Collation("nocase")]
        public string AccountCode { get; set; }

        [Collation("nocase")]
        public string AccountName { get; set; }

        [Collation("nocase")]
        public string DeliveryName { get; set; }

        [Collation("nocase")]
        public string DeliveryAddress1 { get; set; }

        [Collation("nocase")]
        public string DeliveryAddress2 { get; set; }

        [Collation("nocase")]
        public string DeliveryAddress3 { get; set; }

        [Collation("nocase")]
        public string DeliveryAddress4 { get; set; }

        [Collation("nocase")]
        public string DeliveryPostCode { get; set; }

        public string EarliestCriticalTime { get; set; }

        public int SequenceNumber { get; set; }

        public bool Completed { get; set; }

        public string Memo { get; set; }

        public bool CompletionPending { get; set; }

        /// <summary>
        /// JSON form of the route items and the only form that is stored; assigning new text after
        /// RouteListItems has been read does not refresh the cached list.
        /// </summary>
        public string SerializedItems { get; set; }

        List<RouteItemModel> routeListItems = null;
        /// <summary>
        /// Ignore and JsonIgnore keep the list out of both the table and JSON output, so only
        /// SerializedItems carries the items.
        /// </summary>
        [Ignore,JsonIgnore]
        public List<RouteItemModel> RouteListItems
        {
            get
            {
                // Built once: blank or whitespace text gives an empty list, otherwise the JSON is
                // parsed; later reads return the same list, so edits to it do not change
                // SerializedItems until the text is written back.
                if (routeListItems == null)
                {
                    if(!string.IsNullOrWhiteSpace(SerializedItems))
                        routeListItems = JsonConvert.DeserializeObject<List<RouteItemModel>>(SerializedItems);
                    else
                        routeListItems = new List<RouteItemModel>();
                }
                return routeListItems;
            }
            set
            {
                // Setting null clears the cache, so the next read rebuilds the list from
                // SerializedItems.
                routeListItems = value;
            }
        }

        public string DelEmail { get; set; }

        public string OrdByEmail { get; set; }

        public string CustomerDefaultMobileEmail { get; set; }
        public string SiteVisitsDefaultMobileEmail { get; set; }

        public string FirstRouteItemRecId { get; set; }
        public string DocumentNumber { get; set; }

        public string SiteContactName { get; set; }

        public string PhoneNumber { get; set; }

        public string GetAddress()
        {
            return AddressBuilder.BuildOfficeAddress(DeliveryAddress1, DeliveryAddress2, DeliveryAddress3, DeliveryAddress4, DeliveryPostCode);
        }
    }
}
