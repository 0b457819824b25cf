using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    /// <summary>
    /// Raised when supplier recalls are found, with the postback to continue afterwards.
    /// </summary>
    public class SupplierRecallsFoundEventArgs : EventArgs
    {
        public SupplierRecallsFoundEventArgs(SupplierRecallWarningPostBack postBack)
        {
            PostBack = postBack;
        }

        public SupplierRecallWarningPostBack PostBack { get; set; }
    }
}
