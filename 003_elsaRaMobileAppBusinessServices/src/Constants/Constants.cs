/*
 * Holds shared values, here the spinner index used for no selection.
 */
namespace elsaRa.Mobile.AppBusinessServices.Constants
{
    public class Constants
    {
        public Constants() { }

        public static readonly int UnselectedSpinnerIndex = -1;
    }
}
