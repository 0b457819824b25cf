// Stand-in for Android.Nfc and Android.Nfc.Tech (Mono.Android). This device has no NFC reader:
// NfcAdapter.GetDefaultAdapter gives null, as on a phone without one.
using System;
using Android.App;
using Android.OS;

namespace Android.Nfc
{
    [Flags]
    public enum NfcReaderFlags
    {
        NfcA = 1,
        NfcB = 2,
        NfcF = 4,
        NfcV = 8,
        NfcBarcode = 16,
        SkipNdefCheck = 128,
        NoPlatformSounds = 256,
    }

    public class NfcAdapter : Java.Lang.Object
    {
        private NfcAdapter()
        {
        }

        public static NfcAdapter GetDefaultAdapter(Content.Context context) => null;

        public void EnableReaderMode(Activity activity, IReaderCallback callback, NfcReaderFlags flags, Bundle extras)
        {
        }

        public void DisableReaderMode(Activity activity)
        {
        }

        public interface IReaderCallback : Runtime.IJavaObject
        {
            void OnTagDiscovered(Tag tag);
        }
    }

    public sealed class Tag : Java.Lang.Object
    {
        private readonly byte[] id;

        public Tag(byte[] id, NdefMessage message)
        {
            this.id = id;
            Message = message;
        }

        internal NdefMessage Message { get; }

        public byte[] GetId() => id;
    }

    public class NdefMessage : Java.Lang.Object
    {
        private readonly NdefRecord[] records;

        public NdefMessage(NdefRecord[] records)
        {
            this.records = records;
        }

        public NdefRecord[] GetRecords() => records;
    }

    public class NdefRecord : Java.Lang.Object
    {
        private readonly byte[] payload;

        /// <summary>
        /// The bytes become the payload as is; Android parses them as one whole encoded record.
        /// </summary>
        public NdefRecord(byte[] payload)
        {
            this.payload = payload;
        }

        public byte[] GetPayload() => payload;
    }
}

namespace Android.Nfc.Tech
{
    public sealed class Ndef : Java.Lang.Object
    {
        private Ndef(NdefMessage message)
        {
            CachedNdefMessage = message;
        }

        public NdefMessage CachedNdefMessage { get; }

        /// <summary>The tag's NDEF content, or null when it holds none.</summary>
        public static Ndef Get(Tag tag) => tag.Message == null ? null : new Ndef(tag.Message);
    }
}
