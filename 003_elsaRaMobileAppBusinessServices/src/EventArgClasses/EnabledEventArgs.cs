/*
 * Carries one read-only flag, set in the constructor, saying whether something is enabled.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class EnabledEventArgs : EventArgs
    {
        public bool Enabled { get; }

        public EnabledEventArgs(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
