using Android.App;
using Android.OS;
using Android.Widget;

using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.Core;

namespace elsaRa.Mobile.UI.Droid.App
{
    /// <summary>
    /// Shows an error passed in the intent (type, message and stack trace) and lets the user send
    /// it by email: the email goes to the server as an ErrorEmail transaction of the session.
    /// </summary>
    [Activity(Label = "@string/Error")]
    class ShowError : Activity
    {
        public const string ExceptionTypeKey = "ExceptionTypeKey";
        public const string MessageKey = "MessageKey";
        public const string StackTraceKey = "StackTraceKey";
        public const string ErrorIdKey = "ErrorIdKey";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ShowError);

            FindViewById<TextView>(Resource.Id.txtExceptionType).Text = Intent.GetStringExtra(ExceptionTypeKey);
            FindViewById<TextView>(Resource.Id.txtErrorMessage).Text = Intent.GetStringExtra(MessageKey);
            FindViewById<TextView>(Resource.Id.txtStackTrace).Text = Intent.GetStringExtra(StackTraceKey);

            FindViewById<Button>(Resource.Id.btnSendErrorEmail).Click += (sender, e) =>
            {
                var sent = SendEmail();
                Toast.MakeText(this, sent ? Resource.String.ErrorEmailQueued : Resource.String.ErrorEmailNotSent, ToastLength.Long).Show();
            };
        }

        /// <summary>
        /// Queues the error email; false when nobody is signed in, since the email needs a session.
        /// </summary>
        protected virtual bool SendEmail()
        {
            var session = SessionLocator.GetSession(false);

            if (session == null)
            {
                return false;
            }

            var parameters = new ErrorEmailParameters
            {
                Type = Intent.GetStringExtra(ExceptionTypeKey),
                Message = Intent.GetStringExtra(MessageKey),
                StackTrace = Intent.GetStringExtra(StackTraceKey),
                Depot = session.Depot,
                MobileVersionNumber = PackageManager.GetPackageInfo(PackageName, 0).VersionName
            };

            session.SaveTransaction(TransactionType.ErrorEmail, parameters);
            return true;
        }
    }
}
