/*
 * Carries one contract off-hire item. The constructor throws ArgumentNullException on null, but
 * the public setter does not check.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class OffHireOpenNonUniqueQuantitiesEventArgs
    {
        public OffHireOpenNonUniqueQuantitiesEventArgs(ContractOffHireItem item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public ContractOffHireItem Item { get; set; }
    }
}
