/*
 * Hosts the service-due screen. It builds a ServiceDueController from the launching intent's
 * extras and shows one ServiceDueFragment wired to that controller. When the controller raises
 * ReturnResults, it packs the controller state into a result intent and finishes. Leaving by Back
 * or the action-bar Home button asks for confirmation only while ServiceDueItems is non-empty, and
 * a Yes answer comes back through HandleQuestionDialogYes. Every exit path calls controller.Reset
 * before Finish.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceDue;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.UI.Droid.Support.Dialogs.QuestionDialogFragment;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;


namespace elsaRa.Mobile.UI.Droid.ServiceModule.ServiceDue
{
    [Activity(Label = "@string/ServiceDue", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class ServiceDueActivity : MVVMSingleFragmentActivityBase<ServiceDueController>, IQuestionDialogListener
    {
        /// <summary>
        /// Intent extra keys shared by the activities that launch this one and read its result;
        /// ItemNoKey, ItemDescKey and DepotTransferItemKey are used in both directions.
        /// </summary>
        public const string ItemNoKey = "ItemNoKey";
        public const string ItemDescKey = "ItemDescKey";
        public const string ServiceDueKey = "ServiceDueKey";
        public const string ScreenFromKey = "ScreenFromKey";
        public const string DepotTransferItemKey = "DepotTransferItemKey";
        public const string ReturnedResultsKey = "ReturnedResultsKey";
        public const string ReturnedActionKey = "ReturnedAction";

        /// <summary>
        /// Ids passed to the question dialog so HandleQuestionDialogYes can tell which exit was
        /// confirmed.
        /// </summary>
        protected const int DialogIdAbandon = 1;
        protected const int DialogIdHome = 2;
        
        protected override string FragmentTag => "ServiceDueFragment";

        protected override Func<Fragment> FragmentConstructor
        {
            get
            {
                return () => { return new ServiceDueFragment(); };
            }
        }

        protected override ServiceDueController BuildNewController()
        {
            // GetIntExtra returns 0 when ScreenFromKey is absent, so a caller that omits it gets
            // the enum member whose value is 0.
            var screenName = (ServiceDueEnums.ScreenServiceDueFrom) this.Intent.GetIntExtra(ScreenFromKey, 0);
            var itemNo = this.Intent.GetStringExtra(ItemNoKey);
            var itemDesc = this.Intent.GetStringExtra(ItemDescKey);
            var itemsJson = this.Intent.GetStringExtra(ServiceDueKey);
            var depotTransferItemJSON = string.Empty;

            // The depot transfer JSON is read only when the screen was opened from BookOut; for
            // any other screen an empty string goes to the controller.
            if (screenName == ServiceDueEnums.ScreenServiceDueFrom.BookOut)
            {
                depotTransferItemJSON = this.Intent.GetStringExtra(DepotTransferItemKey);
            }

            List<ServiceDueSearchResult> searchResults = new List<ServiceDueSearchResult>();
            // A missing or blank ServiceDueKey leaves the empty list in place and skips
            // deserialization.
            if (!string.IsNullOrWhiteSpace(itemsJson))
            {
                searchResults = JsonConvert.DeserializeObject<List<ServiceDueSearchResult>>(itemsJson);
            }

            var workflow = new ServiceDueController(Session, itemDesc, itemNo, screenName, searchResults,depotTransferItemJSON);
            return workflow;
        }

        /// <summary>
        /// Both dialog ids have the same outcome: the controller is reset and the activity closes,
        /// with no SetResult call here.
        /// </summary>
        public virtual void HandleQuestionDialogYes(int dialogId)
        {
            switch (dialogId)
            {
                case DialogIdAbandon:
                    controller.Reset();
                    this.Finish();
                    break;
                case DialogIdHome:
                    controller.Reset();
                    this.Finish();
                    break;
            }
        }

        /// <summary>
        /// Answering No keeps the user on the screen.
        /// </summary>
        public void HandleQuestionDialogNo(int dialogId) { }


        /// <summary>
        /// Hands the controller to the fragment; fragments of any other type are ignored.
        /// </summary>
        public virtual void InitializeFragment(Fragment fragment)
        {
            if (fragment is ServiceDueFragment)
            {
                ((ServiceDueFragment)fragment).Init(controller);
            }
        }
        public override void OnBackPressed()
        {
            // Confirmation is needed only when there are items that would be discarded; with an
            // empty list the screen resets and closes straight away.
            if (controller.State.ServiceDueItems.Count > 0)
            {
                ShowAbandonMessage(DialogIdAbandon);
            }
            else
            {
                controller.Reset();
                this.Finish();
                
            }
           
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Android.Resource.Id.Home is the up button enabled in OnCreate; routing it through
            // HandleHomePress gives it the same confirmation rule as Back.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.HandleHomePress();
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }



        #region Overrides
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
           
            // The matching unsubscribe is in OnDestroy.
            controller.ReturnResults += controller_ReturnResults;
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Raises the state-changed notification on every resume, so listeners pick up the
            // current state when the activity returns to the foreground.
            controller.RaiseStateChanged();
        }
        protected override void OnPause()
        {
            base.OnPause();
            // State is saved on every pause, before the activity can be stopped or destroyed.
            controller.SaveState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.ReturnResults -= controller_ReturnResults;
            }
        }


        #endregion



        #region Private Methods
        protected void ShowAbandonMessage(int dialogId)
        {
            var message = this.Resources.GetString(Resource.String.LeaveDialog);
            // LeaveDialog is a format string, and the service-due screen name fills its
            // placeholder.
            message = string.Format(message, Resources.GetString(Resource.String.sreenNameServiceDue));
     
            DialogHelper.ShowAreYouSureFragment(this, message, dialogId);
        }

        protected virtual void HandleHomePress()
        {
            if (controller.State.ServiceDueItems.Count > 0)
            {
                ShowAbandonMessage(DialogIdHome);
            }
            else
            {
                controller.Reset();
                this.Finish();                
            }
        }
        #endregion


        public void controller_ReturnResults(object sender, EventArgs e)
        {           
            var resultIntent = new Intent();
            // With the null-conditional, a null list compares as false. A null or empty list
            // therefore returns an Ok result with no extras, which the caller can detect by the
            // absent ReturnedResultsKey.
            if (controller.State.ServiceDueItems?.Count > 0)
            {
              

                // Items are returned as JSON, the same format BuildNewController reads from
                // ServiceDueKey, and ReturnedAction is sent as its int value.
                var returnedResults = JsonConvert.SerializeObject(controller.State.ServiceDueItems);
                resultIntent.PutExtra(ReturnedResultsKey, returnedResults);
                resultIntent.PutExtra(ReturnedActionKey, (int)controller.State.ReturnedAction);
                resultIntent.PutExtra(ItemNoKey, controller.State.ItemNo);
                resultIntent.PutExtra(ItemDescKey, controller.State.ItemDesc);
                resultIntent.PutExtra(DepotTransferItemKey, controller.State.DepotTransferItemJSON);
            }
            // Result.Ok is set in every case, whether or not extras were added.
            this.SetResult(Result.Ok, resultIntent);
            controller.Reset();
            this.Finish();
        }
    }
}
