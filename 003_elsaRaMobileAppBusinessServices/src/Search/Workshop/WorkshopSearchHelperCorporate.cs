/*
 * Corporate variant that WorkshopSearchHelper.GetProductSpecificInstance returns when
 * session.IsCorporate is true; it adds no members and passes both dependencies to the base
 * constructor.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

namespace elsaRa.Mobile.AppBusinessServices.Search.Workshop
{
    internal class WorkshopSearchHelperCorporate
        : WorkshopSearchHelper
    {
        internal WorkshopSearchHelperCorporate(IAppServices session, IWorkshopSearchHelperCore searchHelper)
            : base(session, searchHelper) { }
    }
}
