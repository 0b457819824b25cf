/*
 * A reduced bin record holding only a code and a description, with no collation attributes.
 */
using elsaRa.Mobile.Common;

namespace elsaRa.Mobile.CommonData.Models
{
    public class BinLocationSearchResult : ModelBase
    {
        public string BinCode { get; set; }

        public string Description { get; set; }
    }
}
