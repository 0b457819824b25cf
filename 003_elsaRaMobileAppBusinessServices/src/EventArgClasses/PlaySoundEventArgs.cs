/*
 * Tells a listener which SoundType to play. The value is set in the constructor.
 */
using elsaRa.Mobile.AppBusinessServices.Constants;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class PlaySoundEventArgs : EventArgs
    {
        public PlaySoundEventArgs(SoundType soundType)
        {
            SoundType = soundType;
        }

        public SoundType SoundType { get; set; }
    }
}
