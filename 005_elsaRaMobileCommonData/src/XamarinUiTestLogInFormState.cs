/*
 * Values entered on the login form during UI tests.
 */
namespace elsaRa.Mobile.CommonData
{
    public class XamarinUiTestLogInFormState
    {
        public string WebServer { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string Depot { get; set; }
    }
}
