/*
 * Drives the mobile login screen. It loads saved login settings from the local AppDB into a form
 * state, validates the form, starts a Session against a web service address built from the server
 * field, and saves the settings after a successful login. Other methods reuse the same address
 * building to ping the server, run diagnostics, fetch linked URLs and ask whether landscape login
 * is allowed. Initialize must run before AllowLandscapeLogin, CheckServerChanged or a successful
 * Login, since they read settings, state and appDb, which only Initialize sets. A login refused
 * because the user is already logged in elsewhere keeps that session id so LogoutUser can end it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.Database;
using elsaRa.Mobile.Core.FormState;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.MobileWorkingService;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using Newtonsoft.Json;
using LinkedURL = elsaRa.Mobile.CommonData.Models.LinkedURL;
using Resources=elsaRa.Mobile.Common.Resources.Strings;

namespace elsaRa.Mobile.Core.Controllers
{
    public class LoginController
    {
        public LoginController(string versionNumber)
        {
            // Passed to every Session that Login creates.
            this.versionNumber = versionNumber;
        }

        private readonly string versionNumber;
        private AppDB appDb;
        private LoginSettings settings;
        private LoginFormState state;
        /// <summary>
        /// Counts server-change prompts: CheckServerChanged reports a change only while this is
        /// zero, and ClearTracker resets it.
        /// </summary>
        private int tracker;
        /// <summary>
        /// Substring searched for in the session's failure message to detect a login already active
        /// on another device.
        /// </summary>
        private const string INVALID_LOGGEDIN = "User is already logged in to Device ";
        public string message;
        public Session session;
        /// <summary>
        /// Session id of a login refused because the user is already logged in elsewhere. It stays
        /// empty until then, and LogoutUser returns false while it is blank.
        /// </summary>
        public string loggedInSessionId = string.Empty;
        private string deviceId;
        List<UserLicence> licences;

        /// <summary>
        /// Creates a fresh AppDB and copies the stored settings into a new form state. That state
        /// is kept for AllowLandscapeLogin.
        /// </summary>
        public LoginFormState Initialize()
        {
            SetupAppDB();
            settings = appDb.LoadLoginSettings();
            this.state = new LoginFormState
            {
                Username = settings.LoginUsername,
                Password = settings.LoginPassword,
                SavePassword = settings.LoginSavePassword,
                Server = settings.LoginServer,
                Depot = settings.LoginDepot,
                AllowLandscapeLogin = settings.AllowLandscapeLogin
            };
            return this.state;
        }

        public bool Login(LoginFormState form, Action<string> updateProgress, Action<string> showError)
        {
            // Failed validation returns false without contacting the server and leaves the reason
            // in form.Message. Validation also upper-cases Depot, so "ab1" reaches the session and
            // the saved settings as "AB1".
            updateProgress(Resources.Validating);

            if (!ValidateForm(form))
            {
                return false;
            }

            // A new Session is made for each attempt, and Start fills message by ref.
            session = new Session(versionNumber);
            var success = session.Start(MakeServerPath(form.Server), form.Username, form.Password, form.SavePassword,
                form.Depot, form.WorkOffline, form.DeviceId, ref message, updateProgress, showError, form.ElsaRaVersionNumber, form.IPAddress);

            if (success)
            {
                // Settings are saved only after a successful start, so a failed attempt leaves the
                // stored values unchanged.
                SaveSettings(form.Server, form.Username, form.Password, form.SavePassword, form.Depot);
                form.Session = session;
                // The people lookup runs only when the session is both online and an office
                // session.
                if (session.Online && session.IsOffice)
                    GetHumanResourceDetails(session);
            }
            else
            {
                if (!string.IsNullOrEmpty(this.message))
                {
                    // When the user is already logged in elsewhere, form.Message gets the
                    // session's device id instead of the error text, and the session id is kept
                    // for LogoutUser.
                    if (this.message.Contains(INVALID_LOGGEDIN))
                    {
                        this.loggedInSessionId = session.SessionId;
                        form.Message = session.DeviceId;
                        return success;
                    }
                }
                form.Message = this.message;
                
            }
            return success;
        }

        /// <summary>
        /// Message becomes the success text whenever Ping returns without an exception, and the
        /// failure text when any exception is thrown. The return value is Ping's own result.
        /// </summary>
        public bool TestConnection(LoginFormState formState)
        {
            var uploaded = false;
            try
            {
                if (string.IsNullOrEmpty(formState.Server))
                {
                    formState.Message = Resources.ServerRequired;
                }
                else
                {
                    var masterServerPath = MakeServerPath(formState.Server);
                    var webService = new ElsaRaWebService { Url = masterServerPath };
                    uploaded = webService.Ping();
                    formState.Message = Resources.TestSuccess;
                }
            }
            catch (Exception)
            {
                formState.Message = Resources.TestFail;
            }

            return uploaded;
        }

        /// <summary>
        /// Prefers the value captured in state by Initialize. Otherwise it asks the server and
        /// caches the answer in settings, without writing it to the database. A blank saved server
        /// or any exception yields false.
        /// </summary>
        public bool AllowLandscapeLogin()
        {
            if (state.AllowLandscapeLogin.HasValue)
                return state.AllowLandscapeLogin.Value;

            if (string.IsNullOrWhiteSpace(settings.LoginServer))
                return false;

            var masterServerPath = MakeServerPath(settings.LoginServer);
            var webService = new ElsaRaWebService { Url = masterServerPath };

            try
            {
                settings.AllowLandscapeLogin = webService.AllowLandscapeLogin(); ;
                return settings.AllowLandscapeLogin.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks username, password, depot and server in that order and stops at the first missing
        /// one.
        /// </summary>
        private bool ValidateForm(LoginFormState form)
        {
            if (string.IsNullOrEmpty(form.Username))
            {
                form.Message = Resources.UsernameRequired;
                return false;
            }

            if (string.IsNullOrEmpty(form.Password))
            {
                form.Message = Resources.PasswordRequired;
                return false;
            }

            if (string.IsNullOrEmpty(form.Depot))
            {
                form.Message = Resources.DepotRequired;
                return false;
            }

            if (string.IsNullOrEmpty(form.Server))
            {
                form.Message = Resources.ServerRequired;
                return false;
            }
            form.Depot = form.Depot.ToUpper();
            return true;
        }

        private string MakeServerPath(string path)
        {
            if (!path.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                path = "http://" + path;

            if (!path.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase))
            {
                if (!path.EndsWith("/"))
                    path = path = path + "/";

                path = path = path + "elsaRaWebService.asmx";
            }

            return path;
        }

        private void SetupAppDB()
        {
            appDb = new AppDB();
        }

        private void SaveSettings(string server, string username, string password, bool savePassword, string depot)
        {
            // The password is stored only when savePassword is set; otherwise it is cleared.
            settings.LoginUsername = username;
            settings.LoginSavePassword = savePassword;

            if (savePassword)
                settings.LoginPassword = password;
            else
                settings.LoginPassword = string.Empty;

            settings.LoginDepot = depot;
            settings.LoginServer = server;
            appDb.Save(settings);
        }
        
        /// <summary>
        /// Returns true only the first time the form's server differs from the saved one since the
        /// tracker was last cleared. It returns false when no server is saved. The comparison is
        /// case-sensitive, and state.Server must not be null.
        /// </summary>
        public bool CheckServerChanged(LoginFormState state)
        {
            if (string.IsNullOrWhiteSpace(settings.LoginServer))
                return false;

            if (!state.Server.Equals(settings.LoginServer))
            {
                if (tracker == 0)
                {
                    tracker++;
                    return true;
                }
            }

            return false;
        }

        public void ClearTracker()
        {
            tracker = 0;
        }
        
        private void GetHumanResourceDetails(Session session)
        {

            // Asks the server for the people matching the username. The first entry becomes the
            // user's details and is saved to the session's local database. Nothing changes when
            // the transaction fails or the list is empty.
            var result = session.ExecuteTransaction<string>(TransactionType.GetPeople, session.Userlicence.Username);

            if (result.Success)
            {
                var humanResources = JsonConvert.DeserializeObject<List<HumanResource>>(result.DataString);
                if (humanResources.Any())
                {
                    session.Userlicence.HumanResourceDetails = humanResources[0];

                    session.DBData.Save(new HumanResourceModel
                    {
                        Code = humanResources[0].Code,
                        Name = humanResources[0].Name,
                        UserName = session.Userlicence.Username
                    });

                }
            }
        }

        /// <summary>
        /// A null session sends a null id. An unsuccessful call, or a missing list, gives an empty
        /// list.
        /// </summary>
        public List<LinkedURL> DownLoadLinkedURLs(Session session, string masterServer)
        {
            var masterServerPath = MakeServerPath(masterServer);
            var webService = new ElsaRaWebService { Url = masterServerPath };

            var linkedURLs = webService.GetLinkedURLs(session?.SessionId);

            if (linkedURLs.Success && linkedURLs.linkedURLs != null)
                return linkedURLs.linkedURLs.Select(result => new LinkedURL {Name = result.Name, URL = result.URL}).ToList();

            return new List<LinkedURL>();
        }

        /// <summary>
        /// Parses the diagnostics JSON. Any item with HasTestPassed false fails the whole run, and
        /// any exception sets the failure text and returns false.
        /// </summary>
        public bool RunWebServiceDiagnosticsTests(LoginFormState formState)
        {
            var success = false;
            try
            {
                if (string.IsNullOrEmpty(formState.Server))
                {
                    formState.Message = Resources.ServerRequired;
                }
                else
                {
                    var masterServerPath = MakeServerPath(formState.Server);
                    var webService = new ElsaRaWebService {Url = masterServerPath};
                    var result = webService.RunWebServiceDiagnostics();

                    var deserializedResult = JsonConvert.DeserializeObject<List<DiagnosticsTestResultItem>>(result);

                    if (deserializedResult.Any(a => a.HasTestPassed == false))
                    {
                        formState.Message = Resources.DiagnosticsTestFailure;
                        return false;
                    }

                    formState.Message = Resources.Success;
                    success = true;
                }
            }
            catch (Exception)
            {
                formState.Message = Resources.TestFail;
            }

            return success;
        }

        /// <summary>
        /// True only when Login recorded a blocked session id and the current session's Logoff for
        /// that id succeeds.
        /// </summary>
        public bool LogoutUser(LoginFormState form)
        {
            return (!string.IsNullOrWhiteSpace(this.loggedInSessionId) &&
                    session.Logoff(this.loggedInSessionId));
        }

    }
}
