/*
 * Saves unhandled exceptions from both the Android and AppDomain paths to the error database along
 * with the app version, and initializes the image loader once at startup. The handlers are
 * attached in the constructor, so they are in place before OnCreate runs.
 */
using Android.Runtime;
using elsaRa.Mobile.AppBusinessServices.ErrorManagement;
using Android.App;
using Android.Content;
using System;
using elsaRa.Mobile.AppBusinessServices.Enums;
using Android.Content.PM;
using Android.OS;


namespace elsaRa.Mobile.UI.Droid
{
  [Application(Logo = "@drawable/app_logo", Icon = "@drawable/app_icon", Label = "@string/elsaRaMobile", Theme = "@style/MainStyle")]
  class elsaRaMobile : Application
  {  
    public elsaRaMobile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
      AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
      AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledExceptionRaiser;
    }

    public override void OnCreate()
    {
      base.OnCreate();

      ImageLoaderBuilder builder = new ImageLoaderBuilder(this);
      builder.InitImageLoader();
    }

    void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
    {
      //calls to remote service should be wrapped in a try-catch.  If not we will hit this.
      ErrorDatabaseWrapper.SaveError(e.Exception, ErrorSource.Source.AndroidUIError, GetVersionText());
      // The exception is left unhandled, so the runtime still terminates after the error has been
      // saved.
      e.Handled = false;
    }

    void AppDomain_UnhandledExceptionRaiser(object sender, UnhandledExceptionEventArgs e)
    {
      ErrorDatabaseWrapper.SaveError((System.Exception)e.ExceptionObject, ErrorSource.Source.AppDomainError, GetVersionText());
    }

    private string GetVersionText()
    {
      try
      {
        // If the package lookup fails, fixed text is returned instead, so building the version
        // string cannot throw inside a crash handler.
        PackageInfo info = this.PackageManager.GetPackageInfo(this.PackageName, 0);
        return $"Version: {info.VersionName}";
      }
      catch
      {
        return "Cannot Resolve Version";
      }
    }

    /// <summary>
    /// This exception carries no message or inner exception, so only its type identifies the case.
    /// </summary>
    public class SessionLostException : System.Exception
    {
      public SessionLostException() : base() { }
    }

  }
}
