/*
 * Builds filter items straight from the supplied codes rather than from the database, and gives a
 * blank code the ungrouped label from the text manager.
 */
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.ContractFilters
{
    public class ContractItemGroupNameFilterController : FilterController
    {
        public ContractItemGroupNameFilterController(IAppServices session, bool showCounts, string[] codes, double[] counts, IContractFilterTextManager textManager, MenuSource source, bool disableBackControls)
            : base(session, codes, counts, textManager, source, disableBackControls)
        {
            if (showCounts)
            {
                ShowCounts(codes, counts);
            }

            // This runs after ShowCounts and changes any item whose code is "" so that it carries
            // the ungrouped label as its code as well as its title.
            Items.Where(x => x.Code == string.Empty).ToList().ForEach(x => { x.Code = textManager.UnGrouped(); });
        }

        public override void InitializeList(string[] codes, double[] counts)
        {
            SetGroupFilters();

            foreach (string item in codes)
            {
                // A blank code stays "" as Code here, so Checked is tested against GroupFilters
                // with that blank value.
                Items.Add(new FilterItem()
                {
                    Code = item,
                    Title = !string.IsNullOrEmpty(item) ? item : textManager.UnGrouped(),
                    Checked = GroupFilters.Contains(item)
                });
            }

            // Items is replaced with a sorted copy in which a blank code sorts ahead of all
            // others, so the ungrouped entry comes first.
            Items = Items.OrderBy(x => x.Code).ToList();
        }
    }
}
