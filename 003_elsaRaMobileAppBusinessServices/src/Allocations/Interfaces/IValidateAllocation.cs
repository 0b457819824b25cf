/*
 * Validates a quantity string against a group and returns a string result.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IValidateAllocation
    {
        string ValidateAllocation(ContractPrepListItem group, string quantityString);
    }
}
