/*
 * Keeps one user's connection to the rental back-office web service and the two local databases
 * behind it. Start logs in either against the server or, when working offline, against licences
 * stored by an earlier online login. An online login then downloads licences, options, depots and
 * groups into the data database. ExecuteTransaction overloads send legacy or JSON transactions,
 * turn null or failed responses into failed results, and raise the failure events. Other methods
 * queue transactions locally or query that queue. WebService, DBApp, DBData, SessionId, Online and
 * AppSettings are shared by nearly every method, so Start or WakeUpSession must run before
 * transactions or database calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.Common.Support;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.ErrorManagement;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.Database;
using elsaRa.Mobile.Core.Demo;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResult = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResult;
using Newtonsoft.Json;
using SQLite;
using JSONResult = elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses.JSONResult;
using ParameterEnums = elsaRa.Mobile.CommonData.Enums;
using Resources = elsaRa.Mobile.Common.Resources;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;

namespace elsaRa.Mobile.Core
{
    /// <summary>
    /// One object serves as session, database wrapper, transaction manager and settings manager for
    /// the app. Callers holding any of those interfaces see the same login state, web service and
    /// database handles.
    /// </summary>
    public class Session : ISession, IAppServices, IInternalDatabaseWrapper, ITransactionManager, ISettingsManager
    {
        #region Constants

        /// <summary>
        /// Warning window for CheckLicenseExpiry. A licence counts as expiring when its expiry date
        /// is less than this many days away. Offline login itself only refuses a licence that has
        /// already expired.
        /// </summary>
        private const int ExpiryDays = 10;

        #endregion

        #region Fields

        /// <summary>
        /// Used only by TryGetLocationAsAddress to turn the current Location into address lines.
        /// </summary>
        private readonly LocationAddressService addressService = new LocationAddressService();
        /// <summary>
        /// Assigned only when an offline login uses the demo username, and kept for the life of the
        /// session.
        /// </summary>
        private DemoSetupHelper demoHelper;

        public List<Transaction> Transcations = new List<Transaction>();

        #endregion

        #region Constructors

        /// <summary>
        /// Stores only the version string. The databases, AppSettings and the web service are
        /// created later by Start, or by WakeUpSession for the databases, so nothing else here
        /// works until one of those runs.
        /// </summary>
        public Session(string versionNumber)
        {
            VersionNumber = versionNumber;
        }

        /// <summary>
        /// Rebuilds the database handles for an existing session, for example one restored from a
        /// SessionBackup, and writes a fresh backup. The app database is created first so
        /// AppSettings is loaded before the data database is built from this session. It does not
        /// create WebService.
        /// </summary>
        public void WakeUpSession()
        {
            // Must come first: it loads AppSettings, which IsCorporate and IsOffice read.
            CreateAppDatabase();
            CreateDbDatabase();
            // Snapshot of the current state. Only JSON-visible members matter, since the database
            // handles are marked JsonIgnore.
            DBApp.FlushSingle(new SessionBackup(this));
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised only from the WebException handlers, and only for errors other than connect
        /// failure, timeout or the network-subsystem-down message. It is always raised right after
        /// TransactionFailedServiceError.
        /// </summary>
        public event EventHandler TransactionFailedLostConnection;

        /// <summary>
        /// Raised when the server returns a failure whose Details differ from the built-in failure
        /// text. Also raised for the WebExceptions described on TransactionFailedLostConnection.
        /// </summary>
        public event EventHandler<ServiceErrorEventArgs> TransactionFailedServiceError;

        /// <summary>
        /// Raised only through RaiseMessagesUpdatedEvent. Subscribers receive this session as
        /// sender and empty EventArgs.
        /// </summary>
        public event EventHandler MessagesUpdated;

        #endregion

        /// <summary>
        /// Carries the error text for TransactionFailedServiceError. TransactionDetails is filled
        /// only by the constructor that takes a Transaction. The JSON path uses the string-only
        /// constructor, so there it stays null.
        /// </summary>
        public class ServiceErrorEventArgs : EventArgs
        {
            /// <summary>
            /// SetDetails walks transaction.Type and transaction.Parameters, so transaction must
            /// not be null here.
            /// </summary>
            public ServiceErrorEventArgs(Transaction transaction, string errorDetails)
            {
                SetDetails(transaction);
                ErrorDetails = errorDetails;
            }

            /// <summary>
            /// Leaves TransactionDetails null, because JSON transactions have no Transaction object
            /// to describe.
            /// </summary>
            public ServiceErrorEventArgs(string errorDetails)
            {
                ErrorDetails = errorDetails;
            }

            public string ErrorDetails { get; }

            public string TransactionDetails { get; private set; }

            /// <summary>
            /// Builds one line for the type, then one "ParameterType: value" line per parameter,
            /// each ended by Environment.NewLine. Example: a GetSystemOptions transaction with
            /// DepotCode "D1" gives "Type: GetSystemOptions" and "DepotCode: D1". A transaction
            /// without parameters gives just the type line.
            /// </summary>
            private void SetDetails(Transaction transaction)
            {
                StringBuilder details = new StringBuilder();

                details.Append("Type: ");
                details.AppendLine(transaction.Type.ToString());

                foreach (Parameter parameter in transaction.Parameters)
                {
                    details.Append(parameter.Type.ToString());
                    details.Append(": ");
                    details.AppendLine(parameter.Value);
                }

                TransactionDetails = details.ToString();
            }
        }

        #region Properties

        // DEPOTCODE
        public string Depot { get; set; }

        /// <summary>
        /// Server, ServiceVersion and EnableString are internal but marked JsonProperty, so
        /// Json.NET still writes them into the session backup. Server and ServiceVersion are set
        /// only by an online login; EnableString is set by both login paths.
        /// </summary>
        [JsonProperty]
        internal string Server { get; set; }
        [JsonProperty]
        internal string ServiceVersion { get; set; }
        [JsonProperty]
        internal MobileEnableString EnableString { get; set; }

        /// <summary>
        /// Set true after an online login attempt and by a successful availability check. Set false
        /// when a transaction cannot reach the server. The Fetch methods and WriteLocation skip
        /// their server calls while it is false.
        /// </summary>
        public bool Online { get; set; }

        /// <summary>
        /// Set only by LoginOffline and never cleared in this class.
        /// </summary>
        public bool LoggedInOffline { get; set; }
        // SESSION
        public MenuAccessDetails MenuAccessDetails { get; set; }

        /// <summary>
        /// Sent with every web call. Online it is the server's session ID; offline it is a new GUID
        /// that is also saved on the stored licence.
        /// </summary>
        public string SessionId { get; set; }
        //END OF SESSION

        public ElsaRaWebService WebService { get; set; }

        /// <summary>
        /// Both database handles are JsonIgnore, so a restored session has none until
        /// CreateAppDatabase and CreateDbDatabase run again.
        /// </summary>
        [JsonIgnore]
        public IInternalDatabase DBApp { get; set; }

        [JsonIgnore]
        public IInternalDatabase DBData { get; set; }

        public AppSettings AppSettings { get; set; }

        /// <summary>
        /// Latched: CheckVersionCompatibility can set it true, and nothing here sets it back to
        /// false.
        /// </summary>
        public bool VersionMismatch { get; set; }

        public SystemOptions SystemOptions { get; set; }

        public MobileSystemOptions MobileSystemOptions { get; set; }

        public ElsaRaUserOptionsCorporate ElsaRaUserOptionsCorporate { get; set; }

        /// <summary>
        /// The private setter is paired with JsonProperty so deserialization can restore the value.
        /// Start replaces it with a new Location on every successful login.
        /// </summary>
        [JsonProperty]
        public Location Location { get; private set; }

        /// <summary>
        /// Reads AppSettings, so it needs CreateAppDatabase to have run. ProductType is written by
        /// LoginServer and saved, so an offline login sees the product of the last online login.
        /// </summary>
        public bool IsCorporate => AppSettings.ProductType == ElsaRaProductVersionEnum.Corporate;

        public bool IsOffice => AppSettings.ProductType == ElsaRaProductVersionEnum.Office;

        /// <summary>
        /// These licence flags are copied from the logon result by LoginServer. An offline login
        /// leaves them unchanged.
        /// </summary>
        public bool HasHopLicense { get; set; }

        public bool HasSopLicense { get; set; }

        public bool HasWopLicense { get; set; }

        public bool HasStockLicense { get; set; }

        public bool HasServiceRepairLicense { get; set; }

        public bool HasSignatureCaptureLicense { get; set; }

        /// <summary>
        ///     Used in transactions that need to determine allocation/offhire ownership amongst other things
        ///     e.g. Used in Transaction 144 - JourneyAllocateGetStockAndContractDetail
        /// </summary>
        public string MobileUsername { get; set; }

        /// <summary>
        ///     This is the same as the login username unless we are using the ADHashedPassword scheme.  We need the login username
        ///     to perform a relogin transaction if necessary
        /// </summary>
        public string UsernameForLogon { get; set; }

        public string VersionNumber { get; set; }

        public string ServerCulture { get; set; }

        public string CXBaseURL { get; set; }

        public string CXKey { get; set; }

        public UserLicence Userlicence { get; set; }

        /// <summary>
        /// Each read builds a new lambda that reads WebService only when invoked. Replacing
        /// WebService therefore affects later transactions, and the property is kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public WebServiceEndpointDelegate<ElsaRaTranResult> LegacyTransactionMethod
        {
            get { return (tran, sessionID) => WebService.DoElsaRaTransaction(tran, sessionID); }
        }

        public string DeviceId { get; set; }

        /// <summary>
        /// Uses the current Location as it stands. Location is replaced on each successful Start.
        /// </summary>
        public bool TryGetLocationAsAddress(out List<string> addressLines)
        {
            return addressService.TryGetLocationAsAddress(Location, out addressLines);
        }

        public bool IsDemo { get; set; }

        public string IPAddress { get; set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Set only by a successful LoginServer; offline logins record their state through
        /// LoggedInOffline instead.
        /// </summary>
        public bool LoggedIn { get; set; }

        /// <summary>
        /// Logs in, loads the session's data, and returns false with message set when login fails.
        /// The app database and web service are created first. Offline, the data database is opened
        /// before the local login so it can read stored licences. Online, the server login runs
        /// first and the data database is opened afterwards, once LoginServer has written
        /// AppSettings.ProductType. Only an online login downloads system data. Both paths then
        /// load options from DBData, delete old completed transactions, save a session backup and
        /// handle errors left from the previous session.
        /// </summary>
        public bool Start(string server, string username, string password, bool savePassword, string depot, bool workOffline, string deviceId, ref string message, Action<string> updateProgress, Action<string> showError, string versionNumber, string ipAddress)
        {
            CreateAppDatabase();
            WebService = new ElsaRaWebService {Url = server};
            
            updateProgress(Resources.Strings.LoggingIn);
            bool result;

            //If we are trying to login with no internet connection
            if (workOffline)
            {
                CreateDbDatabase();

                // ToUpper makes the demo username match in any letter case. The demo data is set
                // up before LoginOffline, so whatever the helper writes to DBData is present when
                // the offline checks run.
                if (username.ToUpper() == "IHDEMO")
                {
                    demoHelper =
                        new DemoSetupHelper(this);

                    demoHelper.SetupDemoData();
                    IsDemo = true;
                }
                else
                {
                    IsDemo = false;
                }

                result = LoginOffline(username, password, depot, ref message);
            }
            else
            {
                // Online becomes true even when LoginServer fails, so later Fetch calls treat the
                // server as reachable.
                result = LoginServer(server, username, password, depot, deviceId, ref message, versionNumber, ipAddress);
                CreateDbDatabase();
                Online = true;
            }

            // Recorded before the result check, so a failed login still leaves the device ID set.
            DeviceId = deviceId;

            if (!result)
            {
                return false;
            }

            // The login username and password can be different (ADHashed password scheme)
            username = MobileUsername; // We need to use the mobile username to fetch the licences and the user options etc

            // Only an online login downloads data; the offline path relies on what earlier
            // downloads stored in DBData.
            if (!workOffline)
                DownloadSystemData(updateProgress, showError, username, password);

            // Read after the download so the properties hold the freshly stored copies; offline
            // they hold whatever was stored before.
            SystemOptions = DBData.LoadSingle<SystemOptions>();
            MobileSystemOptions = DBData.LoadSingle<MobileSystemOptions>();
            Location = new Location();

            //After the data has been successfully downloaded
            DeleteOldTransactions();

            // The server-defined timeout replaces the web service default only when the option is
            // switched on; otherwise the default is left in place.
            if (MobileSystemOptions.CustomTransactionTimeout)
                WebService.Timeout = MobileSystemOptions.CustomTransactionTimeoutRate;

            // Saved only after every field is filled, so the backup reflects the finished login.
            DBApp.FlushSingle(new SessionBackup(this));
            // Runs last, once DBData, WebService and the version are all in place for the error
            // handler to use.
            ErrorDatabaseWrapper.HandleErrorsFromPreviousSession(this);

            return true;
        }
        
        /// <summary>
        /// Asynchronous and not awaited, so no result is observed. Local login state such as
        /// LoggedIn and SessionId is left as it was.
        /// </summary>
        public void Logout()
        {
            WebService.LogoffAsync(SessionId);
        }

        // SESSION ######################################################################################
        public bool Logoff(string sessionId)
        {
            var result = WebService.Logoff(sessionId);

            if (result.LoggedOff)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any exception, including a timeout, yields NotAvailable and marks the session offline. A
        /// completed call marks it online whatever availability value the server returns.
        /// </summary>
        public ElsaRaWebServiceAvailEnum CheckServiceAvailable(string sessionId)
        {
            ElsaRaWebServiceAvailEnum result = ElsaRaWebServiceAvailEnum.NotAvailable;

            try
            {
                // Sends the core assembly version from GetVersionNumber and the stored IPAddress
                // alongside the session ID.
                result = WebService.IsAvailable(sessionId, GetVersionNumber(), IPAddress);
                Online = true;
            }
            catch (Exception)
            {
                Online = false;
            }

            return result;
        }

        #endregion

        #region Used in N2 & N3 Versions

        /// <summary>
        /// Shorthand that raises web-service errors and uses the legacy DoElsaRaTransaction
        /// endpoint.
        /// </summary>
        public ElsaRaTranResult ExecuteTransaction(Transaction transaction)
        {
            return ExecuteTransaction(transaction, true, LegacyTransactionMethod);
        }

        /// <summary>
        /// Wraps a local Transaction into an ElsaRaTran and passes it to transactionMethod with
        /// SessionId. A null response is treated as a failed result. When raiseWSErrors is true, a
        /// failure carrying the built-in failure text marks the session offline and logs it; any
        /// other failure raises TransactionFailedServiceError. Web exceptions are logged, mark the
        /// session offline and return a failed result, apart from the thread-abort case handled
        /// below.
        /// </summary>
        public T ExecuteTransaction<T>(Transaction transaction, bool raiseWSErrors,
            WebServiceEndpointDelegate<T> transactionMethod) where T : ElsaRaTranResultBase, new()
        {
            // Builds the result used whenever no usable response exists. Its Details text doubles
            // as the marker that the checks below compare against.
            Func<T> CreateFailedTran = () =>
            {
                var result = new T();
                result.Success = false;
                result.Details = "Failed to obtain result from the Web Service";

                return result;
            };

            // Each call gets a new GUID ID, and parameters are sent as XML. The type cast between
            // the two TransactionType enums relies on their numeric values matching.
            ElsaRaTran tran = new ElsaRaTran
            {
                ID = Guid.NewGuid().ToString(),
                Data = transaction.Parameters.GetXML(),
                Type = (MobileWorkingService.TransactionType)transaction.Type,
                Data_Binary = transaction.Binary,
            };

            // Stays default(T) until transactionMethod returns, so an exception caught without
            // assigning leaves it unset.
            T result = default(T);
            
            try
            {
                // The null-coalescing step turns a null response into the failed result, which the
                // marker check below then treats as lost contact.
                result = transactionMethod(tran, SessionId) ?? CreateFailedTran();

                // With raiseWSErrors false, a failed response is returned silently: the session is
                // not marked offline and no event fires. WriteLocation relies on this.
                if (!result.Success && raiseWSErrors)
                {
                    // A string match against the failure marker separates the built-in "no
                    // response" result from a genuine server error message.
                    if (result.Details == "Failed to obtain result from the Web Service")
                    {
                        Online = false;
                        ErrorDatabaseWrapper.SaveError(new Exception("Failed to obtain result from the Web Service"),
                            ErrorSource.Source.WebError, VersionNumber);
                    }
                    else
                    {
                        TransactionFailedServiceError?.Invoke(this, new ServiceErrorEventArgs(transaction, result.Details));
                    }
                }
            }
            catch (ThreadAbortException)
            {
                /* DO NOTHING
                 * The Thread Abort is due to the nature of how some transactions work.
                 */
            }
            catch (WebException e)
            {
                // For these three transaction types the abort message is expected, so a failed
                // result is returned at once. The session is not marked offline and nothing is
                // logged. Other types with the same message fall through to the general handling.
                if (e.Message.Contains("Thread was being aborted."))
                {
                    //GetAllocationItem transactions do not send any data. They just grab the data currently in the DB store the results and then cancel.
                    //As a result the thread will always abort.
                    if (tran.Type == MobileWorkingService.TransactionType.GetAllocationItems ||
                        tran.Type == MobileWorkingService.TransactionType.GetContractDetails ||
                        tran.Type == MobileWorkingService.TransactionType.SearchForAllocationDepotTransferByTransNo)
                    {
                        result = CreateFailedTran();
                        return result;
                    }
                }

                // From here on, every web exception is logged and marks the session offline.
                Online = false;
                ErrorDatabaseWrapper.SaveError(e, ErrorSource.Source.WebError, VersionNumber);
                result = CreateFailedTran();

                // Connect failures, timeouts and the network-down message are treated as plain
                // loss of signal and raise no events. Any other web exception raises both failure
                // events, service error first.
                if ((e.Status != WebExceptionStatus.ConnectFailure) && (e.Status != WebExceptionStatus.Timeout) &&
                    (e.Message != "Unable to read data from the transport connection: Network subsystem is down."))
                {
                    TransactionFailedServiceError?.Invoke(this, new ServiceErrorEventArgs(transaction, e.ToString()));
                    TransactionFailedLostConnection?.Invoke(this, new EventArgs());
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Runs a JSON transaction and deserializes DataString into TResult. On failure results is
        /// null and false is returned. The inner call has already logged the failure or raised its
        /// events.
        /// </summary>
        public bool TryGetJSonResults<TResult, TInput>(TransactionType type, TInput parameters, out TResult results) where TResult : class
        {
            var result = ExecuteTransaction(type, parameters);

            if (!result.Success)
            {
                results = null;
                return false;
            }

            results = JsonConvert.DeserializeObject<TResult>(result.DataString);
            return true;
        }

        /// <summary>
        /// Sends a JSON transaction by numeric type. A string parameter is sent as-is, and any
        /// other value is serialized with Json.NET, so null is sent as the text "null". An empty or
        /// whitespace response becomes the built-in failed result. Failures are always reported;
        /// this overload has no raiseWSErrors switch. Only WebException is caught, so other
        /// exceptions reach the caller.
        /// </summary>
        public JSONResult ExecuteTransaction<TParam>(TransactionType type, TParam parameters)
        {
            Func<JSONResult> CreateFailedTran = () =>
            {
                var result = new JSONResult();
                result.Success = false;
                result.Details = "Failed to obtain result from the Web Service";

                return result;
            };

            try
            {
                // Lets callers pass JSON they built themselves without it being serialized a
                // second time into a quoted string.
                var paramString = parameters is string
                    ? parameters as string
                    : JsonConvert.SerializeObject(parameters);

                var transactionJsonResult = WebService.DoElsaRaJSONTransaction((int) type, paramString, SessionId);

                // A blank reply is turned into the failure marker, so it is handled below as lost
                // contact rather than as a server error.
                var result = string.IsNullOrWhiteSpace(transactionJsonResult)
                    ? CreateFailedTran()
                    : (JSONResult) JsonConvert.DeserializeObject<JSONResult>(transactionJsonResult);

                if (!result.Success)
                {
                    if (result.Details == "Failed to obtain result from the Web Service")
                    {
                        Online = false;
                        ErrorDatabaseWrapper.SaveError(new Exception("Failed to obtain result from the Web Service"),
                            ErrorSource.Source.WebError, VersionNumber);
                    }
                    else
                    {
                        // Uses the string-only arguments, since no Transaction exists here.
                        // TransactionDetails is therefore null for JSON failures.
                        TransactionFailedServiceError?.Invoke(this, new ServiceErrorEventArgs(result.Details));
                    }
                }

                return result;
            }
            catch (WebException e)
            {
                // Unlike the legacy path, there is no thread-abort exemption here: every
                // WebException logs the error and marks the session offline.
                Online = false;
                ErrorDatabaseWrapper.SaveError(e, ErrorSource.Source.WebError, VersionNumber);

                if ((e.Status != WebExceptionStatus.ConnectFailure) && (e.Status != WebExceptionStatus.Timeout) &&
                    (e.Message !=
                     "Unable to read data from the transport connection: Network subsystem is down."))
                {
                    TransactionFailedServiceError?.Invoke(this, new ServiceErrorEventArgs(e.ToString()));
                    TransactionFailedLostConnection?.Invoke(this, new EventArgs());
                }

                return CreateFailedTran();
            }
        }

        #region App DB Methods

        /// <summary>
        /// Counts stored push messages addressed to the licensed user whose status has numeric
        /// value 0 or 1. Userlicence must be set, which happens on either kind of login.
        /// </summary>
        public int CountUnreadMessages()
        {
            return
                DBData.GetTable<PushMessage>()
                    .Where(m => ((int) m.Status == 0 || (int) m.Status == 1) && m.To == Userlicence.Username)
                    .Count();
        }

        /// <summary>
        /// Returns true, with a formatted message, when the licence expires within ExpiryDays or
        /// has already expired. The enable string is parsed again from Userlicence on each call
        /// rather than taken from the EnableString property.
        /// </summary>
        public bool CheckLicenseExpiry(out string message)
        {
            var enableString = new MobileEnableString(Userlicence.EnableString);
            bool hasExpired = false;
            message = string.Empty;

            // Example: expiry 5 days ahead means now plus 10 days is past it, so the method
            // returns true. Expiry 15 days ahead returns false.
            if (DateTime.Now.AddDays(ExpiryDays) > enableString.ExpiryDate)
            {
                hasExpired = true;
                message = string.Format(Resources.Strings.LicenseExpiryMessage,
                    enableString.ExpiryDate.ToShortDateString());
            }

            return hasExpired;
        }


        /// <summary>
        /// Updates the user's location for tracking purposes.
        /// </summary>
        /// <param name="longitude">Longitude of the user</param>
        /// <param name="latitude">Latitude of the user</param>
        /// <param name="writeToDb">Sends the location to the server if true</param>
        public void UpdateLocation(double longitude, double latitude, bool writeToDb)
        {
            // The local position is always updated; sending to the server is optional and further
            // restricted inside WriteLocation.
            Location.UpdateLocation(longitude, latitude);

            if (writeToDb)
            {
                WriteLocation(longitude, latitude);
            }
        }

        /// <summary>
        /// True when at least one locally queued transaction has Failed status, whatever its type.
        /// </summary>
        public bool CheckTransactionErrors()
        {
            return DBData.GetTable<Transaction>().Any(x => x.Status == Transaction.StatusEnum.Failed);
        }

        public void RaiseMessagesUpdatedEvent()
        {
            MessagesUpdated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// An Id of 0 marks a transaction that has never been stored. It is saved first so the
        /// database gives it an Id, and each parameter is then linked to that Id and saved. An
        /// already stored transaction only has Executable set and is saved again; its parameters
        /// are not rewritten.
        /// </summary>
        public void SaveTransaction(Transaction transaction)
        {
            if (transaction.Id == 0)
            {
                DBData.Save(transaction);

                foreach (Parameter param in transaction.Parameters)
                {
                    param.TransactionId = transaction.Id;
                    param.Save(this);
                }
            }

            // Executable is set only after the parameters are stored, and the second Save persists
            // the flag.
            transaction.Executable = true;
            DBData.Save(transaction);
        }

        /// <summary>
        /// Unlike the one-argument overload, this does not check Id. Every call saves the
        /// transaction and all its parameters again, then sets Executable from execute.
        /// </summary>
        public void SaveTransaction(Transaction transaction, bool execute)
        {
            DBData.Save(transaction);

            foreach (Parameter param in transaction.Parameters)
            {
                param.TransactionId = transaction.Id;
                param.Save(this);
            }

            transaction.Executable = execute;
            DBData.Save(transaction);
        }

        /// <summary>
        /// Packs input as JSON into a single JsonData parameter and queues it as an executable
        /// transaction through the one-argument overload.
        /// </summary>
        public void SaveTransaction<T>(TransactionType type, T input)
        {
            var transactParams = JsonConvert.SerializeObject(input);

            var scanTransaction = new Transaction(type);
            scanTransaction.Parameters.Add(ParameterEnums.ParameterType.JsonData, transactParams);
            SaveTransaction(scanTransaction);
        }

        /// <summary>
        /// True when any stored transaction of the given type, whatever its status, has a parameter
        /// of the given type with exactly this value. Matching transaction IDs are loaded into
        /// memory first, and the parameter table is then searched for them. Enums are compared
        /// through their int values.
        /// </summary>
        public bool CheckTransactionExists(TransactionType transactionType, ParameterEnums.ParameterType parameterType, string value)
        {
            var transactionIds =
                DBData.GetTable<Transaction>()
                    .Where(t => (int) t.Type == (int) transactionType)
                    .ToList()
                    .Select(x => x.Id)
                    .ToList();

            return DBData.GetTable<Parameter>()
                .Where(p => transactionIds.Contains(p.TransactionId) && (int) p.Type == (int) parameterType &&
                            p.Value == value)
                .Any();
        }

        /// <summary>
        /// Same two-step search as CheckTransactionExists, but transactions with Complete status
        /// are left out. A finished transaction therefore no longer counts as pending.
        /// </summary>
        public bool IsTransactionPending(TransactionType transactionType, ParameterEnums.ParameterType parameterType, string value)
        {
            var transactionIds =
                DBData.GetTable<Transaction>()
                    .Where(t => (int) t.Type == (int) transactionType && t.Status != Transaction.StatusEnum.Complete)
                    .ToList()
                    .Select(x => x.Id)
                    .ToList();

            return DBData.GetTable<Parameter>()
                .Where(p => transactionIds.Contains(p.TransactionId) && (int) p.Type == (int) parameterType &&
                            p.Value == value)
                .Any();
        }

        /// <summary>
        /// Every key must match, but each key is checked on its own, so different transactions may
        /// satisfy different keys. An empty dictionary returns true.
        /// </summary>
        internal bool CheckTransactionExists(TransactionType transactionType, Dictionary<ParameterEnums.ParameterType, string> values)
        {
            foreach (ParameterEnums.ParameterType type in values.Keys)
            {
                if (!CheckTransactionExists(transactionType, type, values[type]))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called only after a successful online login, with the mobile username. Licences come
        /// first because Userlicence is read by the menu lookup, the user options fetch and
        /// FetchDepotAccess. FetchSystemOptions runs before the colour palette check because that
        /// check reads SystemOptions. Several fetches send Depot, which LoginServer set.
        /// </summary>
        private void DownloadSystemData(Action<string> updateProgress, Action<string> showError,
            string username, string password)
        {
            updateProgress(Resources.Strings.DownloadingLicences);

            // Matches the username ignoring case. The menu lookup below reads
            // Userlicence.GroupName, so it needs this match to be found.
            Userlicence = FetchLicences(username, password)
                .FirstOrDefault(x => x.Username.Equals(username, StringComparison.CurrentCultureIgnoreCase));

            // Menu access set up for the user's group wins, and the user's own entry is the
            // fallback. ToList loads the table so the culture-aware comparison runs in memory. The
            // table was just refreshed from the licences by FetchLicences.
            MenuAccessDetails = DBData.GetTable<MenuAccessDetails>().ToList()
                                    .FirstOrDefault(a => a.MobileUsername.Equals(Userlicence.GroupName, StringComparison.CurrentCultureIgnoreCase))
                                ?? DBData.GetTable<MenuAccessDetails>().ToList()
                                    .FirstOrDefault(a => a.MobileUsername.Equals(username, StringComparison.CurrentCultureIgnoreCase));

            // IsCorporate reflects the product type LoginServer just wrote into AppSettings.
            if (IsCorporate)
            {
                updateProgress(Resources.Strings.DownloadingUserOptions);
                FetchJobManagers();
                FetchCXAPIInfo();
                FetchElsaRaUserOptions(showError);
            }

            updateProgress(Resources.Strings.DownloadingMobileOptions);
            FetchMobileSystemOptions();

            updateProgress(Resources.Strings.DownloadingSystemOptions);
            FetchSystemOptions();

            updateProgress(Resources.Strings.DownloadingDepots);
            FetchDepots();

            updateProgress(Resources.Strings.DownloadingDepotAccess);
            FetchDepotAccess();

            updateProgress(Resources.Strings.DownloadingAnalysisGroups);
            FetchAnalysisGroups();

            updateProgress(Resources.Strings.DownloadingContractItemGroups);
            FetchContractItemGroups();

            // Reads the SystemOptions that FetchSystemOptions has just reloaded.
            if (IsCorporate && SystemOptions.UseColourPaletteBasedServicing)
            {
                FetchColourPalette();
            }
        }

        /// <summary>
        /// Opens a new app database handle and reloads AppSettings from it on each call. In-memory
        /// AppSettings changes that were not saved are lost.
        /// </summary>
        public void CreateAppDatabase()
        {
            DBApp = new AppDB();
            AppSettings = DBApp.LoadSingle<AppSettings>();
        }
        
        /// <summary>
        /// The data database is created with this session and then initialised. Init must run
        /// before any table is read.
        /// </summary>
        private void CreateDbDatabase()
        {
            DBData = DataDB.GetProductSpecificInstance(this);
            DBData.Init();
        }

        /// <summary>
        /// First tries the hashed password. If the server answers with ErrMessage "ADHashed", it
        /// retries with the plain password and the last flag false. On success it copies the
        /// session ID, depot, licences, usernames, culture, product type and enable string, saves
        /// AppSettings and returns true. On failure it sets message and returns false.
        /// </summary>
        private bool LoginServer(string url, string username, string password, string depot, string deviceId,
            ref string message, string versionNumber, string ipAddress)
        {
            var logonResult = WebService.Logon(username,
                PasswordManagement.GetHashedPassword(password, false), deviceId, depot, versionNumber, ipAddress, true);

            if (logonResult.ErrMessage == "ADHashed")
            {
                logonResult = WebService.Logon(username, password, deviceId, depot, versionNumber, ipAddress, false);
            }

            // Checked on every logon result, successful or not, so a rejected login can still
            // latch VersionMismatch.
            CheckVersionCompatibility(logonResult);

            if (logonResult.LoggedOn)
            {
                SessionId = logonResult.SessionID;
                Depot = logonResult.Depot;
                Server = url;
                ServiceVersion = logonResult.ApplicationVersionID;

                HasHopLicense = logonResult.LicensedModules.HasHopLicense;
                HasSopLicense = logonResult.LicensedModules.HasSopLicense;
                HasWopLicense = logonResult.LicensedModules.HasWopLicense;
                HasStockLicense = logonResult.LicensedModules.HasStockLicense;
                HasServiceRepairLicense = logonResult.LicensedModules.HasServiceRepairLicense;
                HasSignatureCaptureLicense = logonResult.LicensedModules.HasSignatureCaptureLicense;

                // The server may return a different username from the one typed, and this one is
                // used for later data lookups.
                MobileUsername = logonResult.Username; // We need this for the JourneyAllocateGetStockAndContractDetail transaction
                UsernameForLogon = username; // We need this to perform a relogin transaction
                ServerCulture = logonResult.ServerCulture;

                LoggedIn = logonResult.LoggedOn;

                // Any connection other than Corporate is treated as Office.
                if (logonResult.ConnectedTo == ProductVersionEnum.Corporate)
                {
                    AppSettings.ProductType = ElsaRaProductVersionEnum.Corporate;
                }
                else
                {
                    AppSettings.ProductType = ElsaRaProductVersionEnum.Office;
                }

                EnableString = new MobileEnableString(logonResult.EnableString);

                // Persisting AppSettings keeps the product type for later offline logins, where
                // IsCorporate decides which depot table is checked.
                DBApp.Save(AppSettings);

                return true;
            }

            // The message is returned to the caller through the ref parameter.
            message = logonResult.ErrMessage;
            // SessionId is only set if the user is already logged in so we can reset it back to what it was before
            if (message.Contains("User is already logged in to Device"))
                SessionId = logonResult.SessionID;
            return false;
        }

        /// <summary>
        /// Sets VersionMismatch when the server's application version number differs from the
        /// client's Common.Version value. A match leaves the flag unchanged.
        /// </summary>
        private void CheckVersionCompatibility(ElsaRaLogonResult result)
        {
            if (result.ApplicationVersionNumber != Common.Version.ApplicationVersionNumber)
            {
                VersionMismatch = true;
            }
        }

        /// <summary>
        /// Checks stored data in order: the licence by exact username, then the password, then menu
        /// access, then depot access, then licence expiry. The first failed check sets message and
        /// returns false. On success the licence is marked logged in with a new GUID session ID and
        /// saved, and the session copies the licence, menus, depot and enable string.
        /// </summary>
        private bool LoginOffline(string username, string password, string depotCode, ref string message)
        {
            // Compared with ==, unlike the case-insensitive matches in the online path.
            var userLicense = DBData.GetTable<UserLicence>()
                .Where(
                    x => x.Username == username)
                .FirstOrDefault();

            if (userLicense == null)
            {
                message = Resources.Strings.InvalidUsernamePassword;
                return false;
            }

            // A stored password is accepted in either of two forms: the hash that FetchLicences
            // writes, or CryptoXTEA.Encrypt of the typed password.
            if (userLicense.Password != PasswordManagement.GetHashedPassword(password, false)
                && userLicense.Password != CryptoXTEA.Encrypt(password))
            {
                message = Resources.Strings.InvalidUsernamePassword;
                return false;
            }

            var menuAccessDetails =
                DBData.GetTable<MenuAccessDetails>().ToList()
                    .FirstOrDefault(
                        a => a.MobileUsername.Equals(userLicense.GroupName, StringComparison.CurrentCultureIgnoreCase))
                ??
                DBData.GetTable<MenuAccessDetails>().ToList()
                    .FirstOrDefault(
                        a => a.MobileUsername.Equals(username, StringComparison.CurrentCultureIgnoreCase));

            if (menuAccessDetails == null)
            {
                message = Resources.Strings.MenuAccessNotSetupForUser;
                return false;
            }

            // Corporate needs a DepotAccess row for this user and depot. Office only needs the
            // depot to exist. IsCorporate uses the product type saved by the last online login.
            if (IsCorporate)
            {
                var depotAccess = DBData.GetTable<DepotAccess>().Where(x => x.Username == username &&
                                                                                 x.DepotCode == depotCode)
                    .FirstOrDefault();

                if (depotAccess == null)
                {
                    message = string.Format(Resources.Strings.InvalidDepotAccess, depotCode);
                    return false;
                }
                // The depot code is taken from the matched stored record and then becomes the
                // session's Depot.
                depotCode = depotAccess.DepotCode;
            }
            else
            {
                var depotAccess = DBData.GetTable<Depot>().Where(a => a.Code == depotCode)
                    .FirstOrDefault();

                if (depotAccess == null)
                {
                    message = string.Format(Resources.Strings.InvalidDepotAccess, depotCode);
                    return false;
                }
                depotCode = depotAccess.Code;
            }

            var enableString = new MobileEnableString(userLicense.EnableString);

            // Strict check: login is refused only once the expiry date has passed. The 10-day
            // warning is handled separately by CheckLicenseExpiry.
            if (enableString.ExpiryDate < DateTime.Now)
            {
                message = Resources.Strings.LicenceExpired;
                return false;
            }

            // Saved so the stored licence records the offline session. SessionId then gets the
            // same GUID.
            userLicense.LoggedIn = true;
            userLicense.SessionId = Guid.NewGuid().ToString();
            userLicense.TimeLoggedIn = DateTime.Now;
            DBData.Save(userLicense);

            SessionId = userLicense.SessionId;
            Userlicence = userLicense;
            MenuAccessDetails = menuAccessDetails;
            Depot = depotCode;
            EnableString = enableString;
            // The culture is only known from a server logon, so it is empty offline.
            ServerCulture = string.Empty;
            LoggedInOffline = true;

            return true;
        }

        /// <summary>
        /// When online, downloads the licences matching username and stores them and their menu
        /// access. It then returns every stored licence. Offline, or after a failed download, it
        /// returns the stored licences unchanged, and the caller picks the matching one.
        /// </summary>
        private List<UserLicence> FetchLicences(string username, string password)
        {
            if (Online)
            {
                var textSearchParam = new TextSearchParameter {SearchText = username};

                var responseResults = ExecuteTransaction(TransactionType.GetLicences, textSearchParam);

                if (responseResults.Success)
                {
                    var licences = JsonConvert.DeserializeObject<List<UserLicence>>(responseResults.DataString);

                    var licensesToSave = new List<UserLicence>();
                    var menusToSave = new List<MenuAccessDetails>();

                    foreach (UserLicence ulicence in licences)
                    {
                        // Only the licence of the user logging in gets the hashed password just
                        // typed, which is what LoginOffline compares later. Names are compared
                        // ignoring case through ToUpper.
                        if (ulicence.Username.ToUpper() == username.ToUpper())
                            ulicence.Password = PasswordManagement.GetHashedPassword(password, false);

                        licensesToSave.Add(ulicence);
                        // Each licence carries its own menu access, so the MenuAccessDetails table
                        // is refreshed from the licence download.
                        menusToSave.Add(ulicence.MenuAccess);
                    }

                    DBData.Flush(licensesToSave);
                    DBData.Flush(menusToSave);
                }
            }

            return DBData.LoadAll<UserLicence>();
        }

        /// <summary>
        /// Reads the Code, Name and RegCode columns of the first result table into Depot rows.
        /// Offline, or when the call fails, the stored depots stay as they are.
        /// </summary>
        private void FetchDepots()
        {
            if (Online)
            {
                var transactionDepot = new Transaction(TransactionType.GetDepots);

                var responseTransaction = ExecuteTransaction(transactionDepot);

                var depotList = new List<Depot>();

                if (responseTransaction.Success)
                {
                    foreach (DataRow row in responseTransaction.Data.Tables[0].Rows)
                    {
                        var depot = new Depot()
                        {
                            Code = row["Code"].ToString(), Name = row["Name"].ToString(),
                            Region = row["RegCode"].ToString()
                        };
                        depotList.Add(depot);
                    }

                    // The stored depots are replaced only when the download succeeds.
                    DBData.Flush(depotList);
                }
            }
        }

        /// <summary>
        /// The fetch itself is done by ServiceInfoHelper. This method only gates it on Online.
        /// </summary>
        private void FetchColourPalette()
        {
            if (Online)
            {
                var h = new ServiceInfoHelper(this);
                h.GetColourPalette();
            }                
        }

        /// <summary>
        /// Reads the options row for the session's depot. Every column is cast directly, so each
        /// must hold a non-null value of the cast type, or an InvalidCastException is thrown.
        /// Corporate reads its own extra columns, and other products read two different ones. If
        /// the table holds several rows, the last one wins; with none, a default SystemOptions is
        /// stored.
        /// </summary>
        private void FetchSystemOptions()
        {
            if (Online)
            {
                var transactionSystemOptions = new Transaction(TransactionType.GetSystemOptions);
                transactionSystemOptions.Parameters.Add(ParameterEnums.ParameterType.DepotCode, Depot);

                var response = ExecuteTransaction(transactionSystemOptions);

                if (response.Success)
                {
                    var systemOptions = new SystemOptions();

                    foreach (DataRow row in response.Data.Tables[0].Rows)
                    {
                        systemOptions.DepotDocNos = (bool) row["DepotDocNos"];
                        systemOptions.SingleDepot = (bool) row["SingleDepot"];
                        systemOptions.OffHireToOHNC = (bool) row["OffHireToOHNC"];
                        systemOptions.GPAddresses = (bool) row["GPAddresses"];
                        systemOptions.NoQuoteStockCheck = (bool) row["NoQuoteStockCheck"];
                        systemOptions.AlternateServiceTypes = (bool) row["AlternateServiceTypes"];
                        systemOptions.AutomaticallyOffhireAccessories = (bool) row["AutomaticallyOffhireAccessories"];
                        systemOptions.DoNotDefaultLastServiceDate = (bool) row["DoNotDefaultLastServiceDate"];
                        systemOptions.UseMultiLanguageItemDescriptions = (bool) row["UseMultiLanguageItemDescriptions"];
                        systemOptions.StockTakeMultipleCount = (bool) row["StockTakeMultipleCount"];
                        systemOptions.Weekends = (int) row["Weekends"];
                        systemOptions.MultipleMobileDevices = (bool) row["MultipleMobileDevices"];
                        systemOptions.TransportGroups = (bool) row["TransportGroups"];
                        // Property and column names differ here and for
                        // UseCrystalForExtendedTestDefs, so renaming either side must keep the
                        // string as it is.
                        systemOptions.FirstCheckJob = (bool) row["FirstCheckJobs"];
                        systemOptions.AllocateFromProductGroup = (bool) row["AllocateFromProductGroup"];

                        if (AppSettings.ProductType == ElsaRaProductVersionEnum.Corporate)
                        {

                            systemOptions.ExchangeWithinProductGroup = (bool) row["ExchangeWithinProductGroup"];
                            systemOptions.DisableLostAndDamagedAtOffHire = (bool) row["DisableLostAndDamagedAtOffHire"];
                            systemOptions.SupplierRecallFunctionality = (bool) row["SupplierRecallFunctionality"];
                            systemOptions.TreatPendingQuotesAsActualBookings =
                                (bool) row["TreatPendingQuotesAsActualBookings"];
                            systemOptions.UseColourPaletteBasedServicing =
                                (bool) row["UseColourPaletteBasedServicing"];
                            systemOptions.AutomateBookInAndOutOfService =
                                (bool) row["AutomateBookInAndOutOfService"];
                            systemOptions.DamageAdmin = (bool) row["DamageAdmin"];
                            systemOptions.DisableDamagedAtOffHire = (bool) row["DisableDamagedAtOffHire"];
                            systemOptions.DisableLostAtOffHire = (bool) row["DisableLostAtOffHire"];
                            systemOptions.HighValueItems = (bool) row["HighValueItems"];
                            systemOptions.TestReporter = (bool) row["TestReporter"];
                            systemOptions.CustomerEquipmentSubGroups = (bool) row["CustomerEquipmentSubGroups"];
                            systemOptions.MultipleBarcodes = (bool) row["MultipleBarcodes"];
                            systemOptions.ExtendedTests = (bool) row["ExtendedTests"];
                            systemOptions.AllowDepotTransferServiceRepairItems = (bool) row["AllowDepotTransferServiceRepairItems"];
                            systemOptions.UseFuelManagement = (bool) row["UseFuelManagement"];
                            systemOptions.CompleteOHROnJourneyDropOff = (bool) row["CompleteOHROnJourneyDropOff"];
                            systemOptions.HighlightStockShortages = (bool) row["HighlightStockShortages"];
                            systemOptions.VirtualStatus = (bool) row["VirtualStatus"];
                            systemOptions.PartialDels = (bool) row["PartialDels"];
                            systemOptions.ShortageChkExempt = (bool) row["ShortageChkExempt"];
                            systemOptions.OHSaleItemsAsSoldNotReturned =
                                (bool) row["OHSaleItemsAsSoldNotReturned"];
                            systemOptions.CannotOffHireBeforeDelDate = (bool) row["CannotOffHireBeforeDelDate"];
                            systemOptions.TestCertsMustBeApproved = (bool) row["TestCertsMustBeApproved"];
                            systemOptions.AllowWorkshopServiceAndRepairs =
                                (bool) row["AllowWorkshopServiceAndRepairs"];
                            systemOptions.AlwaysCreateInWorkshopJob =
                                (bool) row["AlwaysCreateInWorkshopJob"];
                            systemOptions.UseCrystalForExtendedTestDefs =
                                (bool) row["UseCrystalReportsForExtendedTests"];
                            systemOptions.DefaultToCollectionAddress = (bool)row["DefaultToCollectionAddress"];
                            systemOptions.BackToBackWorkshopJobs = (bool)
                                                                   row["BackToBackWorkshopJobs"];
                        }
                        else
                        {
                            systemOptions.UseMaintainableBinLocations = (bool)row["UseMaintainableBinLocations"];
                            systemOptions.OnlyUpdateServiceOnSuccessfulTest = (bool)row["OnlyUpdateServiceOnSuccessfulTest"];
                        }

                        
                    }

                    // Stored first and then read back, so the property holds exactly what DBData
                    // keeps.
                    DBData.FlushSingle(systemOptions);

                    SystemOptions = DBData.LoadSingle<SystemOptions>();
                }
            }
        }

        /// <summary>
        /// No Online check here; it runs only from DownloadSystemData on Corporate logins. An empty
        /// search text is sent, and each returned manager is saved as a Drivers row. Save adds or
        /// updates rows without clearing the table first.
        /// </summary>
        private void FetchJobManagers()
        {
            List<JobManagerSearchResult> srchResult = null;

            var textSearchParam = new TextSearchParameter {SearchText = string.Empty};
            var responseResults = ExecuteTransaction(TransactionType.GetJobManagers, textSearchParam);

            if (responseResults.Success)
            {
                srchResult = JsonConvert.DeserializeObject<List<JobManagerSearchResult>>(responseResults.DataString);

                if (srchResult != null)
                    foreach (var result in srchResult)
                    {
                        var driver =
                            new Drivers
                            {
                                Code = result.Code, 
                                Name = result.Name, 
                                UserName = result.UserName
                            };
                        
                        DBData.Save(driver);
                    }
            }
        }

        /// <summary>
        /// Sets CXBaseURL whenever a result is returned. CXKey is overwritten only by a non-blank
        /// key, so an empty key keeps the previous one.
        /// </summary>
        private void FetchCXAPIInfo()
        {
            var cxInfoParam = new GetCXInfoParameters {Depot = Depot};
            var responseResults = ExecuteTransaction(TransactionType.GetCXInfo, cxInfoParam);

            if (responseResults != null && responseResults.Success && !string.IsNullOrWhiteSpace(responseResults.DataString))
            {
                var cxInfo = JsonConvert.DeserializeObject<CXInfo>(responseResults.DataString);

                if (cxInfo != null)
                {
                    CXBaseURL = cxInfo.BaseURL;
                    if (!string.IsNullOrWhiteSpace(cxInfo.Key))
                    {
                        CXKey = cxInfo.Key;
                    }
                }
            }
        }

        /// <summary>
        /// Needs Userlicence for InspUserRecID. A failed or empty response goes to showError and
        /// leaves the options property unchanged. A response that deserializes to null throws
        /// instead.
        /// </summary>
        private void FetchElsaRaUserOptions(Action<string> showError)
        {
            var getUserOptionsParam = new GetElsaRaUserOptionsCorporateParameter { InspUserRecID = Userlicence.InspUserRecID };
            var responseResults = ExecuteTransaction(TransactionType.GetUserOptionsForInspUser, getUserOptionsParam);

            if (responseResults.Success && responseResults.DataString != null)
            {
                var userOptions = JsonConvert.DeserializeObject<ElsaRaUserOptionsCorporate>(responseResults.DataString);
                if (userOptions == null)
                {
                    throw new Exception("Cannot access user options");
                }
                DBData.FlushSingle(userOptions);
                // Read back from the store so the property matches the stored copy.
                ElsaRaUserOptionsCorporate = DBData.LoadSingle<ElsaRaUserOptionsCorporate>();
            }
            else
            {
                showError("Failed to load user options");
            }
        }

        /// <summary>
        /// Starts from a default MobileSystemOptions and applies each returned row by its
        /// ConstName. Unknown names are ignored. Flags go through bool.Parse, which accepts "True"
        /// or "false" in any case but throws FormatException for values like "1". The refresh rate
        /// is floored before the options are stored. Whether online or not, the property is finally
        /// reloaded from DBData.
        /// </summary>
        private void FetchMobileSystemOptions()
        {
            if (Online)
            {
                // Set Default Values If Any Fail To Download
                var options = new MobileSystemOptions();

                // Mobile System Options (39)
                var optionsTransaction = new Transaction(TransactionType.GetMobileSystemOptions);
                optionsTransaction.Parameters.Add(ParameterEnums.ParameterType.DepotCode, Depot);
                var optionsResult = ExecuteTransaction(optionsTransaction);

                if (optionsResult.Success)
                {
                    foreach (DataRow row in optionsResult.Data.Tables[0].Rows)
                    {
                        // Uppercasing makes name matching case-insensitive; a server name such as
                        // "DownloadNotes" reaches the "DOWNLOADNOTES" case.
                        var settingName = row["ConstName"].ToString().ToUpper();
                        switch (settingName)
                        {
                            case "DOWNLOADNOTES":
                                options.DownloadNotes = bool.Parse(row["Value"].ToString());
                                break;
                            case "MESSAGEDECLINEREASONS":
                                options.MessageDeclineReasons = row["Value"].ToString();
                                break;
                            case "SYNCSTOCKSERVICEREPAIRHISTORY":
                                options.SyncStockServiceRepairHistory = bool.Parse(row["Value"].ToString());
                                break;
                            case "SYNCTESTDEFINITIONS":
                                options.SyncTestDefinitions = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONTRACTOFFHIRESIGNATURE":
                                options.ContractOffhireSignature = bool.Parse(row["Value"].ToString());
                                break;
                            case "SYNCPUSHMESSAGERELATEDDATA":
                                options.DownloadPushMessageRelatedData = bool.Parse(row["Value"].ToString());
                                break;
                            case "USECOLLECTIONOFFHIRE":
                                options.UseCollectionOffhire = bool.Parse(row["Value"].ToString());
                                break;
                            case "USEOHNCOFFHIRE":
                                options.UseOHNCOffhire = bool.Parse(row["Value"].ToString());
                                break;
                            case "FAILEDTRANATTEMPTS":
                                options.FailedTransactionAttempts = row["Value"].ConvertToInt();
                                break;
                            case "FAILEDTRANDELAY":
                                options.FailedTransactionDelay = row["Value"].ConvertToInt();
                                break;
                            case "CAPTURESIGNATURELOCATIONS":
                                options.CaptureSignatureLocations = bool.Parse(row["Value"].ToString());
                                break;
                            case "DELIVERYSIGNATURETEXT":
                                options.DeliverySignatureText = row["Value"].ToString();
                                break;
                            case "COLLECTIONSIGNATURETEXT":
                                options.CollectionSignatureText = row["Value"].ToString();
                                break;
                            case "EXCHANGESIGNATURETEXT":
                                options.ExchangeSignatureText = row["Value"].ToString();
                                break;
                            case "OFFHIRESIGNATURETEXT":
                                options.OffhireSignatureText = row["Value"].ToString();
                                break;
                            case "FITTERSIGNATURETEXT":
                                options.FitterSignatureText = row["Value"].ToString();
                                break;
                            case "FITTERPARTCOMPLETESIGNATURETEXT":
                                options.FitterPartCompleteSignatureText = row["Value"].ToString();
                                break;
                            case "CONTAINERFORMAT":
                                options.ContainerFormat = row["Value"].ToString();
                                break;
                            case "LIVEALLOCATIONS":
                                options.LiveAllocations = bool.Parse(row["Value"].ToString());
                                break;
                            case "LIVEALLOCATIONREFRESHRATE":
                                options.LiveAllocationRefreshRate = row["Value"].ConvertToInt();
                                break;
                            case "FILTERBYPARENTANALYSISCODE":
                                options.FilterByParentCode = bool.Parse(row["Value"].ToString());
                                break;
                            case "TESTSIGNATURE":
                                options.TestSignature = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONTAINERITEMGROUP":
                                // DataRow lookup by column name falls back to a case-insensitive
                                // match, so "value" here and "VALUE" further down find the same
                                // column as "Value".
                                options.ContainerItemGroup = row["value"].ToString();
                                break;
                            case "IDENTIFYNONUNIQUEACCESSORIES":
                                options.IdentifyNonUniqueAccessories = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWANALYSISGROUPFILTERAUTOMATICALLY":
                                options.ShowGroupFilterAutomatically = bool.Parse(row["Value"].ToString());
                                break;
                            case "ALLOCATETOACTIVESGTEMPLATES":
                                options.AllocateToActiveSGTemplates = bool.Parse(row["Value"].ToString());
                                break;
                            case "ALLOCATEBYPROJECTGROUP":
                                options.AllocateByProjectGroup = bool.Parse(row["Value"].ToString());
                                break;
                            case "OFFHIREBYPROJECTGROUP":
                                options.OffhireByProjectGroup = bool.Parse(row["Value"].ToString());
                                break;
                            case "SYSTEMEMAILFROM":
                                options.SystemEmailFrom = row["Value"].ToString();
                                break;
                            case "SYSTEMEMAILTO":
                                options.SystemEmailTo = row["Value"].ToString();
                                break;
                            case "CAPTUREITEMIMAGES":
                                options.CaptureItemImages = bool.Parse(row["Value"].ToString());
                                break;
                            case "DAMAGEDESCRIPTIONS":
                                options.DamageDescriptions = row["Value"].ToString();
                                break;
                            case "MANDATORYMETERREADINGS":
                                options.MandatoryMeterReadings = bool.Parse(row["Value"].ToString());
                                break;
                            case "ALLOCATIONCANNOTADD":
                                options.AllocationCannotAdd = bool.Parse(row["Value"].ToString());
                                break;
                            case "PRESERVEIMAGES":
                                options.PreserveImages = bool.Parse(row["Value"].ToString());
                                break;
                            case "USEPACKAGEGROUPS":
                                options.UsePackageGroups = bool.Parse(row["Value"].ToString());
                                break;
                            case "DONTVALIDATEJOURNEYDATES":
                                options.DontValidateJourneyDates = bool.Parse(row["Value"].ToString());
                                break;
                            case "MULTILEVELCONTAINERS":
                                options.MultilevelContainers = bool.Parse(row["Value"].ToString());
                                break;
                            case "USEBAYS":
                                options.UseBays = bool.Parse(row["Value"].ToString());
                                break;
                            case "TIMESHEETONLY":
                                options.TimesheetOnly = bool.Parse(row["Value"].ToString());
                                break;
                            case "MULTIPLETESTSATBOOKOUT":
                                options.MultipleTestsatBookout = bool.Parse(row["Value"].ToString());
                                break;
                            case "CHECKLISTTERMS":
                                options.ChecklistTerms = row["Value"].ToString();
                                break;
                            case "FILTERBYPARENTATOFFHIRE":
                                options.FilterByParentAtOffhire = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWITEMMEMO":
                                options.ShowItemMemo = bool.Parse(row["Value"].ToString());
                                break;
                            case "MULTISELECTBAYS":
                                options.MultiSelectBays = bool.Parse(row["Value"].ToString());
                                break;
                            case "CAPTUREITEMIMAGESWRKSHOP":
                                options.CaptureItemImagesWrkShop = bool.Parse(row["Value"].ToString());
                                break;
                            case "VALIDATESERVICEDUEALLOCATION":
                                options.ValidateServiceDueAllocations = bool.Parse(row["Value"].ToString());
                                break;
                            case "CUSTOMCHECKBOX1":
                                options.CustomCheckBox1 = row["Value"].ToString();
                                break;
                            case "MANDATORYMETERREADINGALLOCATION":
                                options.MandatoryMeterReadingAllocation = bool.Parse(row["Value"].ToString());
                                break;
                            case "TWOSIGNATURES":
                                options.TwoSignatures = bool.Parse(row["Value"].ToString());
                                break;
                            case "DEFECTONDELIVERY":
                                options.DefectOnDelivery = bool.Parse(row["Value"].ToString());
                                break;
                            case "ENABLENFC":
                                options.EnableNfc = bool.Parse(row["Value"].ToString());
                                break;
                            case "SIGNATURECAPTURE":
                                options.SignatureCapture = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISIT":
                                options.ServiceVisit = bool.Parse(row["Value"].ToString());
                                break;
                            case "EMAILREPORTS":
                                options.EmailReports = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONFIRMJRNSTEPS":
                                options.ConfirmJrnSteps = bool.Parse(row["Value"].ToString());
                                break;
                            case "ADDITEMSASACCESSORIES":
                                options.AddItemsAsAccessories = bool.Parse(row["Value"].ToString());
                                break;
                            case "LIVEOFFHIRE":
                                options.LiveOffHire = bool.Parse(row["Value"].ToString());
                                break;
                            case "LIVEOFFHIREREFRESHRATE":
                                options.LiveOffHireRefreshRate = row["Value"].ConvertToInt();
                                break;
                            case "LOCATIONUPDATEINTERVAL":
                                options.LocationUpdateInterval = row["Value"].ConvertToInt();
                                break;
                            case "ALLOWCUSTOMERSTOCKCREATION":
                                options.AllowCustomerStockCreation = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWXHIREITEMS":
                                options.ShowXHireItems = bool.Parse(row["Value"].ToString());
                                break;
                            case "ACCOUNTADDRESS":
                                options.AccountAddress = bool.Parse(row["Value"].ToString());
                                break;
                            case "DONTFILTERPODBYDEPOT":
                                options.DontFilterPODByDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "IMAGECOMPRESSIONRATE":
                                options.ImageCompressionRate = row["Value"].ConvertToInt();
                                break;
                            case "SIGNATURECOMPRESSIONRATE":
                                options.SignatureCompressionRate = row["Value"].ConvertToInt();
                                break;
                            case "LIVEDEPOTTRANSFERALLOCATION":
                                options.LiveDepotTransferAllocation = bool.Parse(row["Value"].ToString());
                                break;
                            case "LIVEDEPOTTRANSFERREFRESHRATE":
                                options.LiveDepotTransferRefreshRate = row["Value"].ConvertToInt();
                                break;
                            case "DEPOTTRANSFERSIGNATURES":
                                options.DepotTransferSignatures = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWCONTRACTHEADERMEMO":
                                options.ShowContractHeaderMemo = bool.Parse(row["Value"].ToString());
                                break;
                            case "SIGNALSTRENGTHFORCEOFFLINE":
                                options.ForceOfflineWhenLowSignal = bool.Parse(row["Value"].ToString());
                                break;
                            case "SIGNALSTRENGTHFORCEOFFLINETHRESHOLD":
                                options.ForceOfflineSignalStrengthThreshold = row["Value"].ConvertToInt();
                                break;
                            case "GOODSINXHIREITEMSONJOURNEYS":
                                options.GoodsInXHireItemsOnJourneys = bool.Parse(row["Value"].ToString());
                                break;
                            case "FOREGROUNDSERVICES":
                                options.ForegroundServices = bool.Parse(row["Value"].ToString());
                                break;
                            case "AUTOEMAILERRORS":
                                options.AutoEmailErrors = bool.Parse(row["Value"].ToString());
                                break;
                            case "NONUNIQUEOFFHIREDASGROUP":
                                options.NonUniqueOffHiredAsGroup = bool.Parse(row["Value"].ToString());
                                break;
                            case "USEORDEREDBYASEMAILDEFAULT":
                                options.UseOrderedByAsEmailDefault = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONTRACTSEARCHASWELLASBAYS":
                                options.ContractSearchAsWellAsBays = bool.Parse(row["Value"].ToString());
                                break;
                            case "REPLACEITEMSONHIRELOADING":
                                options.ReplaceItemsOnHireLoading = bool.Parse(row["Value"].ToString());
                                break;
                            case "OFFHIREATDROPOFF":
                                options.OffHireAtDropOff = bool.Parse(row["Value"].ToString());
                                break;
                            case "UNCHECKEDONOFFHIRE":
                                options.UncheckedOnOffHire = bool.Parse(row["Value"].ToString());
                                break;
                            case "REMOVEPASSALLFROMTESTS":
                                options.RemovePassAllFromTests = bool.Parse(row["Value"].ToString());
                                break;
                            case "NONUNIQUEQUANTITIESPOPUP":
                                options.NonUniqueQuantitiesPopup = bool.Parse(row["Value"].ToString());
                                break;
                            case "FILTERBYITEMGROUPALLOCATION":
                                options.FilterByItemGroupAllocation = bool.Parse(row["Value"].ToString());
                                break;
                            case "FILTERBYITEMGROUPNAMEALLOCATION":
                                options.FilterByItemGroupNameAllocation = bool.Parse(row["Value"].ToString());
                                break;
                            case "FILTERBYITEMGROUPOFFHIRE":
                                options.FilterByItemGroupOffHire = bool.Parse(row["Value"].ToString());
                                break;
                            case "FILTERBYITEMGROUPNAMEOFFHIRE":
                                options.FilterByItemGroupNameOffHire = bool.Parse(row["Value"].ToString());
                                break;
                            case "RESETFILTERSPERCONTRACT":
                                options.ResetFiltersPerContract = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWUNALLOCATEDGROUPS":
                                options.ShowUnallocatedGroups = bool.Parse(row["Value"].ToString());
                                break;
                            case "CUSTOMTRANSACTIONTIMEOUT":
                                options.CustomTransactionTimeout = bool.Parse(row["Value"].ToString());
                                break;
                            case "CUSTOMTRANSACTIONTIMEOUTRATE":
                                options.CustomTransactionTimeoutRate = row["Value"].ConvertToInt() ;
                                break;
                            case "USEDELEMAILASDEFAULT":
                                options.UseDelEmailAsDefault = bool.Parse(row["Value"].ToString());
                                break;
                            case "OVERDELIVERITEMS":
                                options.OverDeliverItems = bool.Parse(row["Value"].ToString());
                                break;
                            case "SETWSJPARTSASRECHARGEABLE":
                                options.SetWsjPartsAsRechargeable = bool.Parse(row["Value"].ToString());
                                break;
                            case "DAMAGEADMIN":
                                // DAMAGEADMIN sets OverrideDamageAdmin as OVERRIDEDAMAGEADMIN does, so
                                // when both names arrive, whichever row comes last decides that option.
                                options.OverrideDamageAdmin = bool.Parse(row["Value"].ToString());
                                break;
                            case "SLIMMEDDOWNTIMESHEETS":
                                options.SlimmedDownTimesheets = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWSERVICEITEMMEMO":
                                options.ShowServiceItemMemo = bool.Parse(row["Value"].ToString());
                                break;
                            case "SPLITITEMSBYTYPEOFSERVICE":
                                options.SplitItemsByTypeOfService = bool.Parse(row["Value"].ToString());
                                break;
                            case "HIDEACCESSORIESINJRNSTEP":
                                options.HideAccessoriesInJrnStep = bool.Parse(row["Value"].ToString());
                                break;
                            case "OHRWHENDELIVERING":
                                options.OHRWhenDelivering = bool.Parse(row["Value"].ToString());
                                break;
                            case "ONLYUPDATEROUTEITEMSTATUS":
                                options.OnlyUpdateRouteItemStatus = bool.Parse(row["Value"].ToString());
                                break;
                            case "MANDATORYTESTRESULTSDESCRIPTIONS":
                                options.MandatoryTestResultsDescriptions = bool.Parse(row["Value"].ToString());
                                break;
                            case "MANUALWSJTEMPLATESEARCH":
                                options.ManualWsjTemplateSearch = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWITEMSMEMOINOFFHIRE":
                                options.ShowItemsMemoInOffHire = bool.Parse(row["VALUE"].ToString());
                                break;
                            case "OFFHIREMEMOLIMIT":
                                options.OffHireMemoLimit = row["Value"].ConvertToInt();
                                break;
                            case "CONFIRMDELIVERYQUANTITIES":
                                options.ConfirmDeliveryQuantities = bool.Parse(row["Value"].ToString());
                                break;
                            case "ALLOWANYITEMATALLOCATION":
                                options.AllowAnyItemAtAllocation = bool.Parse(row["Value"].ToString());
                                break;
                            case "LOCATIONSEPARATOR":
                                options.StockLocationSeparator = row["Value"].ToString();
                                break;
                            case "SIGNATUREANDEMAILFORINCOMPLETEJOBS":
                                options.SignatureAndEmailForIncompleteJobs = bool.Parse(row["Value"].ToString());
                                break;
                            case "SAVEJOBSWHENNOTCOMPLETE":
                                options.SaveJobsWhenNotComplete = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHITEMNO":
                                options.SearchItemNo = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHBARCODE":
                                options.SearchBarcode = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHSERIALNO":
                                options.SearchSerialNo = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHEANNO":
                                options.SearchEanNo = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHSUBGRPCODE":
                                options.SearchSubGrpCode = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHSTOCKDESC1":
                                options.SearchStockDesc1 = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHSTOCKDESC2":
                                options.SearchStockDesc2 = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEARCHSTOCKDESC3":
                                options.SearchStockDesc3 = bool.Parse(row["Value"].ToString());
                                break;
                            case "UPDATEDELIVEREDQUANTITIES":
                                options.UpdateDeliveredQuantities = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONFIRMCONTRACTONHIREFROMMOBILE":
                                options.ConfirmContractOnHireFromMobile = bool.Parse(row["Value"].ToString());
                                break;
                            case "ALTERNATEIMAGECOMPRESSION":
                                options.AlternateImageCompression = bool.Parse(row["Value"].ToString());
                                break;
                            case "ONLYALLOCATEITEMSATTHELOGGEDINDEPOT":
                                options.OnlyAllocateToStockFromLoggedInDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "OFFHIREITEMSFROMLOGGEDINDEPOT":
                                options.OffHireItemsFromLoggedInDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "OFFHIREITEMSNUMBEROFCONTRACTS":
                                options.OffHireItemsNumberofContracts = row["Value"].ConvertToDouble();
                                break;
                            case "COMPLETEWORKSHOPJOBS":
                                options.CompleteWorkshopJob = bool.Parse(row["Value"].ToString());
                                break;
                            case "ONLYBOOKINFROMTHELOGGEDINDEPOT":
                                options.OnlyBookInFromTheLoggedInDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "ONLYBOOKOUTFROMTHELOGGEDINDEPOT":
                                options.OnlyBookOutFromTheLoggedInDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "OFFHIREITEMSCUSTOMFIELD":
                                options.OffHireItemsCustomField = row["Value"].ConvertToInt();
                                break;
                            case "FILTERBYACCOUNTWHENIDENTIFYINGCONTRACTS":
                                options.FilterByAccountWhenIdentifyingContracts = bool.Parse(row["Value"].ToString());
                                break;
                            case "GOODSINOHRSUPPORT":
                                options.GoodsInOHRSupport = bool.Parse(row["Value"].ToString());
                                break;
                            case "DISABLEWORKSHOPTIMERFACILITY":
                                options.DisableWorkshopTimerFacility = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONNECTIONWORKERREFRESHRATE":
                                // Converts seconds to milliseconds and caps the result at five
                                // minutes. Example: 20 gives 20000; 600 gives 600000, which is cut
                                // to 300000.
                                var refreshRate = row["Value"].ConvertToInt() * 1000;

                                if (refreshRate > 300000)
                                    refreshRate = 300000;

                                options.ConnectionWorkerRefreshRate = refreshRate;
                                break;
                            case "NAMEANDSIGNATURENOTMANDATORY":
                                options.NameAndSignatureNotMandatory = bool.Parse(row["Value"].ToString());
                                break;
                            case "SAVEINCOMPLETETESTS":
                                options.SaveIncompleteTests = bool.Parse(row["Value"].ToString());
                                break;
                            case "BOOKSERVICEINTOPARENTDEPOT":
                                options.BookServiceIntoParentDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "POREQUEST":
                                options.PORequest = bool.Parse(row["Value"].ToString());
                                break;
                            case "SELECTOFFHIREDATE":
                                options.SelectOffHireDate = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWWORKSHOPANDTESTHISTORY":
                                options.ShowWorkshopAndTestHistory = bool.Parse(row["Value"].ToString());
                                break;
                            case "ENABLEDAPPROVEDPARTS":
                                options.EnabledApprovedParts = bool.Parse(row["Value"].ToString());
                                break;
                            case "WORKSHOPCHARGECODES":
                                options.WorkshopChargeCodes = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONVERTSERVICETOREPAIR":
                                options.ConvertToServiceRepair = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONVERTTOSERVICEREPAIRUPDATEGOODSIN":
                                options.ConvertToServiceRepairUpdateGoodsIn = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWERRORINDICATOR":
                                options.ShowErrorIndicator = bool.Parse(row["Value"].ToString());
                                break;
                            case "NOTCOUNTED":
                                options.NotCounted = bool.Parse(row["Value"].ToString());
                                break;
                            case "GOODSINSTAGEAFTERJOURNEY":
                                options.GoodsInStageAfterJourney = bool.Parse(row["Value"].ToString());
                                break;
                            case "ACTIVEDIRECTORYLOGIN":
                                options.ActiveDirectoryLogin = bool.Parse(row["Value"].ToString());
                                break;
                            case "DOMAIN":
                                options.Domain = row["Value"].ToString();
                                break;
                            case "FINALINSPECTION":
                                options.FinalInspection = bool.Parse(row["Value"].ToString());
                                break;
                            case "TESTDROPDOWN":
                                options.TestDropDown = bool.Parse(row["Value"].ToString());
                                break;
                            case "CREATEJOBITEMPERTESTLINE":
                                options.CreateJobItemPerTestLine = bool.Parse(row["Value"].ToString());
                                break;
                            case "REENTERFITTERCOMPLETE":
                                options.ReEnterFitterComplete = bool.Parse(row["Value"].ToString());
                                break;
                            case "ENTERDEPOTFILTER":
                                options.EnterDepotFilter = bool.Parse(row["Value"].ToString());
                                break;
                            case "TAGWIDTH":
                                options.TagWidth = row["Value"].ToString();
                                break;
                            case "TAGHEIGHT":
                                options.TagHeight = row["Value"].ToString();
                                break;
                            case "SCANERRORLOG":
                                options.ScanErrorLog = bool.Parse(row["Value"].ToString());
                                break;
                            case "DEPOTTRANSFERTRANSACTIONTIMEOUTRATE":
                                options.DepotTransferTransactionTimeoutRate = row["Value"].ConvertToInt();
                                break;
                            case "DEPOTTRANSFERCANNOTADDITEMS":
                                options.DepotTransferCannotAddItems = bool.Parse(row["Value"].ToString());
                                break;
                            case "OHRETAINCONTRACTNUMBER":
                                options.OHRetainContractNumber = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWCONTNO":
                                options.serviceVisitsShowContNo = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWDELNAME":
                                options.serviceVisitsShowDelName = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWDELADDR1":
                                options.serviceVisitsShowDelAddr1 = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWDELADDR2":
                                options.serviceVisitsShowDelAddr2 = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWDELADDR3":
                                options.serviceVisitsShowDelAddr3 = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWDELADDR4":
                                options.serviceVisitsShowDelAddr4 = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWDELPOSTCODE":
                                options.serviceVisitsShowDelPostcode = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWTIMESTAMP":
                                options.serviceVisitsShowTimestamp = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWACCOUNTNAME":
                                options.serviceVisitsShowAccountName = bool.Parse(row["Value"].ToString());
                                break;
                            case "SERVICEVISITSSHOWMEMO":
                                options.serviceVisitsShowMemo = bool.Parse(row["Value"].ToString());
                                break;
                            case "VALIDATESERVICEDUEALLOCATIONCORP":
                                options.ValidateServiceDueAllocationsCorp = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWSETOFFANDARRIVE":
                                options.ShowSetOffAndArrive = bool.Parse(row["Value"].ToString());
                                break;
                            case "CONFIRMBOOKINOUTITEMFROMOTHERDEPOT":
                                options.ConfirmBookInOutItemFromOtherDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "ALLOWONSITEREPAIR":
                                options.AllowOnSiteRepair = bool.Parse(row["Value"].ToString());
                                break;
                            case "WSJCOSTLINKING":
                                options.WSJCostLinking = bool.Parse(row["Value"].ToString());
                                break;
                            case "UPDATEWSJINTERNALNOTES":
                                options.UpdateWSJInternalNotes = bool.Parse(row["Value"].ToString());
                                break;
                            case "DONOTCREATEESTIMATEWSJ":
                                options.DoNotCreateEstimateWSJ = bool.Parse(row["Value"].ToString());
                                break;
                            case "SELECTEXTRAWSJSTATUSES":
                                options.SelectExtraWSJStatuses = bool.Parse(row["Value"].ToString());
                                break;
                            case "ADVANCEDAVAILABILITYCHECKSWSJ":
                                options.AdvancedAvailabilityChecksWSJ = bool.Parse(row["Value"].ToString());
                                break;
                            case "SEECOLLECTIONINSTRUCTIONSONDELIVERIES":
                                options.SeeCollectionInstructionsOnDeliveries = bool.Parse(row["Value"].ToString());
                                break;
                            case "CREATEWSJINITEMDEPOT":
                                options.CreateWSJInItemDepot = bool.Parse(row["Value"].ToString());
                                break;
                            case "OHRADDITIONALCHARGES":
                                options.OHRAdditionalCharges = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWBINLOCATIONONHIREALLOCATIONDETAIL":
                                options.ShowBinLocationOnHireAllocationDetail = bool.Parse(row["Value"].ToString());
                                break;
                            case "SHOWBINLOCATIONONHIREALLOCATIONDETAILCORPORATE":
                                options.ShowBinLocationOnHireAllocationDetailCorporate = bool.Parse(row["Value"].ToString());
                                break;
                            case "WRITETRACECODETOFILE":
                                options.WriteTraceCodeToFile = bool.Parse(row["Value"].ToString());
                                break;
                            case "WRITETRACECODEFORINCOMPLETETESTS":
                                options.WriteTraceCodeForIncompleteTests = bool.Parse(row["Value"].ToString());
                                break;
                            case "WRITETRACECODEFORDAYBOOK":
                                options.WriteTraceCodeForDaybook = bool.Parse(row["Value"].ToString());
                                break;
                            case "IMAGESFILEPATH":
                                options.ImagesFilePath = row["Value"].ToString();
                                break;
                            case "OHRDELIVERYIMAGES":
                                options.OHRDeliveryImages = bool.Parse(row["Value"].ToString());
                                break;
                            case "OVERRIDEDAMAGEADMIN":
                                options.OverrideDamageAdmin = bool.Parse(row["Value"].ToString());
                                break;
                            case "FILTERKEYWORD":
                                options.FilterKeyword = row["Value"].ToString();
                                break;
                            case "CANNOTOPENCONTRACTSINOTHERDEPOTS":
                                options.CannotOpenContractsInOtherDepots = bool.Parse(row["Value"].ToString());
                                break;
                        }
                    }
                }

                // Floor applied whether or not the server sent the option. Example: a value of 10
                // gives 10000, which is raised to 15000.
                if (options.ConnectionWorkerRefreshRate < 15000)
                    options.ConnectionWorkerRefreshRate = 15000;

                // A failed download keeps the stored options; the defaults plus the 15000 floor
                // are stored only when no options have been stored yet.
                if (optionsResult.Success || DBData.LoadSingle<MobileSystemOptions>() == null)
                    DBData.FlushSingle(options);
            }

            // Runs even when offline, so the property always reflects the stored options.
            MobileSystemOptions = DBData.LoadSingle<MobileSystemOptions>();
        }

        /// <summary>
        /// The download runs only for Corporate online sessions. A failed response keeps the stored
        /// list.
        /// </summary>
        private List<DepotAccess> FetchDepotAccess()
        {
            // Rows carry Username and DepotCode, the two fields LoginOffline matches on for
            // Corporate users.
            if (Online && IsCorporate)
            {
                var transactionDepotAccess = new Transaction(TransactionType.GetDepotAccess);
                transactionDepotAccess.Parameters.Add(ParameterEnums.ParameterType.Name, Userlicence.Username);

                var response = ExecuteTransaction(transactionDepotAccess);

                var depotAccessList = new List<DepotAccess>();
                if (response.Success)
                {
                    foreach (DataRow row in response.Data.Tables[0].Rows)
                    {
                        var depotAccess = new DepotAccess
                        {
                            Username = row["Username"].ToString(),
                            DepotCode = row["DepotCode"].ToString()
                        };

                        depotAccessList.Add(depotAccess);
                    }

                    DBData.Flush(depotAccessList);
                }
            }

            return DBData.LoadAll<DepotAccess>();
        }

        /// <summary>
        /// Refreshes analysis groups but keeps each group's Selected flag by matching Code against
        /// the stored rows. After the online step, all stored ContractFilter rows are deleted, even
        /// when offline or when the download failed.
        /// </summary>
        private void FetchAnalysisGroups()
        {
            if (Online)
            {
                var dbAnalysisGroups = DBData.LoadAll<AnalysisGroup>();
                var newGroups = new List<AnalysisGroup>();

                var transactionAnalysisGroups = new Transaction(TransactionType.GetAnalysisGroups);

                var response = ExecuteTransaction(transactionAnalysisGroups);

                if (response.Success)
                {
                    foreach (DataRow row in response.Data.Tables[0].Rows)
                    {
                        var group = new AnalysisGroup();
                        group.Code = row["Code"].ToString();
                        group.Name = row["Name"].ToString();
                        // Example: if stored group "A1" was selected and the server returns "A1"
                        // again, the new row is selected. A new code starts unselected.
                        group.Selected = dbAnalysisGroups.Any(x => @group.Code == x.Code && x.Selected);

                        newGroups.Add(group);
                    }

                    DBData.Flush(newGroups);
                }
            }

            DBData.DeleteCollection(DBData.LoadAll<ContractFilter>());
        }

        /// <summary>
        /// Same refresh as FetchAnalysisGroups, keeping Selected by Code, but it leaves contract
        /// filters alone.
        /// </summary>
        private void FetchContractItemGroups()
        {
            if (Online)
            {
                var dbGroups = DBData.LoadAll<ContractItemGroup>();
                var newGroups = new List<ContractItemGroup>();

                var transactionItemGroups = new Transaction(TransactionType.GetContractItemGroups);

                var response = ExecuteTransaction(transactionItemGroups);

                if (response.Success)
                {
                    foreach (DataRow row in response.Data.Tables[0].Rows)
                    {
                        var group = new ContractItemGroup();
                        group.Code = row["Code"].ToString();
                        group.Name = row["Name"].ToString();
                        group.Selected = dbGroups.Any(x => @group.Code == x.Code && x.Selected);

                        newGroups.Add(group);
                    }

                    DBData.Flush(newGroups);
                }
            }
        }

        /// <summary>
        /// Deletes only Complete transactions dated seven or more days ago. Failed and pending ones
        /// are kept, so CheckTransactionErrors and IsTransactionPending still see them.
        /// </summary>
        private void DeleteOldTransactions()
        {
            DBData.ExecuteNonQuery("Delete From [Transaction] Where [Date] <= ? and [Status] = ?",
                new object[] {DateTime.Now.AddDays(-7), Transaction.StatusEnum.Complete});
        }

        /// <summary>
        /// Sends only for Office products whose licence asks for location capture. The transaction
        /// is never queued, so positions taken while offline are not sent later. raiseWSErrors
        /// false silences failed responses, but a WebException still marks the session offline and
        /// may raise the failure events.
        /// </summary>
        private void WriteLocation(double longtitude, double latitude)
        {
            if (AppSettings.ProductType == ElsaRaProductVersionEnum.Office && Userlicence.CaptureUsersLocation)
            {
                var writeLocation = new Transaction(TransactionType.WriteUserLocation);
                writeLocation.Parameters.Add(ParameterEnums.ParameterType.Longitude, longtitude);
                writeLocation.Parameters.Add(ParameterEnums.ParameterType.Latitude, latitude);

                writeLocation.Parameters.Add(ParameterEnums.ParameterType.Name, Userlicence.Username);

                if (Online)
                {
                    ExecuteTransaction(
                        writeLocation, raiseWSErrors: false, transactionMethod: WebService.DoElsaRaWriteTransaction);
                }
            }
        }

        /// <summary>
        /// Reports the version of the assembly that defines AboutController, which is the version
        /// CheckServiceAvailable sends to the server.
        /// </summary>
        public string GetVersionNumber()
        {
            Assembly coreAssembly = Assembly.GetAssembly(typeof(AboutController));
            var coreAssemblyName = new AssemblyName(coreAssembly.FullName);
            return string.Format(coreAssemblyName.Version.ToString());
        }

        #endregion
    }
}
