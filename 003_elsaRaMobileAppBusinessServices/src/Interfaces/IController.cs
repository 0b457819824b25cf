/*
 * Declares the base controller lifecycle: Initialize, Reset, a form-state raise and a ShowMessage
 * event.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IController
{
    event EventHandler<ShowMessageEventArgs> ShowMessage;
    void Initialize();
    void Reset();
    void RaiseFormStateChanged();
}
