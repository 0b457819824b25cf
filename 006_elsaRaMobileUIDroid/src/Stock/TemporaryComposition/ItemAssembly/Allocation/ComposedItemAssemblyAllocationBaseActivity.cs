/*
 * Hosts the screen where items are allocated to a composed item group. The activity builds its
 * controller from the group code passed in the launching intent. It listens to the controller's
 * ShowMessage event and shows each message type as a localized dialog, building the message table
 * only when first needed. On cancel it hands the controller's record id and serialized items back
 * to the caller as an OK result. It stops listening to the controller when destroyed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly.Allocation
{
    [Activity(Label = "@string/appTitle")]
    class ComposedItemAssemblyAllocationBaseActivity : MVVMSingleFragmentActivityBase<ComposedItemAssemblyAllocationBaseController>
    {
        /// <summary>
        /// The first key is read from the starting intent; the other two are written into the
        /// result intent on cancel.
        /// </summary>
        public const string SerializedGroupKey = "SerializedGroupKey";
        public const string GroupRecIdKey = "GroupRecIDKey";
        public const string SerializedItemsKey = "SerializedItemsKey";

        /// <summary>
        /// Stays null until the first message that is not about offline data arrives.
        /// </summary>
        private Dictionary<AssemblyControllerBase.MessageType, string> messageDictionary = null;

        protected override Func<Fragment> FragmentConstructor => () => new ComposedItemAssemblyAllocationFragment();
        protected override string FragmentTag => nameof(ComposedItemAssemblyAllocationFragment);

        protected override ComposedItemAssemblyAllocationBaseController BuildNewController()
        {
            // The group code is required, so a missing extra throws before any controller or
            // subscription exists.
            string groupCode = Intent.GetStringExtra(SerializedGroupKey)
                                ?? throw new NullReferenceException("groupCode");
            var returnValue = new ComposedItemAssemblyAllocationBaseController(Session, groupCode);
            // This subscription is undone in OnDestroy.
            returnValue.ShowMessage += Controller_ShowMessage;
            return returnValue;
        }

        private void Controller_ShowMessage(object sender, DelegateMessageEnumEventArgs<AssemblyControllerBase.MessageType> e)
        {
            string message;
            string title;
            // The offline-data case runs first on the UI thread as a yes/no dialog. The event's
            // YesListener lets the controller decide what "yes" does; "no" gets no listener.
            if( e.Message == AssemblyControllerBase.MessageType.UnableToAccessOfflineData )
            {
                title = Resources.GetString(Resource.String.alert_dialog_title_unable_to_continue);
                message = Resources.GetString(Resource.String.message_template_unable_to_access_offline_data_templ);
                RunOnUiThread(() => DialogHelper.ShowYesNo(this, title, message, e.YesListener, null));
                return;
            }
            if( messageDictionary == null )
                InitialiseMessageDictionary();
            // A message type with no entry, such as a newly added enum value, falls back to the
            // generic unexpected-error text.
            message = messageDictionary.ContainsKey(e.Message) ? messageDictionary[e.Message] : Resources.GetString(Resource.String.warning_unexpected_error);
            // Every other message is shown as a warning under the same "unable to continue" title.
            DialogHelper.ShowWarning(this, Resource.String.alert_dialog_title_unable_to_continue, message);
        }

        private void InitialiseMessageDictionary()
        {
            // The text for each message type is looked up from resources once, on first use, and
            // then reused.
            messageDictionary = new Dictionary<AssemblyControllerBase.MessageType, string>
            {
               { AssemblyControllerBase.MessageType.CodeNotRecognised, Resources.GetString(Resource.String.message_pattern_match_product_not_found) },
               { AssemblyControllerBase.MessageType.CurrentItemGroupHasCompleteAllocation, Resources.GetString(Resource.String.message_item_group_has_complete_allocation) },
               { AssemblyControllerBase.MessageType.ExpirationDatesInvalid, Resources.GetString(Resource.String.warning_expiration_dates_invalid) },
               { AssemblyControllerBase.MessageType.ItemsExceedAllocation, Resources.GetString(Resource.String.message_item_exceeds_requirement_update_update_template) },
               { AssemblyControllerBase.MessageType.MissingGroupRequirementsOnEntry, Resources.GetString(Resource.String.message_group_allocation_missing) },
               { AssemblyControllerBase.MessageType.NenExpirableScanned, Resources.GetString(Resource.String.message_scan_item_not_expirable) },
               { AssemblyControllerBase.MessageType.NewItemGroup, Resources.GetString(Resource.String.new_item_group_notification) },
               { AssemblyControllerBase.MessageType.NoOfflineDataCantAccept, Resources.GetString(Resource.String.message_template_offline_cannot_accept_not_available_templ) },
               { AssemblyControllerBase.MessageType.NotAllowed, Resources.GetString(Resource.String.message_not_allowed) },
               { AssemblyControllerBase.MessageType.UnableToAccessOfflineData, Resources.GetString(Resource.String.message_template_unable_to_access_offline_data_templ) }
             };
        }

        /// <summary>
        /// Cancelling still returns Result.Ok, so the caller always receives the group record id
        /// and the current serialized items.
        /// </summary>
        protected override void HandleActivityCancel()
        {
            var backIntent = new Intent();
            backIntent.PutExtra(GroupRecIdKey, controller.ItemRecId);
            backIntent.PutExtra(SerializedItemsKey, this.controller.SerializedItems);
            SetResult(Result.Ok, backIntent);
            Finish();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The controller is checked for null before the handler is removed.
            if(controller != null)
                controller.ShowMessage -= Controller_ShowMessage;
        }
    }
}
