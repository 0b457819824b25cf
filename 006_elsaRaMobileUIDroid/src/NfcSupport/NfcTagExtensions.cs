namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using System;
    using System.Linq;

    using Android.Nfc;
    using Android.Nfc.Tech;

    using Encoding = System.Text.Encoding;
    using Exception = System.Exception;

    /// <summary>
    /// Extension methods for the NFC Tag
    /// </summary>
    internal static class NfcTagExtensions
    {
        /// <summary>
        /// Tries the get text.
        /// </summary>
        /// <param name="tag">The NFC tag.</param>
        /// <param name="text">The converted text.</param>
        /// <returns>True if conversion successful.</returns>
        internal static bool TryGetText(this Tag tag, ref string text)
        {
            try
            {
                var ndef = Ndef.Get(tag);
                if (ndef == null)
                {
                    // Tags without NDEF fall back to their ID as hex with the bytes reversed, e.g.
                    // 04 A1 B2 gives "B2A104".
                    var hexNumber = BitConverter.ToString(Enumerable.Reverse(tag.GetId()).ToArray()).Replace("-", string.Empty);
                    if (!string.IsNullOrWhiteSpace(hexNumber))
                    {
                        text = hexNumber;
                        return true;
                    }

                    return false;
                }

                // Uses the message read when the tag was discovered, so there is no further I/O
                // with the tag.
                var message = ndef.CachedNdefMessage;
                if (message == null)
                {
                    return false;
                }

                // Only the first record is read; any later records are ignored.
                var firstRecord = message.GetRecords().First();
                if (firstRecord == null)
                {
                    return false;
                }

                text = ReadText(firstRecord);
                return true;
            }
            catch (Exception)
            {
                // On any failure the text is set to null, not left unchanged.
                text = null;
            }

            return false;
        }

        /// <summary>
        /// Reads the text from the tag.
        /// </summary>
        /// <param name="record">The NFC device record.</param>
        /// <returns>The text contents</returns>
        private static string ReadText(NdefRecord record)
        {
            byte[] payload = record.GetPayload();
            // An empty payload gives empty text instead of an out-of-range read.
            if (!payload.Any())
            {
                return string.Empty;
            }

            // Get the Language Code
            int languageCodeLength = payload[0] & 0x3f;

            // Get the Text
            int payloadLength = payload.Length - languageCodeLength - 1;

            // Bit 7 of the status byte selects UTF-8 when clear and UTF-16 when set.
            var encoding = (payload[0] & 0x80) == 0 ? Encoding.UTF8 : Encoding.Unicode;

            // Skips the status byte and language code, e.g. a 10-byte payload with a 2-byte code
            // gives 7 bytes of text from offset 3.
            return encoding.GetString(payload, 1 + languageCodeLength, payloadLength);
        }
    }
}
