/*
 * Mutable holder for the login form's entered credentials, depot and server, save-password and
 * offline choices, a message, the resulting Session and device details.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.Core.FormState
{
    public class LoginFormState
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public bool SavePassword { get; set; }

        public string Depot { get; set; }

        public string Server { get; set; }

        public string Message { get; set; }

        public bool WorkOffline { get; set; }

        public Session Session { get; set; }

        public string DeviceId { get; set; }

        /// <summary>
        /// Nullable, so readers must handle a third, unset state as well as true and false.
        /// </summary>
        public bool? AllowLandscapeLogin { get; set; }

        public string ElsaRaVersionNumber { get; set; }

        public string IPAddress { get; set; }
    }
}
