/*
 * Exposes the assembly state held in details as bindable properties. Each setter writes through to
 * details and raises PropertyChanged for its own name, and AllowSave is derived from the template.
 */
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public abstract class ComposedItemAssemblyControllerBindingBase
        : AssemblyControllerBase
    {
        /// <summary>
        /// Null until a derived class's Initialise fills it, so every property here throws before
        /// then.
        /// </summary>
        protected ComposedItemAssemblyState details;

        public string AssembledItemNumber
        {
            get => details.NewItemNumber;
            set
            {
                details.NewItemNumber = value;
                RaisePropertyChanged(() => AssembledItemNumber);
            }
        }

        public string Code
        {
            get => details.GroupCode;
            set
            {
                details.GroupCode = value;
                RaisePropertyChanged(() => Code);
            }
        }

        public string Name
        {
            get => details.Name;
            set
            {
                details.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string TestCode
        {
            get => details.AssemblyTestCode;
            set
            {
                details.AssemblyTestCode = value;
                RaisePropertyChanged(() => TestCode);
            }
        }

        public List<ComposedSubGroupCompositionItem> Template => details.Template;

        /// <summary>
        /// True only when each line's TotalComposed equals its Quantity. An empty template also
        /// gives true, because All over no elements is true.
        /// </summary>
        public bool AllowSave => Template.All(a => a.TotalComposed == a.Quantity);
    }
}
