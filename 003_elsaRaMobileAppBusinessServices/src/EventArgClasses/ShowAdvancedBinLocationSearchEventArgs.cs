/*
 * Extends the advanced search request with a bin code and description. Its BinLocationSearchEnum
 * type starts as Depot unless the caller sets another value.
 */
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ShowAdvancedBinLocationSearchEventArgs : ShowAdvancedSearchEventArgs
    {
        public ShowAdvancedBinLocationSearchEventArgs()
        {
            Type = BinLocationSearchEnum.Depot;
        }

        public BinLocationSearchEnum Type { get; set; }
        public string BinCode { get; set; }
        public string Description { get; set; }
    }
}
