/*
 * Runs a workshop journey step as a delivery or collection screen; the journey step and delivery
 * type come from the launching intent. On resume, a background search loads the matching job into
 * the controller until one search succeeds. The details, items and, when item images are captured,
 * photos tabs share that controller through InitializeFragment. Back presses go to the tab manager
 * first and then act on the controller's form state. Form state changes re-select the matching tab
 * on the UI thread. The email action opens a collection or delivery note email screen with
 * addresses taken from the controller and the works order.
 */
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.Models;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.Core.POD;
using static elsaRa.Mobile.UI.Droid.POD.Collection;
using static elsaRa.Mobile.UI.Droid.POD.Delivery;
using elsaRa.Mobile.UI.Droid.Support;
using Android.Content;
using elsaRa.Mobile.UI.Droid.Email;
using elsaRa.Mobile.Core.Email;
using System.Diagnostics;
using Android.Runtime;
using Android.Views;
using Android.App;
using Xamarin.Essentials;
using Android.Widget;
using Android.Media;
using UniversalImageLoader.Core;
using Android.Database;
using Android.Locations;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Text;
using System;
using AppBusinessClasses = elsaRa.Mobile.AppBusinessServices;

namespace elsaRa.Mobile.UI.Droid.POD.Manual_Tile
{
    [Activity(WindowSoftInputMode = SoftInput.StateUnspecified | SoftInput.AdjustResize)]
    class WorkshopJourneyBase : PODBase
    {
        /// <summary>
        /// Replaced by the step deserialized from the journeyStep extra when one is passed;
        /// otherwise it stays a new empty step.
        /// </summary>
        public JourneyStep JourneyStep = new JourneyStep();

        public bool dataReceived = false;
        /// <summary>
        /// One progress dialog, reused for every search.
        /// </summary>
        ProgressDialogHelper dialogueHelper = new ProgressDialogHelper();

        protected override async void OnCreate(Bundle bundle)
        {
            ProofOfDelType type;
            // A missing or unparsable deliveryType leaves PODType unchanged.
            if (Enum.TryParse(Intent.GetStringExtra("deliveryType"), out type))
            {
                PODType = type;
            }

            var passedJourneyStep = Intent.GetStringExtra("journeyStep");
            if (!String.IsNullOrEmpty(passedJourneyStep))
            {
                JourneyStep = JsonConvert.DeserializeObject<JourneyStep>(passedJourneyStep);
            }

            if (!dataReceived)
            {
                base.OnCreate(bundle);
            }
        }
        async Task PerformSearch()
        {           
            // Runs the search on a worker thread so the UI stays responsive; any exception
            // surfaces at the await in OnResume.
            await Task.Run(() =>
            {
                // The journey number and contract number are set on the controller before Search
                // is given the step's reference.
                controller.JourneyId = JourneyStep.JourneyNumber;
                controller.SearchContNo = JourneyStep.ContNo;
                controller.Search(JourneyStep.Reference);
            });
        }
                
