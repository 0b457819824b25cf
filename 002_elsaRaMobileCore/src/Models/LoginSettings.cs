/*
 * Stores the values saved from the login form (username, password, server, depot and whether to
 * keep the password) plus an optional landscape setting that stays null until set.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
    public class LoginSettings : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        public LoginSettings() { }

        [Collation("nocase")]
        public string LoginUsername { get; set; }
        
        [Collation("nocase")]
        public string LoginPassword { get; set; }
        
        public bool LoginSavePassword { get; set; }
        
        [Collation("nocase")]
        public string LoginServer { get; set; }
        
        public string LoginDepot { get; set; }

        public bool? AllowLandscapeLogin { get; set; }
    }
}
