/*
 * Fills an about-screen form state once, at construction, from the session's server, user, depot
 * and service version, plus this assembly's version and a product label.
 */
using System.Reflection;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.FormState;

namespace elsaRa.Mobile.Core.Controllers
{
    public class AboutController
    {
        private Session session;

        public AboutController(Session session, AboutFormState formState)
        {
            this.session = session;

            formState.Server = session.Server;
            formState.Username = session.Userlicence.Username;
            formState.Depot = session.Depot;
            formState.ServiceVersion = session.ServiceVersion;
            formState.AppVersion = GetAppVersion();

            // Only the Corporate product type gets the Corporate label; any other value falls back
            // to Office.
            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
            {
                formState.ProductType = Strings.Corporate;
            }
            else
            {
                formState.ProductType = Strings.Office;
            }
        }

        private string GetAppVersion()
        {
            return new AssemblyName(Assembly.GetAssembly(typeof(AboutController)).FullName).Version.ToString();
        }
    }
}
