using System;

namespace elsaRa.Mobile.Common.Support
{
    /// <summary>
    /// The licence enable string a user licence carries. No key format is read from it: every
    /// enable string reads as expired, whatever its text, so its expiry date is the earliest date.
    /// </summary>
    public class MobileEnableString
    {
        public MobileEnableString(string enableString)
        {
            EnableString = enableString;
        }

        public string EnableString { get; }

        public DateTime ExpiryDate => DateTime.MinValue;
    }
}
