/*
 * Base for controllers that keep an app session and pass warnings to the UI through ShowMessage,
 * which subclasses raise with a title and text.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;

namespace elsaRa.Mobile.AppBusinessServices
{
    public abstract class ControllerBase
    {
        protected ControllerBase(IAppServices session)
        {
            Session = session;
        }

        public IAppServices Session { get; protected set; }

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        protected void RaiseShowMessage(string title, string message)
        {
            // Always sent as a warning; with no subscribers nothing happens.
            ShowMessage?.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, title, message));
        }
    }
}
