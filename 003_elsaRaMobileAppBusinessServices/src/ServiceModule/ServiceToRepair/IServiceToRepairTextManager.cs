/*
 * Declares texts for entity required, damage and the damage image action.
 */
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceToRepair;

public interface IServiceToRepairTextManager
{
    string EntityRequired();

    string Damage();

    string DamageImageActionDesc();
}
