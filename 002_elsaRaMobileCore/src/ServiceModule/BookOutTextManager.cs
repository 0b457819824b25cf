/*
 * Supplies localized messages for booking an item out: validation errors for quantities and meter
 * readings, warnings about tests and supplier recalls, and labels. Each method returns the
 * matching Strings resource unchanged.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.ServiceModule
{
    public class BookOutTextManager : IBookOutTextManager
    {
        private readonly ISession session;

        public BookOutTextManager(ISession session)
        {
            // A null session throws ArgumentNullException at construction. None of the methods
            // shown read it.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <inheritdoc/>
        public string HaventPassedNecessaryTest()
        {
            return Strings.HaventPassedNecessaryTest;
        }

        /// <inheritdoc/>
        public string InsufficientAuthorityContinue()
        {
            return Strings.InsufficientAuthorityContinue;
        }

        /// <inheritdoc/>
        public string Level()
        {
            return Strings.Level;
        }

        /// <inheritdoc/>
        public string MeterReadingMustBeGreaterThanCurrentValue()
        {
            // Only the message text is returned; the comparison against the current meter value is
            // made by the caller.
            return Strings.MeterReadingMustBeGreaterThanCurrentValue;
        }

        /// <inheritdoc/>
        public string Quantity()
        {
            return Strings.Quantity;
        }

        /// <inheritdoc/>
        public string QuantityMustBeNumeric()
        {
            return Strings.QuantityMustBeNumeric;
        }

        /// <inheritdoc/>
        public string ServicePeriod()
        {
            // Returns the same resource as the ServicePeriod property of BookInTextManager.
            return Strings.ServicePeriod;
        }

        /// <inheritdoc/>
        public string ValueMustBeNumeric()
        {
            return Strings.ValueMustBeNumeric;
        }

        /// <inheritdoc/>
        public string MustCompleteAllSupplierRecalls()
        {
            return Strings.MustCompleteAllSupplierRecalls;
        }

        /// <inheritdoc/>
        public string DoNotHavePermissionToCompleteUrgentSupplierRecall()
        {
            return Strings.DoNothavePermissionToCompleteUrgentSupplierRecall;
        }

        /// <inheritdoc/>
        public string ItemHasTheFollowingServicesDue()
        {
            return Strings.ItemHasTheFollowingServicesDue;
        }

        /// <inheritdoc/>
        public string ItemHasFailedTestsContinue()
        {
            return Strings.ItemHasFailedTestsContinue;
        }

        /// <inheritdoc/>
        public string HaventAttemptedNecessaryTest()
        {
            return Strings.HaventAttemptedNecessaryTest;
        }

        /// <inheritdoc/>
        public string BookOutTitle()
        {
            return Strings.BookOutTitle;
        }
        
        /// <inheritdoc/>
        public string ItemInOtherDepotProceed()
        {
            // Returns the same resource as the ItemInOtherDepotProceed property of
            // BookInTextManager.
            return Strings.ItemInOtherDepotProceed;
        }
    }
}
