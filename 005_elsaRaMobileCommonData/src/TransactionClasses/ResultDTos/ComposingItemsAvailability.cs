/*
 * Availability of each item inside a composed item, plus a rule that reduces a list of them to one
 * overall status.
 */
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class ComposingItemsAvailability
    {
        public enum Available
        {
            NotAvailable,
            NotAvailableCanOverride,
            /// <summary>
            /// An alias with the same value as NotAvailable, so items marked No also block.
            /// </summary>
            No = NotAvailable
        }

        public static Available GetStatusFromList(List<ComposingItemsAvailability> input)
        {
            // If any item cannot be overridden the whole set is NotAvailable. Otherwise, including
            // for an empty list, the result is NotAvailableCanOverride.
            if (input.Any(a => a.Availability == Available.NotAvailable))
            {
                return Available.NotAvailable;
            }

            return Available.NotAvailableCanOverride;
        }

        public Available Availability { get; set; }
        
        public string ItemNumber { get; set; }

        public string Description { get; set; }
    }
}
