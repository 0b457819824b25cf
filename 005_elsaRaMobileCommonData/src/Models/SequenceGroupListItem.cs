/*
 * A route item row whose nullable int Status can be filled from a nullable decimal through
 * ConvertDecimalStatus.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class SequenceGroupListItem
    {
        public string RouteItemRecId { get; set; }

        public string ItemNumber { get; set; }

        public string Description { get; set; }

        public int? Status { get; set; }

        /// <summary>
        /// Null stays null. decimal.ToInt32 truncates toward zero, so 2.9 gives 2, and it throws
        /// OverflowException outside the int range.
        /// </summary>
        public static int? ConvertDecimalStatus(decimal? input)
        {
            if (!input.HasValue)
            {
                return null;
            }

            return decimal.ToInt32(input.Value);
        }

        public string CriticalTime { get; set; }
    }
}
