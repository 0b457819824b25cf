/*
 * Supplies contract filter labels and the analysis group validation text.
 */
namespace elsaRa.Mobile.AppBusinessServices.ContractFilters
{
    public interface IContractFilterTextManager
    {
        string All();
        string Filter();
        string AnalysisGroupValidation1();
        string UnGrouped();
    }
}
