/*
 * Manages the checkable group filter items for a contract filter screen, led by an "All" entry. A
 * subclass builds Items in InitializeList, which the base constructor calls before inserting All
 * at the front. SetGroupFilters and ShowCounts help it load saved choices and label items with
 * counts. Selection changes keep All and the specific items apart and raise FormStateChanged.
 * SaveFilter stores the checked codes as JSON with the search text, one record per menu source,
 * and ValidateSelection caps how many items may be checked, by product type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.ContractFilters
{
    public abstract class FilterController
    {
        public const string FilterAll = "All";
        protected const int MaxGroupsCorp = 20;
        protected const int MaxGroupsOff = 3;
        protected readonly IContractFilterTextManager textManager;

        public class FilterItem
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public bool Checked { get; set; }
        }

        public event EventHandler FormStateChanged;
        public List<FilterItem> Items { get; set; }
        public IAppServices Session { get; set; }
        public string FilterSearchText { get; set; }
        public List<string> GroupFilters { get; set; }
        public MenuSource Source { get; set; }
        public bool DisableBackControls { get; set; }

        public abstract void InitializeList(string[] codes, double[] counts);

        protected FilterController(IAppServices session, string[] codes, double[] counts, IContractFilterTextManager textManager, MenuSource source, bool disableBackControls)
        {
            // A null text manager stops construction here, because the All title and every message
            // are built from it.
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            Session = session;
            Source = source;
            DisableBackControls = disableBackControls;
            // This runs from the base constructor before the derived constructor's body, so it can
            // rely only on the members assigned above, and it must leave Items non-null.
            InitializeList(codes, counts);

            // All starts checked only when no loaded item is checked; if saved filters checked
            // "A", All starts unchecked.
            var selectAll = Items.Any(x => x.Checked);
            Items.Insert(0,
                new FilterItem
                {
                    Code = FilterAll, 
                    Title = textManager.All(), 
                    Checked = selectAll == false
                });
        }

        public void RaiseFormStateChanged() 
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        } 

        public void Reset()
        {
            RaiseFormStateChanged();
        }

        public virtual void SaveFilter()
        {
            var filtersToDelete = Session.DBData.LoadAll<ContractFilter>().Where(a => a.MenuSource == Source).ToList();
            // With several records for this source, all are deleted and the list is emptied, so a
            // new record is created below. With exactly one record, it is updated in place.
            if (filtersToDelete.Count > 1)
            {
                Session.DBData.DeleteCollection(filtersToDelete);
                filtersToDelete.Clear();
            }

            // Only the checked codes are stored, and that can be just the All code, e.g. ["All"].
            var filters = JsonConvert.SerializeObject(
                Items.Where(x => x.Checked).Select(a => a.Code));

            var filterToSave = filtersToDelete.SingleOrDefault();
            if (filterToSave != null)
            {
                filterToSave.FilterSearchText = FilterSearchText;
                filterToSave.GroupFilter = filters;
            }
            else
            {
                filterToSave = new ContractFilter()
                {
                    GroupFilter = filters,
                    FilterSearchText = FilterSearchText,
                    MenuSource = Source
                };                
            }

            Session.DBData.Save(filterToSave);
        }

        /// <summary>
        /// An unknown code is ignored. Deselecting only unchecks the item and does not re-check
        /// All.
        /// </summary>
        public void SelectItem(string code, bool selected, bool singleSelection)
        {
            var possibleItem = Items.FirstOrDefault(x => x.Code == code);
            if (possibleItem == null)
            {
                return;
            }

            if (selected)
            {
                // Checking All clears every other item, and checking a specific item clears All.
                // With singleSelection, every item but this one is cleared as well.
                SetAllSelection(possibleItem.Code);
                if (singleSelection)
                {
                    DeselectOtherItems(possibleItem.Code);
                }
            }

            possibleItem.Checked = selected;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Joins the checked codes in list order: with A and B checked, the result is the filter
        /// text followed by "(A, B)".
        /// </summary>
        public string GetTitle()
        {
            var selection = string.Empty;

            foreach (var item in Items.Where(x => x.Checked))
            {
                if (!string.IsNullOrEmpty(selection))
                {
                    selection += ", ";
                }
                selection += item.Code;
            }

            return $"{textManager.Filter()} ({selection})";
        }

        /// <summary>
        /// Returns an empty string when the selection is valid. Corporate allows 20 checked items
        /// and every other product type allows 3, with All counted like any other item.
        /// </summary>
        public string ValidateSelection()
        {

            if (Session.AppSettings.ProductType == ElsaRaProductVersionEnum.Corporate)
            {
                if (Items.Count(x => x.Checked) > MaxGroupsCorp)
                { 
                    return String.Format(textManager.AnalysisGroupValidation1(), MaxGroupsCorp);
                }
            }
            else
            {
                if (Items.Count(x => x.Checked) > MaxGroupsOff)
                {
                    return String.Format(textManager.AnalysisGroupValidation1(), MaxGroupsOff);
                }
            }

            return string.Empty;
        }

        private void SetAllSelection(string code)
        {
            if (code == FilterAll)
            {
                DeselectOtherItems(FilterAll);
            }
            else
            {
                var possibleItm = Items.FirstOrDefault(x => x.Code == FilterAll);
                if (possibleItm != null)
                {
                    possibleItm.Checked = false;
                }
            }
        }

        private void DeselectOtherItems(string code)
        {
            foreach (var possibleItem in Items.Where(x => x.Code != code))
            {
                possibleItem.Checked = false;
            }
        }

        /// <summary>
        /// The counts array is read by the same index as codes, so it must be at least as long as
        /// codes. Null arrays leave the items untouched.
        /// </summary>
        protected void ShowCounts(string[] codes, double[] counts)
        {
            if (codes == null || counts == null)
            {
                return;
            }

            // Drops every item whose code is not among codes, but always keeps All.
            Items.RemoveAll(x => !codes.Contains(x.Code) && !x.Code.Equals(FilterAll));

            for (int i = 0; i <= codes.GetUpperBound(0); i++)
            {
                var code = codes[i];
                var count = counts[i];

                var possibleItem = Items.FirstOrDefault(x => x.Code == code);
                if (possibleItem != null)
                {
                    // A title "North" with count 4 becomes "North (4)". Each call appends the
                    // count again.
                    possibleItem.Title = $"{possibleItem.Title} ({count})";
                }
            }
        }

        /// <summary>
        /// Items is reset to empty for the subclass to fill. SingleOrDefault throws if more than
        /// one saved filter exists for this source.
        /// </summary>
        protected void SetGroupFilters()
        {
            Items = new List<FilterItem>();
            var filter = Session.DBData.LoadAll<ContractFilter>().SingleOrDefault(a => a.MenuSource == Source);

            // With no saved filter, GroupFilters stays empty and FilterSearchText keeps its
            // current value.
            GroupFilters = new List<string>();
            if (filter != null)
            {
                GroupFilters = JsonConvert.DeserializeObject<List<string>>(filter.GroupFilter);
                FilterSearchText = filter.FilterSearchText;
            }
        }
    }
}
