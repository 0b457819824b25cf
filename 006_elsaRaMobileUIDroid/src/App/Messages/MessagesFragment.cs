/*
 * Shows the push-message list using MessageAdapter. The host must call Init with a
 * MessageController after the view exists, because OnResume and delete refresh through that
 * controller and adapter. A tap raises MessageSelected. A long press opens PushMessageItemActivity
 * for messages that carry serialized items. The menu's delete action asks for confirmation first,
 * and the answer comes back through the question-dialog callbacks, matched by dialog id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.App.Messages
{
    internal class MessagesFragment : ListFragment, QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// Dialog id passed to the confirmation dialog and checked again in
        /// HandleQuestionDialogYes.
        /// </summary>
        private const int ConfirmDeleteCompletedDialog = 1;
        /// <summary>
        /// Request code for the item activity started on long press.
        /// </summary>
        private const int PushMessageItemRequestCode = 2;

        MessageController controller;
        public delegate void MessageSelectedHandler(PushMessage message);

        //Event that is caught when calling Activity wants to receive event
        public event MessageSelectedHandler MessageSelected;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needed so OnCreateOptionsMenu is called and the delete action appears.
            SetHasOptionsMenu(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.Messages, container, false);
        }

        public override void OnResume()
        {
            base.OnResume();
            RefreshMessages();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.messages, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.actionDeleteCompletedMessages)
            {
                DialogHelper.ShowAreYouSure(Activity, Resource.String.MessagesDeleteCompleted, (ConfirmDeleteCompletedDialog), Tag);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void HandleQuestionDialogYes(int dialogId)
        {
            if (dialogId == ConfirmDeleteCompletedDialog)
            {
                DeleteCompletedMessages();
            }
        }

        /// <summary>
        /// A "no" answer needs no action.
        /// </summary>
        public void HandleQuestionDialogNo(int dialogId)
        {
        }

        /// <summary>
        /// Uses ListView, so the fragment's view must already be created. It also attaches both
        /// item handlers, so each call adds them again.
        /// </summary>
        internal void Init(MessageController messageController)
        {
            controller = messageController;
            List<PushMessage> messages = controller.GetMessages();
            ListAdapter = new MessageAdapter(Activity, messages);
            ListView.ItemClick += ListView_ItemClick;
            ListView.ItemLongClick += ListViewOnItemLongClick;
        }

      /// <summary>
      /// Does nothing unless some MessageSelected subscriber exists. For messages with non-blank
      /// serialized items that are neither Completed nor Unsuccessful, Received and New messages
      /// are first marked Read. The serialized items and the target are then passed to the item
      /// activity.
      /// </summary>
      private void ListViewOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
      {
        if (MessageSelected != null)
        {
          var message = ((MessageAdapter) ListAdapter)[e.Position];

          if (!string.IsNullOrWhiteSpace(message.SerializedPushMessageItems) &&
               message.Status != PushMessage.MessageStatus.Completed &&
               message.Status != PushMessage.MessageStatus.Unsuccessful)
          {
            //mark message as Read
            if (message.Status == PushMessage.MessageStatus.Received || message.Status == PushMessage.MessageStatus.New)
            {
              controller.SetMessageStatus(message, PushMessage.MessageStatus.Read, string.Empty);
            }
          
            var serializedMessageItems = message.SerializedPushMessageItems;
            var itemActivityIntent = new Intent(Activity, typeof(PushMessageItemActivity));
            itemActivityIntent.PutExtra("PushMessageItemKey", serializedMessageItems);
            itemActivityIntent.PutExtra("PushMessageTargetKey", message.Target);            
            StartActivityForResult(itemActivityIntent, PushMessageItemRequestCode);
          }
        }
      }

      /// <summary>
      /// Passes the message at the tapped position to subscribers; with no subscriber the tap is
      /// ignored.
      /// </summary>
      private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
      {
        if (MessageSelected != null)
        {
          var message = ((MessageAdapter)ListAdapter)[e.Position];          

          MessageSelected(message);
        }
      }

        /// <summary>
        /// Refreshing afterwards drops the deleted messages from the visible list.
        /// </summary>
        private void DeleteCompletedMessages()
        {
            controller.DeleteCompletedMessages();
            RefreshMessages();
        }

        /// <summary>
        /// Reloads from the controller into the existing adapter instead of creating a new one; it
        /// requires Init to have run first.
        /// </summary>
        private void RefreshMessages()
        {
            var messages = controller.GetMessages();
            ((MessageAdapter)ListAdapter).UpdateItems(messages);
        }
    }
}
