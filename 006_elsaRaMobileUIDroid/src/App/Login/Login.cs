/*
 * Acts as the app's launcher screen. If a session already exists it forwards straight to the
 * mandatory-inspection or menu activity; otherwise it builds a LoginController, wires the views
 * and task fragments, and shows one of three panels (splash, login, connection). The server
 * address can come from the controller's saved form state, from a barcode scan, or from a
 * per-version XML file in public Documents storage. When that file holds a non-blank MasterUrl,
 * the form switches to a spinner of linked URLs. Reading the file needs storage permission, and on
 * API 30+ all-files access as well; granting either ends in a finish-and-restart so setup runs
 * again with access. Login, connection test and diagnostics each snapshot the fields through
 * GetFormState and hand that to a fragment.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.FormState;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.UI.Droid.App.Menu;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.UI.Droid.PermissionHelpers;
using elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using Java.Interop;
using Java.IO;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Permission = Android.Content.PM.Permission;
using Uri = Android.Net.Uri;
using Version = elsaRa.Mobile.Common.Version;

namespace elsaRa.Mobile.UI.Droid.App.Login
{
    /// <summary>
    /// Portrait is fixed here by default; OnPostCreate switches to an unspecified orientation when
    /// the controller allows landscape login.
    /// </summary>
    [Activity(MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden, Theme = "@style/LoginStyle")]
    internal class Login : Activity
    {
        private const string PrefsName = "elsaRaLogin";
        private const string ColorSchemeKey = "ColorScheme";
        private const int DefaultColorScheme = 11;
        private const int BarcodeRequestCode = 1;
        private const string ApkFilename = "elsara.mobile.apk";
        private const string AllowLandscapeKey = "AllowLandscapeKey";
        private const string ActiveDirectoryKey = "ActiveDirectoryKey";
        /// <summary>
        /// Null means the orientation choice has not been made yet. It is restored from the saved
        /// bundle or asked of the controller in OnPostCreate, and saved in OnSaveInstanceState so
        /// recreation keeps it.
        /// </summary>
        private bool? allowLandscape;

        private bool exitedApp;

        private bool activeDirectory;
        /// <summary>
        /// Tracks which panel is showing; OnBackPressed reads it to decide whether to close.
        /// </summary>
        private FormState state;
        private LinearLayout laySplash;
        private LinearLayout layLogin;
        private LinearLayout layConnection;
        private TextView txtServer;
        private TextView txtPassword;
        private TextView txtDepot;
        private TextView txtUsername;
        private TextView versionNumber;
        private CheckBox chkSavePassword;
        private CheckBox chkWorkOffline;
        private Spinner spnMultiEnvironment;
        private BarcodeButton btnBarcode;
        private TextView termsAndConditions;
        private LoginController controller;
        private TestConnectionFragment testConnectionFragment;
        private LoginTaskFragment loginTaskFragment;
        private WebServiceDiagnosticsFragment diagnosticsFragment;
        /// <summary>
        /// These are compared as ints in GetVersionText: Pure is 0 and Edited is 1. Only 0 selects
        /// the dotless form, and any other value gives the prefixed text.
        /// </summary>
        private enum VersionFormat { Pure, Edited }
        private enum FormState { Splash, Login, Connection }

        /// <summary>
        /// Back from the login or connection panel returns to the splash panel; only from splash
        /// does the activity actually close.
        /// </summary>
        public override void OnBackPressed()
        {
            if (state != FormState.Splash)
            {
                SetFormState(FormState.Splash);
                return;
            }
            base.OnBackPressed();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Platform.Init(this, bundle);
            // When a session exists, CheckSession has already started the next activity and
            // finished this one. In that case no controls, controller or fragments are set up for
            // this instance.
            bool sessionExists = CheckSession();
            if (!sessionExists)
            {
                // Passing 1 gives the prefixed form, e.g. versionName "2.10.3" becomes "Version:
                // 2.10.3".
                controller = new LoginController(GetVersionText(1));
                SetContentView(Resource.Layout.Login);
                SetupControls();

                testConnectionFragment =
                    TaskFragment.GetFragment<TestConnectionFragment>(FragmentManager, "TestConnectionFragment");

                loginTaskFragment = TaskFragment.GetFragment<LoginTaskFragment>(FragmentManager,
                    "LoginTaskFragment");

                diagnosticsFragment =
                    TaskFragment.GetFragment<WebServiceDiagnosticsFragment>(FragmentManager,
                        WebServiceDiagnosticsFragment.FragmentTag);
                // Runs after SetupControls and the fragment lookups because it fills the text
                // fields and may fill the spinner.
                Initialize();
            }
        }

        /// <summary>
        /// Reads versionName from this package. For "2.10.3", Pure returns "2103" and any other
        /// flag returns "Version: 2.10.3". Any exception during the lookup yields the fallback text
        /// instead.
        /// </summary>
        private string GetVersionText(int optionalFlag = 1)
        {
            try
            {
                PackageInfo info = PackageManager.GetPackageInfo(this.PackageName, 0);

                switch (optionalFlag)
                {
                    case (int)VersionFormat.Pure:
                        return info.VersionName.Replace(".", "");
                    default:
                        return "Version: " + info.VersionName;
                }
            }
            catch (Exception)
            {
                return "Cannot Resolve Version";
            }
        }

        /// <summary>
        /// Returns true only when the permission path hands back a file and that file exists. Each
        /// call goes through GetFilePermissions, so each call requests permission again.
        /// </summary>
        private async Task<bool> HasElsaRaWebServiceXML()
        {
            var file = await GetFilePermissions();
            return file != null && System.IO.File.Exists(file.CanonicalPath);
        }

        /// <summary>
        /// Takes the first MasterUrl element only. It writes its text into txtServer as a side
        /// effect even when blank, then returns true only for non-blank text. SetupControls catches
        /// exceptions from this call, such as a failed Load, and shows them as a warning.
        /// </summary>
        private async Task<bool> XmlContainsMasterUrl()
        {
            var file = await GetFilePermissions();

            if (file == null)
            {
                return false;
            }
            var xDoc = new XmlDocument();
            // With no resolver, external references in the document are not fetched while loading.
            xDoc.XmlResolver = null;
            xDoc.Load(file.CanonicalPath);
            XmlNodeList masterUrlList = xDoc.GetElementsByTagName("MasterUrl");
            if (masterUrlList.Count == 0)
            {
                return false;
            }
            var masterUrl = masterUrlList[0].InnerText;
            txtServer.Text = masterUrl;

            return !string.IsNullOrWhiteSpace(masterUrl);
        }

        /// <summary>
        /// Returns the per-version file only when the storage request is granted, and on API 30+
        /// only when all-files access is also held. In the other cases it starts a StorageRead
        /// request without awaiting it and returns null, so the caller sees "no file" for this
        /// attempt.
        /// </summary>
        private static async Task<File> GetFilePermissions()
        {
            var version = Version.ApplicationVersionNumber;
            var status = await Permissions.RequestAsync<ReadWriteStoragePermission>();

            if ((int) Build.VERSION.SdkInt < 30) //android 11, api 30
            {
                if (status.Equals(PermissionStatus.Granted))
                {
                    return GetFile(version);
                }
                RequestStoragePermissionsStatus().ConfigureAwait(false);
            }
            else
            {
                if (status.Equals(PermissionStatus.Granted))
                {
                    // On API 30+ a granted runtime permission is not enough to read the public
                    // Documents file. Sending the user to the all-files settings page is handled
                    // in OnRequestPermissionsResult, not here.
                    if (!Environment.IsExternalStorageManager)
                    {
                        return null;
                    }

                    return GetFile(version);
                }
                RequestStoragePermissionsStatus().ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Only builds the path; whether the file exists is checked by the callers.
        /// </summary>
        private static File GetFile(long version)
        {
            // The path is Documents/elsaRa/<app version number>.xml in public external storage,
            // so each app version reads its own file.
            var dir = new File(
                new File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDocuments), "elsaRa"),
                $"{version}.xml");
            return dir;
        }
        
        /// <summary>
        /// Forwarding to Xamarin.Essentials first lets its pending permission requests complete.
        /// Only the first result is examined, and an empty result array does nothing. Below API 30
        /// a grant restarts the activity so the XML probe runs again; on 30+ it opens the all-files
        /// settings page unless access is already held. A denial shows a warning.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (grantResults.Any())
            {
                if (grantResults[0].Equals(Permission.Granted))
                {
                    if ((int) Build.VERSION.SdkInt >= 30) //android 11, api 30
                    {
                        if (!Environment.IsExternalStorageManager)
                        {
                            RequestAllFilesAccess();
                        }
                    }
                    else
                    {
                        FinishAndRestartLogin();
                    }
                }
                else
                {
                    DialogHelper.ShowWarning(this,
                        "Multi Environment Feature",
                        "Please ensure that the storage permission is enabled in the application's settings to be able to use this feature.");
                }
            }
        }

        /// <summary>
        /// Finishing and starting a fresh Login reruns OnCreate, so SetupControls and Initialize
        /// re-read the XML with the new access.
        /// </summary>
        private void FinishAndRestartLogin()
        {

            Finish();
            StartActivity(new Intent(this, typeof(Login)));
        }

        private void RequestAllFilesAccess()
        {
            // A "package:" URI points the settings screen at this app's own entry.
            var uri = Uri.FromParts("package", ApplicationContext.PackageName, null);
            var intent = new Intent();
            intent.SetAction("android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION");
            intent.SetData(uri);
            StartActivity(intent);
            exitedApp = true;   //when the user grants All File Access: App goes to settings and then back to normal.
                                //This triggers the OnResume method, so this flag is set so that OnResume can check whether the user has
                                //just returned from File Access settings. It wouldn't be wise to relogin at any other time.
        }

        /// <summary>
        /// Restarts only after returning from the settings page with access now granted. If the
        /// user came back without granting, the flag stays set, so a later resume after granting
        /// still restarts.
        /// </summary>
        protected override void OnResume()
        {
            if (exitedApp && Environment.IsExternalStorageManager)
            {
                exitedApp = false;
                FinishAndRestartLogin();
            }

            base.OnResume();
        }

        /// <summary>
        /// Reads the current StorageRead status without prompting the user.
        /// </summary>
        private static async Task<PermissionStatus> CheckStoragePermissionsStatus()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            return status;
        }

        /// <summary>
        /// Prompts for StorageRead and returns the user's answer.
        /// </summary>
        private static async Task<PermissionStatus> RequestStoragePermissionsStatus()
        {
            var status = await Permissions.RequestAsync<Permissions.StorageRead>();
            return status;
        }

        /// <summary>
        /// Nothing is stored while the choice is still null, so OnPostCreate falls back to the
        /// controller.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            if (allowLandscape != null)
            {
                outState.PutBoolean(AllowLandscapeKey, allowLandscape.Value);
            }
        }

        /// <summary>
        /// A value saved before recreation takes precedence; the controller is asked only when
        /// there is none, normally on first creation.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            if (savedInstanceState != null && savedInstanceState.ContainsKey(AllowLandscapeKey))
            {
                allowLandscape = savedInstanceState.GetBoolean(AllowLandscapeKey);
            }

            if (allowLandscape == null)
            {
                allowLandscape = controller.AllowLandscapeLogin();
            }

            // Unlocks rotation by overriding the portrait lock from the Activity attribute.
            if (allowLandscape.Value)
            {
                RequestedOrientation = ScreenOrientation.Unspecified;
            }

            if (savedInstanceState != null && savedInstanceState.ContainsKey(AllowLandscapeKey))
            {
                allowLandscape = savedInstanceState.GetBoolean(AllowLandscapeKey);
            }

            if (allowLandscape == null)
            {
                allowLandscape = controller.AllowLandscapeLogin();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Looks up the views, then probes the XML file to choose between the manual connection
        /// button and the multi-environment spinner. The click, barcode and terms handlers below
        /// are attached only after those awaited probes complete.
        /// </summary>
        private async Task SetupControls()
        {
            laySplash = FindViewById<LinearLayout>(Resource.Id.laySplash);
            layLogin = FindViewById<LinearLayout>(Resource.Id.layLogin);
            layConnection = FindViewById<LinearLayout>(Resource.Id.layConnection);

            txtServer = FindViewById<TextView>(Resource.Id.txtServer);
            txtPassword = FindViewById<TextView>(Resource.Id.txtPassword);
            txtDepot = FindViewById<TextView>(Resource.Id.txtDepot);
            txtUsername = FindViewById<TextView>(Resource.Id.txtUsername);

            versionNumber = FindViewById<TextView>(Resource.Id.txtNumber);

            chkSavePassword = FindViewById<CheckBox>(Resource.Id.chkSavePassword);
            chkWorkOffline = FindViewById<CheckBox>(Resource.Id.chkWorkOffline);
            spnMultiEnvironment = FindViewById<Spinner>(Resource.Id.spnMultiEnvironment);
            termsAndConditions = FindViewById<TextView>(Resource.Id.linkTextView);

            var hasElsaRaWebServiceXML = false;
            var containsMasterUrl = false;

            // If a probe throws, both flags keep false, so the manual connection button stays
            // visible and the spinner hidden.
            try
            {
                hasElsaRaWebServiceXML = await HasElsaRaWebServiceXML();

                if (hasElsaRaWebServiceXML)
                {
                    containsMasterUrl = await XmlContainsMasterUrl();
                }
            }
            catch (Exception ex)
            {
                DialogHelper.ShowWarning(this,
                    "Multi Environment Feature",
                    ex.Message);
            }

            var multiEnvironment = FindViewById<ImageButton>(Resource.Id.BtnMultiEnvironment);
            multiEnvironment.Click += btnOpenConnection;
            // Exactly one of the two controls shows. An existing file with a non-blank MasterUrl
            // hides the button and shows the spinner; every other case does the reverse.
            multiEnvironment.Visibility = hasElsaRaWebServiceXML && containsMasterUrl ? ViewStates.Gone : ViewStates.Visible;
            spnMultiEnvironment.Visibility = hasElsaRaWebServiceXML && containsMasterUrl ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<Button>(Resource.Id.btnOpenLogin).Click += btnOpenLogin;
            FindViewById<Button>(Resource.Id.btnLogin).Click += btnLogin_Click;
            FindViewById<Button>(Resource.Id.btnTestConnection).Click += btnTestConnection_Click;
            FindViewById<ImageButton>(Resource.Id.btnDiagnoseWebService).Click += btnDiagnoseWebService_Click;
            btnBarcode = FindViewById<BarcodeButton>(Resource.Id.btnBarcode);
            // The request code identifies the scanner's result when it comes back to this
            // activity.
            btnBarcode.SetupScanner(BarcodeRequestCode);
            btnBarcode.ScanEvent += btnBarcode_ScanEvent;
            versionNumber.Text = GetVersionNumber();

            SetUpTermsAndConditions();

            termsAndConditions.Click += TermsAndConditions_Click;
        }

        /// <summary>
        /// Wraps the whole title in a URLSpan so it renders as a link. The span's target is the
        /// title text itself; the real navigation is done by TermsAndConditions_Click.
        /// </summary>
        private void SetUpTermsAndConditions()
        {
            var termsAndConditionsTitle = Resources.GetString(Resource.String.ActivityTermsAndConditionsTitle);
            var styledTermsAndConditionsTitle = new SpannableString(termsAndConditionsTitle);
            styledTermsAndConditionsTitle.SetSpan(new URLSpan(termsAndConditionsTitle), 0, termsAndConditionsTitle.Length, SpanTypes.InclusiveInclusive);

            termsAndConditions.TextFormatted = styledTermsAndConditionsTitle;
        }

        /// <summary>
        /// Starts the viewer only when IntentHelper.IntentExists reports a handler for the intent;
        /// otherwise the tap does nothing.
        /// </summary>
        private void TermsAndConditions_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Intent.ActionView, Uri.Parse("https://vendor.example/page/site/documentation-v2"));

            if (IntentHelper.IntentExists(this, intent))
            {
                StartActivity(intent);
            }
        }

        private string GetVersionNumber()
        {
            var versionNumber = new System.Reflection.AssemblyName(System.Reflection.Assembly
                    .GetAssembly(typeof(AboutController)).FullName).Version;
            return string.Format($"{versionNumber}");
        }

        private void btnOpenConnection(object sender, EventArgs e)
        {
            SetFormState(FormState.Connection);
        }

        private void btnOpenLogin(object sender, EventArgs e)
        {
            SetFormState(FormState.Login);
        }

        /// <summary>
        /// Hides all three panels first, then shows the one matching the new state, so exactly one
        /// is visible. Invisible keeps the hidden panels' layout space.
        /// </summary>
        private void SetFormState(FormState state)
        {
            this.state = state;
            laySplash.Visibility = ViewStates.Invisible;
            layLogin.Visibility = ViewStates.Invisible;
            layConnection.Visibility = ViewStates.Invisible;

            switch (state)
            {
                case FormState.Splash:
                    laySplash.Visibility = ViewStates.Visible;
                    break;
                case FormState.Login:
                    layLogin.Visibility = ViewStates.Visible;
                    break;
                case FormState.Connection:
                    layConnection.Visibility = ViewStates.Visible;
                    break;
            }
        }

        /// <summary>
        /// Copies the controller's saved form state into the fields. It then opens the connection
        /// panel only when there is no saved server and no XML file; otherwise it opens the login
        /// panel. When the file has a MasterUrl, that URL has already replaced the saved server in
        /// txtServer, and GetFormState passes it to the controller to download the linked URLs.
        /// </summary>
        private async Task Initialize()
        {
            var result = controller.Initialize();
            ProcessResult(result);
            bool hasElsaRaWebServiceXML = await HasElsaRaWebServiceXML();

            if (string.IsNullOrWhiteSpace(result.Server) && !hasElsaRaWebServiceXML)
            {
                SetFormState(FormState.Connection);
            }
            else
            {
                SetFormState(FormState.Login);
                if (hasElsaRaWebServiceXML && await XmlContainsMasterUrl())
                {
                    var formState = GetFormState();
                    var linkedurls = controller.DownLoadLinkedURLs(formState.Session, formState.Server);

                    // An empty list leaves the spinner without an adapter and only warns the user.
                    if (linkedurls.Count > 0)
                    {
                        var dataAdapter = new ArrayAdapter<string>(this,
                            Android.Resource.Layout.SimpleSpinnerItem,
                            linkedurls.Select(url => url.Name).ToList());

                        dataAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        spnMultiEnvironment.Adapter = dataAdapter;
                        // The handler captures the downloaded list. Selecting position n puts that
                        // entry's URL into txtServer, replacing the master URL for login.
                        spnMultiEnvironment.ItemSelected += (_, args) =>
                        {
                            txtServer.Text = linkedurls[args.Position].URL;
                        };
                    }
                    else
                    {
                        DialogHelper.ShowWarning(this,
                            "Linked URL",
                            "Please ensure that one or more linked urls have been added to use this feature.");
                    }
                }
            }
        }

        private void btnTestConnection_Click(object sender, EventArgs e)
        {
            TestConnection();
        }

        /// <summary>
        /// Snapshots whatever is typed at the moment of the tap; the fragment runs the test.
        /// </summary>
        private void TestConnection()
        {
            LoginFormState formState = GetFormState();
            testConnectionFragment.TestConnection(controller, formState);
        }

        private void btnDiagnoseWebService_Click(object sender, EventArgs e)
        {
            DiagnoseWebService();
        }

        private void DiagnoseWebService()
        {
            var formState = GetFormState();
            diagnosticsFragment.DiagnoseWebService(controller, formState);
        }

        /// <summary>
        /// Copies the saved values into the fields; the work-offline box is not restored from them.
        /// </summary>
        private void ProcessResult(LoginFormState result)
        {
            txtUsername.Text = result.Username;
            txtPassword.Text = result.Password;
            chkSavePassword.Checked = result.SavePassword;
            txtDepot.Text = result.Depot;
            txtServer.Text = result.Server;
        }

        /// <summary>
        /// A username equal to the demo name after trimming and uppercasing forces offline mode. It
        /// also fills the default server name only when the server field is blank, then logs in as
        /// usual.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (txtUsername.Text.Trim().ToUpper() == "IHDEMO")
            {
                chkWorkOffline.Checked = true;
                if (txtServer.Text.Trim().Length == 0)
                {
                    txtServer.Text = "ihdemoserver";
                }
            }

            DoLogin();
        }

        private void DoLogin()
        {
            LoginFormState formState = GetFormState();
            loginTaskFragment.Login(controller, formState);
        }

        /// <summary>
        /// Export exposes this method to the Java side by name for UI tests. It builds the form
        /// state from the JSON instead of the fields, with a fixed device id, SavePassword on and
        /// WorkOffline off.
        /// </summary>
        [Export]
        public void XamarinUiTestDoLogin(string serializedXamarinLogInFormState)
        {
            var xamarinUiTestLogInFormState = JsonConvert.DeserializeObject<XamarinUiTestLogInFormState>(serializedXamarinLogInFormState);

            LoginFormState formState = new LoginFormState
            {
                Server = xamarinUiTestLogInFormState.WebServer,
                Username = xamarinUiTestLogInFormState.User,
                Password = xamarinUiTestLogInFormState.Password,
                SavePassword = true,
                Depot = xamarinUiTestLogInFormState.Depot,
                WorkOffline = false,
                DeviceId = $"XamarinUiTest-DeviceId",
                ElsaRaVersionNumber = string.Empty,
                IPAddress = string.Empty
            };

            loginTaskFragment.Login(controller, formState);
        }

        /// <summary>
        /// Text fields are trimmed. DeviceId and the version number are recomputed on every call,
        /// and IPAddress is always empty.
        /// </summary>
        private LoginFormState GetFormState()
        {
            return new LoginFormState
            {
                Server = txtServer.Text.Trim(),
                Username = txtUsername.Text.Trim(),
                Password = txtPassword.Text.Trim(),
                SavePassword = chkSavePassword.Checked,
                Depot = txtDepot.Text.Trim(),
                WorkOffline = chkWorkOffline.Checked,
                DeviceId = GetDeviceId(),
                ElsaRaVersionNumber = GetVersionNumber(),
                IPAddress = string.Empty
            };
        }

        /// <summary>
        /// Builds "Manufacturer-Model-username-depot" from the untrimmed fields. When this is
        /// longer than 50 characters only the last 50 are kept; a 62-character id loses its first
        /// 12 characters, so the manufacturer part is cut before the username and depot.
        /// </summary>
        private string GetDeviceId()
        {
            var username = txtUsername.Text;
            var depot = txtDepot.Text;
            var deviceId = $"{Build.Manufacturer}-{Build.Model}-{username}-{depot}";

            if (deviceId.Length > 50)
            {
                deviceId = deviceId.Substring(deviceId.Length - 50);
            }

            return deviceId;
        }

        /// <summary>
        /// If a session exists, this opens the mandatory-inspection activity (flagged as coming
        /// from login) when the helper requires it, or the menu otherwise. It then finishes this
        /// activity so back does not return to the login screen. Returns true so OnCreate skips all
        /// setup.
        /// </summary>
        private bool CheckSession()
        {
            var result = false;
            if (SessionLocator.GetSession(true) != null)
            {
                result = true;
                Intent activityIntent;
                if (new MandatoryInspectionHelper(SessionLocator.GetSession(false)).MandatoryInspectionNeeded())
                {
                    activityIntent = new Intent(this, typeof(MandatoryInspectionActivity));
                    activityIntent.PutExtra("FromLogin", true);
                }
                else
                {
                    activityIntent = new Intent(this, typeof(MenuActivity));
                }

                StartActivity(activityIntent);
                Finish();
            }

            return result;
        }

        private void HandleBarcode(string barcode)
        {
            if (barcode != String.Empty)
            {
                //Only take characters before the apk file name
                txtServer.Text = barcode.ToLower().Replace(ApkFilename, String.Empty);
            }
        }

        private void btnBarcode_ScanEvent(object sender, BarcodeButton.BarcodeEventArgs data)
        {
            HandleBarcode(data.BarcodeData);
        }
    }
}
