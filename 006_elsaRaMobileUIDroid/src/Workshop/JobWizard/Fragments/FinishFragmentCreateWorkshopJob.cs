/*
 * Replaces the finish step with one that first opens a new-job e-mail screen when the system
 * allows multiple mobile devices. Once that screen returns, the job is finished from
 * OnActivityResult. Without that option it finishes at once, as the base class does: failed-test
 * checks for a complete job and a plain save otherwise. Other request codes, such as the signature
 * captures, go to the base handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.EmailActivities;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    /// <summary>
    /// Specialised version that has an e-mail function when finished
    /// </summary>
    class FinishFragmentCreateWorkshopJob : FinishFragment
    {
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Whatever the email screen returns, including a skip, the job is then finished as usual.
            if (requestCode == RequestCodeCreateEmail)
            {
                if (controller.State.Complete)
                {
                    CompleteJobWithTestChecks();
                }
                else
                {
                    controller.SaveJob();
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void btnFinish_Click(object sender, EventArgs e)
        {
            // A job that fails ValidateSave is neither e-mailed nor saved.
            if(!controller.ValidateSave())
            {
                return;
            }

            if (session.SystemOptions.MultipleMobileDevices)
            {
                Intent intent = new Intent(Activity, typeof(NewWorkshopJobEmail));

                // Each default address is used only when its option is set, and an empty string is
                // passed otherwise, together with the customer and service default mobile
                // addresses.
                string orderedBy = session.MobileSystemOptions.UseOrderedByAsEmailDefault ? controller.State.Job.OrdByEmail : string.Empty;
                string deEmail = session.MobileSystemOptions.UseDelEmailAsDefault ? controller.State.Job.DelEmail : string.Empty;

                intent.PutExtra("Address1", AddressBuilder.BuildAddresses(orderedBy, controller.State.Job.CustomerDefaultMobileEmail, controller.State.Job.ServiceDefaultMobileEmail, deEmail));

                //send the record id
                intent.PutExtra("JobRecIdKey", controller.State.Job.InspRECID);

                // The e-mail screen also gets the job header record id and a flag set to hide the
                // system address.
                intent.PutExtra("HideSystemAddress", true);
                
                // Completion is deferred to OnActivityResult, which applies the failed-test checks
                // or the partial save branch.
                StartActivityForResult(intent, RequestCodeCreateEmail);
            }
            else
            {
                if (controller.State.Complete)
                {
                    CompleteJobWithTestChecks();
                }
                else
                {
                    controller.SaveJob();
                }
            }
        }
    }

}
