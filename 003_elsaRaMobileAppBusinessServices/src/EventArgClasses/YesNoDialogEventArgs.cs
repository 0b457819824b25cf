/*
 * Holds the actions for a dialog's yes and no answers. Both are required, and the constructor
 * throws ArgumentNullException if either is null.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class YesNoDialogEventArgs : EventArgs
    {
        public Action YesHandler { get; }
        public Action NoHandler { get; }

        public YesNoDialogEventArgs(Action yesHandler, Action noHandler)
        {
            YesHandler = yesHandler ?? throw new ArgumentNullException(nameof(yesHandler));
            NoHandler = noHandler ?? throw new ArgumentNullException(nameof(noHandler));
        }
    }
}
