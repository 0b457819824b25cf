/*
 * Holds option enums for the mobile product: an allocation filter mode with a single value, and
 * product versions in which many names are aliases of Corporate (0) or Office (1).
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public abstract class MobileOptions
    {
        /// <summary>
        /// Allocation filter mode as MobileSystemOptions.GetFilterByModeAllocation returns it:
        /// 0 filters by analysis code.
        /// </summary>
        public enum FilterByModeAllocationEnum
        {
            FilterByAnalysisItem = 0
        }

        public enum ElsaRaProductVersionEnum
        {
            Corporate = 0,
            Office,
            Fitter,
            Mobiles,
            ElsaRaMobileOffice = Office,
            /// <summary>
            /// Hire sets the count to 5 again. Without that value it would follow the alias above
            /// and take 2, Fitter's value. No names are given to 4, 14, 18, 25, 26, 29, 30 or 32 to
            /// 35.
            /// </summary>
            Hire = 5,
            Rental,
            Mobile,
            ElsaRaXpress,
            ElsaRa,
            ELSARA,
            InspAssets,
            Unknown,
            OfflineSales,
            FullVersion = Corporate,
            ElsaRaBridge = 15,
            ElsaRaAdvanced,
            Plants,
            CorporateVersion = Corporate,
            UnitHire = 19,
            HireBook,
            Standalone,
            Elsara,
            Regular,
            RaoHirePOS,
            corporate = Corporate,
            office = Office,
            GroudHire = 27,
            INSPECT,
            AlliedCorperate = Corporate,
            AlliedOffice = Office,
            onelsaRaOffice2 = 31,
            Enterprise = Corporate,
            Standard = Office,
            MobileSales = Office,
            NonCorporate = Office,
            Loading = 36,
            NotSet,
            LHS,
            Delivery,
            ID,
            MplantMobile,
            /// <summary>
            /// CorporateElsaRa is 0 as well; ToString on 0 may return any name that shares it, so
            /// compare values rather than names.
            /// </summary>
            CorporateElsaRa = Corporate
        }
    }
}
