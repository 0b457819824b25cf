/*
 * Builds a checkable filter list of analysis groups on FilterController, one item per stored
 * group, and can then lay the supplied counts over it.
 */
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.ContractFilters
{
    public class AnalysisGroupFilterController : FilterController
    {
        public AnalysisGroupFilterController(IAppServices session, bool showCounts, string[] codes, double[] counts, IContractFilterTextManager textManager, MenuSource source, bool disableBackControls)
            : base(session, codes, counts, textManager, source, disableBackControls)
        {
            // ShowCounts runs only when counts are asked for, and gets the same codes and counts
            // arrays given to the base.
            if (showCounts)
            {
                ShowCounts(codes, counts);
            }
        }

        public override void InitializeList(string[] codes, double[] counts)
        {
            // This has to run before the loop, because each item's Checked flag is read from
            // GroupFilters.
            SetGroupFilters();

            // Sorting by Code fixes the order shown, so codes "B1" and "A2" appear as "A2", "B1".
            foreach (AnalysisGroup item in Session.DBData.LoadAll<AnalysisGroup>().OrderBy(x => x.Code))
            {
                Items.Add(new FilterItem()
                {
                    Code = item.Code,
                    Title = item.Name,
                    Checked = GroupFilters.Contains(item.Code)
                });
            }
        }
    }
}
