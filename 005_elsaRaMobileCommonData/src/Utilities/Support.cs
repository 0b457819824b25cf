/*
 * Record id and time-string helpers plus a stock-type mapping. Ids combine a fresh GUID with the
 * local time depending on the product, and times are formatted as 24-hour strings.
 */
using System;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;

namespace elsaRa.Mobile.CommonData.Utilities
{
    public static class Support
    {
        /// <summary>
        /// Search filter bits, combined with | into one number.
        /// </summary>
        [Flags]
        public enum SearchTypeDefs
        {
            Description = 1,
            Delivery = 2,
            Collection = 4
        }

        public static string GetDummyRecId(ElsaRaProductVersionEnum product)
        {
            var recTime = DateTime.Now;

            var corporateRecId = string.Empty;

            var demoRecId = string.Empty;

            // Corporate ids are the GUID's 32 hex digits without hyphens, uppercased below.
            if (product == ElsaRaProductVersionEnum.CorporateElsaRa)
            {
                demoRecId = Guid.NewGuid().ToString().Replace("{", string.Empty);
                demoRecId = demoRecId.Replace("-", string.Empty);
            }
            else
            {
                demoRecId = Guid.NewGuid().ToString().Replace("{", string.Empty);
                demoRecId = demoRecId.Replace("-", string.Empty);
                // Takes the six characters starting at index 1. The id is 17 time digits (year to
                // milliseconds), '#', those six characters and "#001", which makes 28 characters.
                corporateRecId = demoRecId.Substring(1, 6);
                demoRecId = recTime.Year.ToString("0000") + recTime.Month.ToString("00")
                                                          + recTime.Day.ToString("00") + recTime.Hour.ToString("00")
                                                          + recTime.Minute.ToString("00") + recTime.Second.ToString("00")
                                                          + recTime.Millisecond.ToString("000") + "#" + corporateRecId + "#001";
            }

            // Upper-cases the hex letters so both forms use capitals.
            return demoRecId.ToUpper();
        }

        public static string ToSid(this DateTime input)
        {
            // Same format as ElsaRaFieldBuilder.GetCorporateSID.
            var result = input.ToString("yyyy-MM-dd HH:mm:ss");

            return result;
        }

        public static string ToCorporateTimeField(this DateTime input)
        {
            // 24-hour hours and minutes, with seconds dropped.
            var result = input.ToString("HH:mm");
            return result;
        }

        public static string ToOfficeTimeField(this DateTime input)
        {
            var result = input.ToString("HH:mm");
            return result;
        }

        public static decimal? ConvertOfficeContItemTypeToStockType(decimal? contItemType)
        {
            const decimal itemtype_Unknown_With_Blanking = 1;

            // Unknown and Known map to 0 and TestEquip maps to 1. Null and any other value also
            // give 0, because a null comparison is false and the method falls through.
            if (contItemType == (decimal)Enums.StockItemEnums.OfficeItemTypestatus.Unknown ||
                contItemType == (decimal)Enums.StockItemEnums.OfficeItemTypestatus.Known)
            {
                return 0;
            }

            if (contItemType == (decimal)Enums.StockItemEnums.OfficeItemTypestatus.TestEquip)
            {
                return itemtype_Unknown_With_Blanking;
            }

            return 0;
        }
    }
}
