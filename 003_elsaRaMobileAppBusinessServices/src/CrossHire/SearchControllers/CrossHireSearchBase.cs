/*
 * Shared overrides for the cross-hire search controllers, all keyed on the order number.
 */
using System;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire.SearchControllers
{
    public abstract class CrossHireSearchBase : CrossHireSearchControllerBase<CrossHireSearchResult>
    {
        protected CrossHireSearchBase(IAppServices session, Action<string> openDetailsActivity)
            : base(session, openDetailsActivity)
        {
        }

        protected override Expression<Func<CrossHireSearchResult, bool>> GetFilter(CrossHireSearchResult input)
        {
            // Two results count as the same entry when their order numbers match.
            return a => a.OrderNumber == input.OrderNumber;
        }

        protected override string GetDetailsData(CrossHireSearchResult selectedItem)
        {
            // The order number alone is the details data passed on for the selected result.
            return selectedItem.OrderNumber;
        }

        protected override string GetSerializedParameters()
        {
            // The raw search text is the whole parameter string, with nothing serialized around
            // it.
            return SearchText;
        }
    }
}
