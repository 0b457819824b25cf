/*
 * Maps named system options to integer indexes. The values are not in ascending order, so
 * Enum.GetValues returns them sorted by value rather than as declared; no member is 0.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class SystemOptionEnums
    {
        public enum OptionIndex
        {
            ForwardPlan = 6,
            PrefDep = 26,
            CreateStockHistory = 83,
            UseMultiLangDescs = 141,
            ParmDocNos = 183,
            AlternateServiceTypes = 248,
            DepotDocNos = 326,
            CountryDocNos = 402,
            NoSlashPrefix = 698,
            UseVirtualStatus = 480,
            DamageAdmin = 399,
            NoChain = 29,
            UpdateUsageInInvRun = 774,
            DefaultInInvoiceRun = 40
        }
    }
}
