/*
 * Contract for a fragment that turns NFC adapter reader mode on or off by flag.
 */
namespace elsaRa.Mobile.Interfaces
{
    public interface INfcFragment
    {
        void SetNfcAdapterReaderMode(bool enable);
    }
}
