/*
 * Exposes fixed UI text for the add-item workflow, each property returning a localized resource
 * string. The session passed to the constructor is required but none of the properties use it. No
 * state changes, so the properties can be read in any order.
 */
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.Workshop;
using System;

namespace elsaRa.Mobile.Core.Workshop
{
    public class AddItemTextManager : IAddItemTextManager
    {
        #region Constructor and Public Fields
        private readonly ISession session;

        public AddItemTextManager(ISession session)
        {
            // A null session is rejected here, so a badly wired dependency fails at construction
            // rather than at a later use.
            this.session = session ?? throw new ArgumentNullException("session");
        }

        public string Item { get { return Common.Resources.Strings.Item; } }

        public string Text { get { return Common.Resources.Strings.Text; } }

        public string PartRequest { get { return Common.Resources.Strings.PartRequest; } }

        public string QuantityMustBeNumeric { get { return Common.Resources.Strings.QuantityMustBeNumeric; } }

        public string QuantityMustBeAboveZero { get { return Common.Resources.Strings.QuantityMustBeAboveZero; } }

        public string EntityRequired { get { return Common.Resources.Strings.EntityRequired; } }

        public string InsufficientStock { get { return Common.Resources.Strings.InsufficientStock; } }

        public string New { get { return Common.Resources.Strings.New; } }

        public string MustPopulateAllFieldsForPartRequest { get { return Common.Resources.Strings.MustPopulateAllFieldsForPartRequest; } }

        /// <summary>
        /// Returns the InsufficientStockMarkAsBackOrder resource, not one named after the property,
        /// so this message combines the stock warning with the back-order prompt.
        /// </summary>
        public string MarkAsBackOrder { get { return Common.Resources.Strings.InsufficientStockMarkAsBackOrder; } }

        public string CannotFindSupplierInfo { get { return Common.Resources.Strings.CannotFindSupplierInfo; } }
        #endregion
    }
}
