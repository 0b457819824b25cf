/*
 * Overrides the Send button so that a successful send returns the controller's ContractNo under
 * "contractNoKey" with an Ok result and then closes the activity. A failed send leaves the screen
 * open.
 */
using System;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.Email;


namespace elsaRa.Mobile.UI.Droid.Email.JMCollectionNote
{
    class JMCollectionNoteEmailFragment : SendEmailFragment
    {
        protected override void btnSend_Click(object sender, EventArgs e)
        {
            if (controller.SendEmail())
            {
                // Throws if the hosting activity supplied any other controller type.
                JMCollectionNoteController jmClosedController = (controller as JMCollectionNoteController)
                    ?? throw new NullReferenceException(nameof(JMCollectionNoteController));
                Android.Content.Intent data = new Android.Content.Intent();
                data.PutExtra("contractNoKey", jmClosedController.ContractNo);
                Activity.SetResult(Android.App.Result.Ok, data);
                Activity.Finish();
            }

        }
    }
}
