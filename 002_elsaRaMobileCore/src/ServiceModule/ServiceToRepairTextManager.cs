/*
 * Supplies localized damage labels and the required-field template for moving an item from service
 * to repair, each taken from the Strings resources.
 */
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceToRepair;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.ServiceModule
{
    public class ServiceToRepairTextManager : IServiceToRepairTextManager
    {
        /// <summary>
        /// These are explicit interface implementations, so the methods are only callable through
        /// an IServiceToRepairTextManager reference.
        /// </summary>
        string IServiceToRepairTextManager.Damage()
        {
            return Strings.Damage;
        }

        string IServiceToRepairTextManager.EntityRequired()
        {
            // The unformatted EntityRequired template is returned; TestTextManager fills the same
            // template with a field name.
            return Strings.EntityRequired;
        }
        string IServiceToRepairTextManager.DamageImageActionDesc()
        {
            return Strings.DamageImageActionDesc;
        }
    }
}
