/*
 * Declares settable objects for application, licence, system, mobile and corporate options. It
 * also declares read-only depot, corporate, office and server culture values.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface ISettingsManager
{
    AppSettings AppSettings { get; set; }
    UserLicence Userlicence { get; set; }
    SystemOptions SystemOptions { get; set; }
    MobileSystemOptions MobileSystemOptions { get; set; }
    ElsaRaUserOptionsCorporate ElsaRaUserOptionsCorporate { get; set; }
    string Depot { get; }
    bool IsCorporate { get; }
    bool IsOffice { get; }
    string ServerCulture { get; }
}
