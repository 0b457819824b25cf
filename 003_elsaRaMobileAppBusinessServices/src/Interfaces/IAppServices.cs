/*
 * Session services: combines the database, transaction and settings managers with device,
 * connectivity, location and login details. It also gives a try-pattern lookup of the location as
 * address lines.
 */
using elsaRa.Mobile.CommonData.Interfaces;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces
{
    public interface IAppServices : IInternalDatabaseWrapper, ITransactionManager, ISettingsManager
    {
        string DeviceId { get; set; }
        bool Online { get; }
        Location Location { get; }
        string CXKey { get; set; }
        string CXBaseURL { get; set; }
        /// <summary>
        /// Username on mobile login screen.
        /// </summary>
        string UsernameForLogon { get; set; }
        bool TryGetLocationAsAddress(out List<string> addressLines);
    }
}
