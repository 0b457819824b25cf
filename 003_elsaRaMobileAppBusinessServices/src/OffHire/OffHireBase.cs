using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.Common;
using NLog;

namespace elsaRa.Mobile.AppBusinessServices.OffHire
{
    /// <summary>
    /// Abstract base class for Off-hire operations and their related UI interactions - used for a base to facilitate re-use of 
    /// UI elements and helper methods accross multiple interfaces. Also helps provide a familiar structure when adding further interfaces
    /// in future phases of development (i.e. bulk off-hire)
    /// </summary>
    public abstract class OffHireBase
    {
        /// <summary>
        /// Shared lock object used to serialise refreshing items across off-hire screens.
        /// </summary>
        public object refreshItemLock = new object();
    }
}
