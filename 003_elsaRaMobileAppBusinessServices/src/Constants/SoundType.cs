/*
 * Lists feedback sounds; None is first, so it is the default value.
 */
namespace elsaRa.Mobile.AppBusinessServices.Constants
{
    public enum SoundType
    {
        None,
        BeepPositive,
        BeepNegative,
        BeepTransactionError
    }
}
