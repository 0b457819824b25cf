/*
 * Request to show a filter. It holds the filter type, the menu source, flags for showing counts
 * and disabling back controls, and a list of code and count pairs that starts empty.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ShowFilterEventArgs : EventArgs
    {
        public ShowFilterEventArgs()
        {
            CountedItems = new List<CountItem>();
        }

        public bool ShowCounts { get; set; }
        public List<CountItem> CountedItems { get; set; }
        public FilterTypeEnum.FilterType FilterType { get; set; }
        public MenuSource MenuSource { get; set; }
        public bool DisableBackControls { get; set; }

        /// <summary>
        /// Adds one CountItem with count 1 per distinct group name, however many items share that
        /// name. For example, groups A, A, B add (A, 1) and (B, 1). Existing entries are kept, so
        /// calling this twice appends duplicates.
        /// </summary>
        public void SetGroupNameCountsFromContract(Contract contract)
        {
            var list = contract.Items.Select(x => x.ItemGroupName).Distinct();

            foreach (var item in list)
            {
                CountedItems.Add(new CountItem(item, 1));
            }
        }

        public class CountItem
        {
            public CountItem(string code, double quantity)
            {
                Code = code;
                Count = quantity;
            }

            public string Code { get; }
            public double Count { get; }
        }
    }
}
