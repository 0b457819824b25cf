/*
 * Sets up a journey-based proof-of-delivery screen and opens the matching delivery-note email
 * activity. BuildController creates a journey controller from the session, the POD type, an image
 * loader and the journey step from the launching intent. It subscribes four controller events and
 * only then calls Initialize, so anything Initialize raises reaches the handlers.
 * CreateEmailActivity does nothing for manual journeys. Otherwise it picks the SOP or HOP email
 * activity depending on whether a contract is present.
 */
using System;
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.Email;
using elsaRa.Mobile.UI.Droid.Support;
namespace elsaRa.Mobile.UI.Droid.POD {
    [Activity(WindowSoftInputMode = Android.Views.SoftInput.StateHidden)]
    internal abstract class PODJourneyBase : PODBase {
        /// <summary>
        /// Launchers must put the journey step string under this intent extra; if it is missing,
        /// GetStringExtra passes null to the controller.
        /// </summary>
        public const string JourneyStepKey = "JourneyStep";

        protected override void BuildController() {
            this.controller = new JourneyPODController(
                SessionLocator.GetSession(false),
                this.PODType,
                new ImageLoader(this.Session, this),
                Intent.GetStringExtra(PODJourneyBase.JourneyStepKey));

            this.controller.ShowMessage += new EventHandler<ShowMessageEventArgs>(controller_ShowMessage);
            this.controller.FormStateChanged += new EventHandler(controller_FormStateChanged);
            this.controller.CheckButtonClicked += new EventHandler<PODController.PODButtonClickedArgs>(controller_CheckBtnClicked);
            this.controller.ItemMemoBtnClicked += new EventHandler<PODController.PODButtonClickedArgs>(controller_ItemMemoBtnClicked);

            this.controller.Initialize();
        }

        /// <summary>
        /// Opens the email activity handler.
        /// </summary>
        public override void CreateEmailActivity() {
            if (this.controller.State.ManualJourney == null) {
                // A null Contract selects the SOP email activity, and any contract selects the HOP
                // one.
                var intent = (controller.State.Contract == null) ?
                    this.BuildSopIntent() : this.BuildHopIntent();

                // The pre-set recipient is the controller state's email, sent alongside the
                // identifiers added by the builder.
                intent.PutExtra("Address1", this.controller.State.Email);
                intent.PutExtra("HideSystemAddress", true); // don't allow the user to change the pre-set email address
                this.StartActivity(intent);
            }
        }

        /// <summary>
        /// Builds the sop intent.
        /// </summary>
        /// <returns></returns>
        private Intent BuildSopIntent() {
            var intent = new Intent(this, typeof(JM_SOP_DeliveryNoteEmailActivity));

            // Both builders write the same three extras under the same keys and differ only in the
            // target activity.
            intent.PutExtra("journeyNumberKey", this.controller.State.PODNo);
            intent.PutExtra("contractNumberKey", this.controller.State.ContNo);
            intent.PutExtra("mobileActionRecIdKey", this.controller.State.MobileRecId);

            return intent;
        }

        /// <summary>
        /// Builds the hop intent.
        /// </summary>
        /// <returns></returns>
        private Intent BuildHopIntent() {
            var intent = new Intent(this, typeof(JM_HOP_DeliveryNoteEmailActivity));

            intent.PutExtra("journeyNumberKey", this.controller.State.PODNo);
            intent.PutExtra("contractNumberKey", this.controller.State.ContNo);
            intent.PutExtra("mobileActionRecIdKey", this.controller.State.MobileRecId);

            return intent;
        }
    }
}
