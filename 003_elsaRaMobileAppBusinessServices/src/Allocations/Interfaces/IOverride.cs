/*
 * Signals that an override is requested, passing OverrideEventArgs.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IOverride
    {
        event EventHandler<OverrideEventArgs> OverrideRequested;
    }
}