        public override void OnBackPressed()
        {
          
            // The form state decides only when the tab manager does not take the back press.
            // Counting stock asks before abandoning and closing, photos resets the controller
            // without closing, and any other state just closes.
            if (!tabManager.GoBack())
            {
                switch (controller.State.State)
                {
                    case PODFormState.StateEnum.CountingStock:
                        CheckAbandon(true);
                        break;
                    case PODFormState.StateEnum.Photos:
                        controller.Reset();
                        break;
                    default:
                        this.Finish();
                        break;
                }
            }
        }
        void CheckAbandon(bool finish)
        {
            // JourneyAbandonTitle is a format string filled in with the POD name.
            var bodyText = string.Format(Resources.GetString(Resource.String.JourneyAbandonTitle), podName);
            var yesText = Resources.GetString(Resource.String.YesRemove);
            DialogHelper.ShowYesNo(this, bodyText, yesText,
                (x, y) =>
                {
                    // On yes, abandoned notes are written before the reset; on no, nothing
                    // happens.
                    controller.CreateAbandonedNotes();
                    controller.Reset();
                    if (finish)
                    {
                        Finish();
                    }
                },
                (x, y) => { });
        }
        protected override async void OnResume()
        {
            base.OnResume();
            if (!dataReceived)
            {

                // The dialog is dismissed in finally whether the search succeeds or throws; a
                // failure is only written to the console.
                this.dialogueHelper.Show(this, "Searching.....");
                try
                {
                    // dataReceived becomes true only after a successful search, so a later resume
                    // retries a failed one.
                    await PerformSearch();
                    dataReceived = true;
                }
                catch(System.Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                }
                finally
                {
                    this.dialogueHelper.Dismiss();
                }                
            }
           
        }
        protected override void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, Resource.Id.PODContainer);
            tabManager.AddFragment(podName, PodTag);
            tabManager.AddFragment(Resource.String.Items, ItemsTag);
            // The photos tab is added only when the controller captures item images.
            if (controller.CaptureItemImages)
            {
                tabManager.AddFragment(Resource.String.Photos, FourPhotoTag);
            }
            tabManager.ShowTabs();
        }
        /// <summary>
        /// Virtual so subclasses can supply other fragments. A checklist fragment can be created
        /// here even though SetupTabs adds no checklist tab, and unknown tags return null.
        /// </summary>
        protected virtual Fragment GetFragment(string tag)
        {
            Fragment Action;
            switch (tag)
            {
                case PodTag:
                    Action = new WorkshopJourneyDetailsFragment();
                    break;
                case ItemsTag:
                    Action = new PODItemsFragment();
                    break;
                case FourPhotoTag:
                    Action = new PODFourPhotoFragment();
                    break;
                case ChecklistTag:
                    Action = new PODCheckListsFragment();
                    break;
                default:
                    Action = null;
                    break;
            }
            return Action;
        }
        public override void CreateEmailActivity()
        {
            // Collections use the delivery email address when present, otherwise the address lines
            // found for the account. Either is combined with the ordered-by address and the works
            // order's collection email, and a missing works order passes null.
            if (PODType == ProofOfDelType.Collection)
            {
                Intent emailIntent = new Intent(this, typeof(WorkshopCollectionNoteEmailActivity));
                var EmailAddress = controller.GetDelEmailAddress();
                if (!String.IsNullOrEmpty(EmailAddress))
                {
                    emailIntent.PutExtra("Address1", AddressBuilder.BuildAddresses(controller.GetOrdByEmailAddress(), controller.State.WorksOrder?.CollEmail, EmailAddress, ""));
                }
                else
                {
                    emailIntent.PutExtra("Address1", AddressBuilder.BuildAddresses(controller.GetOrdByEmailAddress(), controller.State.WorksOrder?.CollEmail, controller.SearchForAddressLines(controller.Acct), ""));
                }
                emailIntent.PutExtra("WOPJobNoKey", controller.State.ContNo);
                emailIntent.PutExtra("journeyNumberKey", JourneyStep.JourneyNumber);
                emailIntent.PutExtra("mobileActionRecIdKey", controller.State.MobileRecId);
                emailIntent.PutExtra("HideSystemAddress", true);
                this.StartActivity(emailIntent);
            }
            else
            {
                // Deliveries use the works order's CRM delivery email and the delivery email
                // address. Both branches pass the same contract, journey and record id extras and
                // hide the system address.
                Intent emailIntent = new Intent(this, typeof(WorkshopDeliveryNoteEmailActivity));
                emailIntent.PutExtra("Address1", AddressBuilder.BuildAddresses(controller.GetOrdByEmailAddress(), controller.State.WorksOrder?.CRMDeliveryEmail, controller.GetDelEmailAddress(), ""));
                emailIntent.PutExtra("WOPJobNoKey", controller.State.ContNo);
                emailIntent.PutExtra("journeyNumberKey", JourneyStep.JourneyNumber);
                emailIntent.PutExtra("mobileActionRecIdKey", controller.State.MobileRecId);
                emailIntent.PutExtra("HideSystemAddress", true);
                this.StartActivity(emailIntent);
            }
        }
        protected override void SetPodName()
        {
            // Compares the raw extra, so only exactly "Delivery" gives the delivery name; any
            // other or missing value gives the collection name.
            if (Intent.GetStringExtra("deliveryType") == "Delivery")
            {
                podName = this.Resources.GetString(Resource.String.POD_Delivery);
            }
            else
            {
                podName = this.Resources.GetString(Resource.String.POD_Collection);
            }
        }
        public override void InitializeFragment(Fragment fragment)
        {
            // Hands the shared controller to each known fragment type, and the details fragment
            // also gets the session and POD type. Any other fragment is left as it is.
            switch (fragment)
            {
                case WorkshopJourneyDetailsFragment _:
                    (fragment as WorkshopJourneyDetailsFragment).Init(controller, Session, PODType);
                    break;
                case PODItemsFragment _:
                    (fragment as PODItemsFragment).Init(controller);
                    break;
                case PODPhotosFragment _:
                    (fragment as PODPhotosFragment).Init(controller);
                    break;
                case PODFourPhotoFragment _:
                    (fragment as PODFourPhotoFragment).Init(controller);
                    break;
                case PODCheckListsFragment _:
                    (fragment as PODCheckListsFragment).Init(controller);
                    break;
            }
        }
        protected override void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Marshalled to the UI thread, and the null check covers a state change that arrives
            // before the tabs exist. The tabs are shown again and the tab FindTabTag returns for
            // the current state is selected.
            RunOnUiThread(() =>
            {
                if (tabManager != null)
                {
                    tabManager.ShowTabs();
                    tabManager.SelectTab(FindTabTag());
                }
            });
        }
    }
}
