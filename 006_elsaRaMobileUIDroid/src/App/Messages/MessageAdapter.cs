/*
 * Binds push messages to list rows. Each row shows the message type, target text, sent time or
 * date, a status icon and status name, a tap hint, and the contract name and reference. Rows come
 * from convertView when the list recycles them, so each optional element is set in both branches
 * to avoid carrying over values from a previous message.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.App.Messages
{
    internal class MessageAdapter : ModelAdapter<PushMessage>
    {
        public MessageAdapter(Activity context, List<PushMessage> items) : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Recycled rows are reused as they are, so any field set only in one branch keeps the
            // value from the message it last showed.
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.MessageListItem, null);
            var item = this[position];

            view.FindViewById<TextView>(Resource.Id.textMessageType).Text = item.GetTypeName();
            view.FindViewById<TextView>(Resource.Id.textMessage).Text = item.GetTargetText();

            // DateTime.Today is local midnight, so a message sent at 09:30 today shows only its
            // time, while one from yesterday shows only its date.
            if (item.Sent >= DateTime.Today)
            {
                view.FindViewById<TextView>(Resource.Id.textMessageSent).Text = item.Sent.ToShortTimeString();
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textMessageSent).Text = item.Sent.ToShortDateString();
            }

            view.FindViewById<ImageView>(Resource.Id.imageViewMessage).SetImageResource(GetImage(item));
            // The hint shows only for Accessories messages with non-blank serialized items whose
            // status comes before Completed in the enum order. Long-press in MessagesFragment uses
            // a wider rule, excluding only Completed and Unsuccessful.
            view.FindViewById<TextView>(Resource.Id.textMessageStatus).Text = item.GetStatusName();

            //if supported for this message type, enable tapping on this message to show the detail of serialized items
            if (!string.IsNullOrWhiteSpace(item.SerializedPushMessageItems) &&
                 item.Type == PushMessage.MessageTypeEnum.Accessories &&
                 item.Status < PushMessage.MessageStatus.Completed)
            {
                // The help text is made visible here and hidden otherwise, so a recycled row does
                // not show it for a message that does not qualify.
                view.FindViewById<TextView>(Resource.Id.MessageListItemHelpText).Visibility = ViewStates.Visible;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.MessageListItemHelpText).Visibility = ViewStates.Gone;
            }

            view.FindViewById<TextView>(Resource.Id.MessageHirecontractName)
                .SetTextAndVisibility(item.ContractAcctName);
            view.FindViewById<TextView>(Resource.Id.MessageHirecontractTheirRef)
                .SetTextAndVisibility(item.ContractTheirRef);

            return view;
        }

        /// <summary>
        /// Maps each status to a row icon; several statuses share one. Any status not listed gets
        /// the same alert icon as Received and New.
        /// </summary>
        private int GetImage(PushMessage message)
        {
            switch (message.Status)
            {
                case PushMessage.MessageStatus.Received:
                case PushMessage.MessageStatus.New:
                    return Resource.Drawable.ic_alert_white_24dp;
                case PushMessage.MessageStatus.Read:
                case PushMessage.MessageStatus.Held:
                case PushMessage.MessageStatus.BatchSend:
                    return Resource.Drawable.ic_envelope_open;
                case PushMessage.MessageStatus.Outstanding:
                    return Resource.Drawable.ic_clipboard_list_white_24dp;
                case PushMessage.MessageStatus.Completed:
                    return Resource.Drawable.ic_check_write_24dp;
                case PushMessage.MessageStatus.Unsuccessful:
                    return Resource.Drawable.cross_circle;
                default:
                    return Resource.Drawable.ic_alert_white_24dp;
            }
        }
    }
}
