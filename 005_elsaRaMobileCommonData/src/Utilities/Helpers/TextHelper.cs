/*
 * Appends an optional labelled value to a running text.
 */
namespace elsaRa.Mobile.CommonData.Utilities.Helpers
{
    public class TextHelper
    {
        public static string AppendDetails(string current, bool hyphen, string label, string value)
        {
            var result = string.IsNullOrWhiteSpace(current) ? string.Empty : current;
            if (string.IsNullOrWhiteSpace(value))
            {
                return result;
            }

            if (!string.IsNullOrWhiteSpace(current))
            {
                // The separator is added only when earlier text exists. AppendDetails("Pump",
                // true, "Qty", "3") gives "Pump - Qty 3", and with a blank current it gives "Qty
                // 3".
                result += hyphen ? " - " : " ";
            }

            if (!string.IsNullOrWhiteSpace(label))
            {
                result = result + label + " ";
            }

            result += value;
            return result;
        }
    }
}
