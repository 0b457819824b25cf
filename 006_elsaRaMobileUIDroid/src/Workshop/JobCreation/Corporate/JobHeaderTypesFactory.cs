/*
 * Builds the spinner choices of job header types that are allowed for a given job item type, each
 * as a spinner item pairing the header type's number with its display string. Each call clears a
 * shared list field, and AddType appends to that list. For example, a Normal item gets Normal,
 * Workshop, Credit and SubHire. A fleet-style item gets only Credit. A CreatedTestAndTags item
 * gets only SubHire. Any other non-fleet type gets Workshop, Credit and SubHire.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    public class JobHeaderTypesFactory : ISpinnerItemsFactory<WorksOrderItem.TypeEnum>
    {
        /// <summary>
        /// Rebuilt at the start of each GetSpinnerItems call and returned to the caller, so AddType
        /// must only run inside that call.
        /// </summary>
        private List<SpinnerItem> types;
        /// <summary>
        /// Maps each header type to its display string resource. A header type missing from this
        /// map makes AddType throw.
        /// </summary>
        private Dictionary<WorksOrder.TypeEnum, int> displayIdDictionary;

        public List<SpinnerItem> GetSpinnerItems(WorksOrderItem.TypeEnum itemType)
        {
            types = new List<SpinnerItem>();

            if (itemType == WorksOrderItem.TypeEnum.Normal)
            {
                AddType(WorksOrder.TypeEnum.Normal);
            }

            if (!FleetOnly(itemType) && itemType != WorksOrderItem.TypeEnum.CreatedTestAndTags)
            {
                AddType(WorksOrder.TypeEnum.Workshop);
            }

            if (itemType != WorksOrderItem.TypeEnum.CreatedTestAndTags)
            {
                AddType(WorksOrder.TypeEnum.Credit);
            }

            if (!FleetOnly(itemType))
            {
                AddType(WorksOrder.TypeEnum.SubHire);
            }

            return types;
        }

        private void AddType(WorksOrder.TypeEnum newType)
        {
            // All four types that GetSpinnerItems adds are in the map, so this throw only fires if
            // a new type is added there without a map entry.
            if (!displayIdDictionary.ContainsKey(newType))
            {
                throw new KeyNotFoundException();
            }

            int displayStringId = displayIdDictionary[newType];
            types.Add
            (
                new SpinnerItem
                {
                    DatabaseId = (int)newType,
                    DisplayStringId = displayStringId
                }
            );
        }

        /// <summary>
        /// True for the six fleet, external-fleet and inbound item types, which exclude the
        /// Workshop and SubHire headers.
        /// </summary>
        private bool FleetOnly(WorksOrderItem.TypeEnum itemType)
        {
            return itemType == WorksOrderItem.TypeEnum.Fleet ||
                   itemType == WorksOrderItem.TypeEnum.FleetExternalAssetAllocation ||
                   itemType == WorksOrderItem.TypeEnum.ExternalFleet ||
                   itemType == WorksOrderItem.TypeEnum.ExternalFleetExternalAssetAllocation ||
                   itemType == WorksOrderItem.TypeEnum.FleetInbound ||
                   itemType == WorksOrderItem.TypeEnum.ExternalFleetInbound;
        }

        public JobHeaderTypesFactory()
        {
            displayIdDictionary = new Dictionary<WorksOrder.TypeEnum, int>
            {
                {WorksOrder.TypeEnum.Normal, Resource.String.worksorderitemtype_Normal},
                {WorksOrder.TypeEnum.SubHire, Resource.String.worksorderitemtype_SubHire},
                {WorksOrder.TypeEnum.Workshop, Resource.String.worksorderitemtype_Workshop},
                {WorksOrder.TypeEnum.Credit, Resource.String.worksorderitemtype_Credit}
            };
        }
    }
}
