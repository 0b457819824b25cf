/*
 * Supplies the localized titles and prompts for booking an item in, such as the service period
 * label and the prompt to proceed when the item is in another depot. Each property returns the
 * matching Strings resource.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.ServiceModule
{
    public class BookInTextManager : IBookInTextManager
    {
        private readonly ISession session;

        public BookInTextManager(ISession session)
        {
            // A null session throws ArgumentNullException at construction. The resource properties
            // themselves do not read the session.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <inheritdoc/>
        public string InService
        {
            get { return Strings.InService; }
        }

        /// <inheritdoc/>
        public string ItemAlreadyInServiceOrRepair
        {
            get { return Strings.ItemAlreadyInServiceOrRepair; }
        }

        /// <inheritdoc/>
        public string None
        {
            get { return Strings.None; }
        }

        /// <inheritdoc/>
        public string ServicePeriod
        {
            get { return Strings.ServicePeriod; }
        }

        /// <inheritdoc/>
        public string BookInTitle
        {
            get { return Strings.BookInTitle; }
        }

        /// <inheritdoc/>
        public string ItemInOtherDepotProceed
        {
            get { return Strings.ItemInOtherDepotProceed; }
        }
    }
}
