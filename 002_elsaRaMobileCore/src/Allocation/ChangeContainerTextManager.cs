/*
 * Supplies localized text for the change-container flow by returning entries from the shared
 * Strings resources. Each getter is a direct lookup with no shared state and no required call
 * order.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.Container;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.Allocation
{
    public class ChangeContainerTextManager : IChangeContainerTextManager
    {
        private readonly ISession session;

        public ChangeContainerTextManager(ISession session)
        {
            // A null session fails here with ArgumentNullException, at construction, instead of
            // later inside a caller.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public string GetItemNotFound()
        {
            return Strings.ItemNotFound;
        }

        public string GetSelectAUniqueItem()
        {
            return Strings.SelectAUniqueItem;
        }

        public string GetNone()
        {
            return Strings.None;
        }
    }
}
