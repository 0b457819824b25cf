/*
 * Runs the over-the-counter signature screen, which waits for signature requests while visible and
 * opens signature capture for each one. OnCreate gets the controller from the task fragment or
 * creates and stores one, then creates a polling worker with no service. OnResume starts polling
 * and OnPause stops it and saves state. A found request is copied into the controller state and
 * OTCSignatureCaptureActivity is started for a result. That result stores and saves the signature
 * when it is Ok, then tells the worker it may look for the next request.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Services;
using elsaRa.Mobile.UI.Droid.SignatureCapture;
using elsaRa.Mobile.UI.Droid.Support;
namespace elsaRa.Mobile.UI.Droid.POD
{
    [Activity(Label = "@string/OverTheCounterSignature", WindowSoftInputMode = SoftInput.AdjustResize)]
    internal class OverTheCounterActivity : ActivityBase
    {
        /// <summary>
        /// Request code that links OnActivityResult to the signature capture started here.
        /// </summary>
        private const int RequestCodeSignature = 0;

        private OverTheCounterTaskFragment taskFragment;
        private OverTheCounterController controller;
        private OverTheCounterPollingWorker pollingWorker;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<OverTheCounterTaskFragment>(FragmentManager, "OverTheCounterTaskFragment");

            // Reuses a controller already stored on the task fragment, otherwise creates,
            // initializes and stores one.
            if (taskFragment.Controller == null)
            {
                controller = new OverTheCounterController(Session);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
                controller = taskFragment.Controller;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // With a null service, a failure inside the polling loop ends polling without posting
            // an error notification.
            pollingWorker = new OverTheCounterPollingWorker(null, Session);
            pollingWorker.SignatureRequestFound += PollingWorker_SignatureRequestFound;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A new polling thread starts on each resume; an earlier thread ends at its next loop
            // check.
            pollingWorker.Start();
        }

        protected override void OnPause()
        {
            base.OnPause();

            pollingWorker.Stop();
            // Polling stops before the state is saved.
            controller.SaveState();
        }

        private void PollingWorker_SignatureRequestFound(object sender, OverTheCounterEventArgs e)
        {
            // Runs on the worker's polling thread. The message's type, target, description and
            // parameters become the state that the capture and save steps use.
            controller.State.MessageType = e.Message.Type;
            controller.State.MessageTarget = e.Message.Target;
            controller.State.PrintedName = e.Message.Description;
            controller.State.MessageParameters = e.Message.Parameters;

            Intent intent = new Intent(this, typeof(OTCSignatureCaptureActivity));
            // Any signature already in state and the printed name go to the capture screen as its
            // starting values.
            intent.PutExtra("Image", controller.State.Signature);
            intent.PutExtra("PrintedNameKey", controller.State.PrintedName);
            StartActivityForResult(intent, RequestCodeSignature);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == RequestCodeSignature)
            {
                if (resultCode == Result.Ok)
                {
                    // The capture screen returns the signature bytes and the printed name under
                    // the same keys it was given.
                    byte[] imageBmp = data.GetByteArrayExtra("Image");
                    controller.State.Signature = imageBmp;

                    string name = data.GetStringExtra("PrintedNameKey");
                    controller.State.PrintedName = name;

                    controller.SaveSignature();
                }
                // Runs for every result on this request, including a cancel. The worker clears its
                // busy flag after its delay and can then report the next request.
                pollingWorker.FinishedProcessingMessage();
            }
            else
                base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
