/*
 * One stop of a journey: its id, type, addresses, times, contract and the items handled there.
 * CheckRunnable decides from the step type whether the stop is runnable in office or non-office
 * mode, and Journey combines it with GetMinOrderIndex to find the lowest item order index. The
 * item helpers build text with <br> breaks and show some items in bold red. GetLocation builds a
 * plain multi-line header from the description and address.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class JourneyStep : ModelBase
    {
        public JourneyStep()
        {
            // Items starts as an empty list so every helper can iterate a new step without a null
            // check. The list is marked Ignore and is not stored with the step.
            Items = new List<JourneyItem>();
        }

        [Collation("nocase")]
        public string StepId { get; set; }

        [Collation("nocase")]
        public string JourneyNumber { get; set; }

        [Collation("nocase")]
        public string StepDesc { get; set; }

        [Collation("nocase")]
        public string Postcode { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }

        public JourneyEnums.StepTypeEnum OrdType { get; set; }

        public int StepNumber { get; set; }

        [Collation("nocase")]
        public string Reference { get; set; }

        [Collation("nocase")]
        public string StepReference { get; set; }

        [Collation("nocase")]
        public string DelAddr1 { get; set; }

        [Collation("nocase")]
        public string DelAddr2 { get; set; }

        [Collation("nocase")]
        public string DelAddr3 { get; set; }

        [Collation("nocase")]
        public string DelAddr4 { get; set; }

        public bool Complete { get; set; }

        [Collation("nocase")]
        public string DelTime { get; set; }

        [Collation("nocase")]
        public string CollTime { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        [Collation("nocase")]
        public string CRMDelMobNo { get; set; }

        [Ignore]
        public List<JourneyItem> Items { get; set; }

        /// <summary>
        /// One TargetId per item, in list order; duplicates are kept.
        /// </summary>
        public string[] GetTargetIds()
        {
            return Items.Select(x => x.TargetId).ToArray();
        }

        /// <summary>
        /// Each listed type is runnable in both modes, WorkshopOrder only when office is true, and
        /// any type not listed returns false.
        /// </summary>
        public bool CheckRunnable(bool office)
        {
            switch (OrdType)
            {
                case JourneyEnums.StepTypeEnum.CollOrder:
                case JourneyEnums.StepTypeEnum.Transfer:
                case JourneyEnums.StepTypeEnum.DelOrder:
                case JourneyEnums.StepTypeEnum.Relocate:
                case JourneyEnums.StepTypeEnum.WorkSheet:
                case JourneyEnums.StepTypeEnum.Test:
                case JourneyEnums.StepTypeEnum.OpsHireOrder:
                case JourneyEnums.StepTypeEnum.OpsHireJnr:
                case JourneyEnums.StepTypeEnum.OpsHireCallOff:
                case JourneyEnums.StepTypeEnum.OpsHireRepair:
                case JourneyEnums.StepTypeEnum.OpsSiteAddress:
                case JourneyEnums.StepTypeEnum.CollectionToSiteIn:
                case JourneyEnums.StepTypeEnum.CollectionToDepotIn:
                case JourneyEnums.StepTypeEnum.ManualCollectionToSiteIn:
                case JourneyEnums.StepTypeEnum.ManualCollectionToDepotIn:
                case JourneyEnums.StepTypeEnum.CollectionToDepot:
                case JourneyEnums.StepTypeEnum.OffHireRequestToDepotOut:
                case JourneyEnums.StepTypeEnum.UnauthorizedOffHireToDepotOut:
                case JourneyEnums.StepTypeEnum.CollectionFaultedAssetToDepotOut:
                case JourneyEnums.StepTypeEnum.ClipboardCollectionToDepotOut:
                case JourneyEnums.StepTypeEnum.ClipboardDeliveryToSiteIn:
                case JourneyEnums.StepTypeEnum.ClipboardDeliveryToDepotIn:
                case JourneyEnums.StepTypeEnum.DepotTransferOut:
                    return true;
                case JourneyEnums.StepTypeEnum.WorkshopOrder:
                    if (office)
                        return true;
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Lists each item as "ItemDesc - ItemNo" followed by its extra description lines and
        /// notes. When hideAccessoriesInJrnStep is true, items with a non-blank ParItem are left
        /// out.
        /// </summary>
        public string GetFormattedItemDetails(bool hideAccessoriesInJrnStep)
        {
            var bob = new StringBuilder();
            foreach (var item in Items)
            {
                if (!hideAccessoriesInJrnStep || string.IsNullOrWhiteSpace(item.ParItem))
                {
                    // Unique items, order items and revision items are wrapped in bold red font
                    // tags, and the rest are plain. Each entry gets both a <br> and a newline from
                    // AppendLine.
                    bob.AppendLine((item.Unique || item.ContItemType == ContItemEnums.ContItemType.OrderItem || item.JrnItemType == JrnItemEnums.JrnItemType.Revision) ?
                        "<b><font color='red'>" + item.ItemDesc + " - " + item.ItemNo + "</font></b><br>" :
                        item.ItemDesc + " - " + item.ItemNo + "<br>");

                    JourneyStepItemDescBuilder(item, bob);
                }
            }
            return bob.ToString();
        }

        /// <summary>
        /// Same layout as GetFormattedItemDetails, but it lists every item, including those with a
        /// ParItem, and highlights none.
        /// </summary>
        public string GetItemDetails()
        {
            var bob = new StringBuilder();
            foreach (var item in Items)
            {
                bob.AppendLine(item.ItemDesc + " - " + item.ItemNo + "<br>");
                JourneyStepItemDescBuilder(item, bob);
            }
            return bob.ToString();
        }

        /// <summary>
        /// Appends ItemDesc2, ItemDesc3 and Notes in that order, each on its own &lt;br&gt; line,
        /// and skips any that is null or empty.
        /// </summary>
        static void JourneyStepItemDescBuilder(JourneyItem item, StringBuilder bob)
        {
            if (!string.IsNullOrEmpty(item.ItemDesc2))
                bob.AppendLine(item.ItemDesc2 + "<br>");
            if (!string.IsNullOrEmpty(item.ItemDesc3))
                bob.AppendLine(item.ItemDesc3 + "<br>");
            if (!string.IsNullOrEmpty(item.Notes))
                bob.AppendLine(item.Notes + "<br>");
        }


        /// <summary>
        /// The count check returns 0 for an empty step, so Min never runs on an empty sequence,
        /// where it would throw. Otherwise the result is the smallest OrderIndex; for example, 4, 2
        /// and 7 give 2.
        /// </summary>
        public int GetMinOrderIndex()
        {
            if (Items.Count == 0) return 0;
            return Items.Min(x => x.OrderIndex);
        }

        /// <summary>
        /// Builds StepDesc, a newline, then "DelAddr1 - Postcode", or just Postcode when DelAddr1
        /// is empty. Each non-empty DelAddr2 to DelAddr4 follows on its own line, and empty ones
        /// leave no blank line.
        /// </summary>
        public string GetLocation()
        {
            var contactHeader = StepDesc;
            contactHeader += System.Environment.NewLine;
            if (!string.IsNullOrEmpty(DelAddr1))
            {
                contactHeader += DelAddr1;
                contactHeader += " - ";
            }
            contactHeader += Postcode;
            if (!string.IsNullOrEmpty(DelAddr2))
            {
                contactHeader += System.Environment.NewLine;
                contactHeader += DelAddr2;
            }
            if (!string.IsNullOrEmpty(DelAddr3))
            {
                contactHeader += System.Environment.NewLine;
                contactHeader += DelAddr3;
            }
            if (!string.IsNullOrEmpty(DelAddr4))
            {
                contactHeader += System.Environment.NewLine;
                contactHeader += DelAddr4;
            }
            return contactHeader;
        }
    }
}
