/*
 * Base for controllers that hold an ISession and pass informational messages to listeners through
 * the ShowMessage event.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.Controllers
{
    public class CoreControllerBase
    {
        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        protected CoreControllerBase(ISession session)
        {
            Session = session;
        }

        public ISession Session { get; protected set; }

        /// <summary>
        /// Always sends the Information type, and nothing happens when no handler is subscribed.
        /// </summary>
        protected void RaiseShowMessage(string title, string message)
        {            
            ShowMessage?.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Information, title, message));
        }
    }
}
