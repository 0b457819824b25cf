/*
 * Message event types that share a MessageType from an abstract base. One carries free title and
 * message text. Another carries an enum value as the message. The delegate variant adds an action
 * for yes and an optional action for no.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ShowMessageEventArgs : ShowMessageEventArgsBase
    {
        public ShowMessageEventArgs(MessageType type, string title, string message) : base(type)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// T is limited to enum types, so the message is one member of a fixed set rather than free
    /// text.
    /// </summary>
    public class ShowMessageEnumEventArgs<T> : ShowMessageEventArgsBase where T : Enum
    {
        public T Message { get; set; }

        public ShowMessageEnumEventArgs(MessageType type, T message) : base(type)
        {
            Message = message;
        }
    }

    public class DelegateMessageEnumEventArgs<T> : ShowMessageEnumEventArgs<T> where T : Enum
    {
        public Action YesListener { get; }
        public Action NoListener { get; }

        /// <summary>
        /// noListener defaults to null, so a caller may give only the yes action, and NoListener is
        /// then null.
        /// </summary>
        public DelegateMessageEnumEventArgs(MessageType type, T message, Action yesListener, Action noListener = null)
            : base(type, message)
        {
            YesListener = yesListener;
            NoListener = noListener;
        }
    }

    public abstract class ShowMessageEventArgsBase : EventArgs
    {
        protected ShowMessageEventArgsBase(MessageType type)
        {
            Type = type;
        }

        public MessageType Type { get; set; }

        public enum MessageType
        {
            Information,
            Warning,
            Error,
            Question,
            Validation,
            Confirm,
            Save
        }
    }
}
