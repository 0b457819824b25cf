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

        /// <summary>
        /// Office takes 1 implicitly after Corporate = 0.
        /// </summary>
        public enum ElsaRaProductVersionEnum
        {
            Corporate = 0,
            Office,
            Fitter,
            Mobiles,
            ElsaRaMobileOffice,
            Hire,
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
            CorporateVersion,
            UnitHire,
            HireBook,
            Standalone,
            Elsara,
            Regular,
            RaoHirePOS,
            corporate,
            office,
            GroudHire,
            INSPECT,
            AlliedCorperate,
            AlliedOffice,
            onelsaRaOffice2,
            Enterprise,
            Standard,
            MobileSales,
            NonCorporate,
            Loading,
            NotSet,
            LHS,
            Delivery,
            ID,
            MplantMobile
        }
    }
}
