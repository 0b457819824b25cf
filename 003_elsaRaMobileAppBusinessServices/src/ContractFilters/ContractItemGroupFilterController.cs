/*
 * Fills a FilterController list with one checkable item per stored contract item group, and can
 * then lay counts over it once the base constructor has run.
 */
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.ContractFilters
{
    public class ContractItemGroupFilterController : FilterController
    {
        public ContractItemGroupFilterController(
            IAppServices session,
            bool showCounts,
            string[] codes,
            double[] counts,
            IContractFilterTextManager textManager,
            MenuSource source,
            bool disableBackControls)
            : base(session, codes, counts, textManager, source, disableBackControls)
        {
            // ShowCounts is called only when counts are asked for, using the same arrays that were
            // given to the base.
            if (showCounts)
            {
                ShowCounts(codes, counts);
            }
        }

        public override void InitializeList(string[] codes, double[] counts)
        {
            // GroupFilters has to be set first, because each item's Checked value is looked up in
            // it.
            SetGroupFilters();

            // Items come out sorted by group code, each titled with the group's name.
            foreach (ContractItemGroup item in Session.DBData.LoadAll<ContractItemGroup>().OrderBy(x => x.Code))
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
