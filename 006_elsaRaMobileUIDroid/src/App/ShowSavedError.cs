/*
 * Marks a stored error record as read when the screen opens, and as emailed only when the base
 * send reports success. The record's id comes from the launching intent.
 */
using Android.OS;

using elsaRa.Mobile.AppBusinessServices.ErrorManagement;
using static elsaRa.Mobile.AppBusinessServices.Models.Error;


namespace elsaRa.Mobile.UI.Droid.App
{
   class ShowSavedError : ShowError
   {
      protected override void OnCreate(Bundle savedInstanceState)
      {
         base.OnCreate(savedInstanceState);

         UpdateErrorStatus(ErrorStatus.Read);
      }

      protected override bool SendEmail()
      {
         var sendEmailResult = base.SendEmail();

         if(sendEmailResult)
         {
            UpdateErrorStatus(ErrorStatus.EmailSent);
         }

         return sendEmailResult;
      }

      void UpdateErrorStatus(ErrorStatus status)
      {
         var errorId = Intent.GetIntExtra(ErrorIdKey, 0);

         // An id of 0 is the default when the intent carries no id under ErrorIdKey, so no stored
         // record is updated.
         if (errorId != 0)
         {
            ErrorDatabaseWrapper.UpdateStatus(errorId, status);
         }
      }
   }
}
