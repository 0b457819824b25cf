/*
 * Bundles item status updates, two CreateMobileActionParameters, image and added-item lists, and a
 * legacy Transaction for the route header named by RouteHeaderRecId. Only EmailTransactions is
 * pre-created; the lists stay null until assigned.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CompleteSequenceGroupParameters
    {
        /// <summary>
        /// Status update for one route item. RouteItemRecId and Status are fixed at construction,
        /// while Username and LoggedInDepot stay settable.
        /// </summary>
        public class UpdatedRouteItem
        {
            public UpdatedRouteItem(string routeItemRecId, decimal status)
            {
                RouteItemRecId = routeItemRecId;
                Status = status;
            }

            public string RouteItemRecId { get; }
            public decimal Status { get; }
            public string Username { get; set; }
            public string LoggedInDepot { get; set; }
        }
        public DateTime CompletionDate { get; set; }
        public string RouteHeaderRecId { get; set; }
        public List<UpdatedRouteItem> UpdateStatusParameters { get; set; }
        public CreateMobileActionParameters MobileActionCustomerParameters { get; set; }
        public CreateMobileActionParameters MobileActionEmployeeParameters { get; set; }
        public List<CreateMobileActionImageParameters> MobileActionImageParameters { get; set; }
        public List<SequenceGroupAddedItemParameters> AddedItems { get; set; }
        /// <summary>
        /// Starts as a new instance, so it is never null unless a caller assigns null.
        /// </summary>
        public elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses.Transaction EmailTransactions { get; set; } = new elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses.Transaction();
    }
}
