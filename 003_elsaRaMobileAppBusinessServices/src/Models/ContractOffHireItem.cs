/*
 * Off-hire item extended with inspection, journey and parent record ids, first-in-group and
 * last-in-group flags, an image count, and test, server-check, IsXHireItem and IsUnused flags.
 * IsRelatedTo compares parent and inspection ids to decide whether two items belong together. The
 * supplier recall list lives in memory only and is not mapped to the SQLite table. The plain
 * backing fields add no logic, so each property simply stores what it is given.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.OffHire;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class ContractOffHireItem : OffHireItem
    {
        public string InspRecId { get; set; }

        public bool FirstInGroup { get; set; }

        public string JourneyItemRecId { get; set; }

        public string SubGroup { get; set; }

        public bool LastInGroup { get; set; }

        public bool IsParent { get; set; }

        public string TypeName { get; set; }

        public string ParentRecId { get; set; }

        double requiredImageCount;
        public double RequiredImageCount
        {
            get { 
                return this.requiredImageCount;
            }
            set { 
                this.requiredImageCount = value;
            }
        }

        bool testComplete;
        public bool TestComplete
        {
            get { return this.testComplete; }
            set { this.testComplete = value; }
        }

        bool requiresTest;
        public bool RequiresTest
        {
            get { return this.requiresTest; }
            set { this.requiresTest = value; }
        }

        /// <summary>
        /// Two items relate when at least one has a parent id and either their parent ids are equal
        /// or one item's parent id equals the other's InspRecId. Example: A with parent P and B
        /// with parent P relate; A with no parent and InspRecId X relates to B with parent X. A
        /// null otherItem gives false.
        /// </summary>
        public bool IsRelatedTo(ContractOffHireItem otherItem)
        {
            var relatedTo = false;
            if (otherItem != null)
            {
                // Both empty or null parent ids mean no relation.
                if (!string.IsNullOrEmpty(this.ParentRecId) || !string.IsNullOrEmpty(otherItem.ParentRecId))
                {
                    if (this.ParentRecId == otherItem.ParentRecId)
                    {
                        relatedTo = true;
                    }
                    else if ((this.ParentRecId == otherItem.InspRecId) || (this.InspRecId == otherItem.ParentRecId))
                    {
                        relatedTo = true;
                    }
                }
            }
            return relatedTo;
        }
        bool checkedOnServer;
        public bool CheckedOnServer
        {
            get { return this.checkedOnServer; }
            set { this.checkedOnServer = value; }
        }

        bool isXHireItem;
        public bool IsXHireItem
        {
            get { return this.isXHireItem; }
            set { this.isXHireItem = value; }
        }

        bool isUnused;
        public bool IsUnused
        {
            get { return this.isUnused; }
            set { this.isUnused = value; }
        }

        /// <summary>
        /// Ignore keeps this list out of the table; it starts as an empty list rather than null.
        /// </summary>
        [Ignore]
        public List<SupplierRecallDTO> SupplierRecalls { get; set; } = new List<SupplierRecallDTO>();

    }
}
