/*
 * Turns a supplier-recalls-found event into an Android alert that lists each recall with its
 * level, description and optional link. It then records, through the event's PostBack, whether the
 * item is booked into service. ShowItemHasSupplierRecallsMessage picks one of three dialog styles
 * from the PostBack message type. Each style builds HTML text with CreateSupplierRecallList and
 * BuildMessage and hands its button setup to BuildDialog. BuildDialog locks the screen
 * orientation, each button handler sets it to portrait, and recall values are HTML-encoded before
 * they go into the markup that Html.FromHtml renders.
 */
namespace elsaRa.Mobile.UI.Droid.Support
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Text;
    using Android.Text.Method;
    using Android.Views;
    using Android.Widget;
    using static elsaRa.Mobile.CommonData.Enums.SupplierRecallEnums;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using System;
    using System.Collections.Generic;
    using System.Net;

    public class SupplierRecallWarningManager
    {
        private readonly Activity activity;

        /// <summary>
        /// Maps each recall level to its display text from string resources; a level that is not in
        /// the map throws KeyNotFoundException in CreateSupplierRecallList.
        /// </summary>
        public Dictionary<SupplierRecallLevel, string> supplierRecallLevels;

        public SupplierRecallWarningManager(Activity activity)
        {
            this.activity = activity ?? throw new NullReferenceException(nameof(activity));

            this.supplierRecallLevels = new Dictionary<SupplierRecallLevel, string>
            {
                { SupplierRecallLevel.URGENT, this.activity.Resources.GetString(Resource.String.URGENT) },
                { SupplierRecallLevel.WARNING, this.activity.Resources.GetString(Resource.String.WARNING) },
                { SupplierRecallLevel.INFORMATION, this.activity.Resources.GetString(Resource.String.INFORMATION) },
            };
        }

        /// <summary>
        /// The (object, args) signature lets this method be subscribed directly as a handler for
        /// the recalls-found event.
        /// </summary>
        public void ShowItemHasSupplierRecallsMessage(object sender, SupplierRecallsFoundEventArgs e)
        {
            var messageTypeActions = new Dictionary<SupplierRecallMessageType, Action<SupplierRecallsFoundEventArgs>>
            {
                { SupplierRecallMessageType.DialogWarningWithYesNoOptions, this.ShowDialogWarningWithYesNoOptions },
                { SupplierRecallMessageType.UrgentDialog, this.ShowUrgentDialog },
                { SupplierRecallMessageType.WarningOnly, this.ShowWarningOnly },
            };

            // An unknown message type throws with its enum name, as in "Key: X"; a value with no
            // named member leaves the name part empty.
            if (!messageTypeActions.ContainsKey(e.PostBack.MessageType))
            {
                throw new KeyNotFoundException("Key: " + Enum.GetName(typeof(SupplierRecallMessageType), e.PostBack.MessageType));
            }

            messageTypeActions[e.PostBack.MessageType].Invoke(e);
        }

        private void ShowDialogWarningWithYesNoOptions(SupplierRecallsFoundEventArgs e)
        {
            string bookInPrompt = this.activity.Resources.GetString(Resource.String.SupplierRecallBookInPrompt);
            SpannableStringBuilder messageBuilder = this.CreateSupplierRecallList(e, bookInPrompt);

            this.BuildDialog(
                builder =>
                    {
                        // Yes and No each report the choice through PostBack and then set the
                        // orientation to portrait; the dialog closes by itself on either button.
                        builder.SetPositiveButton(this.activity.Resources.GetString(Resource.String.Yes), (a, b) =>
                        {
                            e.PostBack.BookInToService();
                            this.activity.RequestedOrientation = ScreenOrientation.Portrait;
                        });

                        builder.SetNegativeButton(this.activity.Resources.GetString(Resource.String.No), (a, b) =>
                        {
                            e.PostBack.DontBookInToService();
                            this.activity.RequestedOrientation = ScreenOrientation.Portrait;
                        });
                    },
                messageBuilder);
        }

        /// <summary>
        /// Records that the item is not booked into service before anything is shown, so the OK button only acknowledges
        /// and unlocks orientation; the user has no choice here.
        /// </summary>
        private void ShowUrgentDialog(SupplierRecallsFoundEventArgs e)
        {
            e.PostBack.DontBookInToService();

            string bookInPrompt = this.activity.Resources.GetString(Resource.String.SupplierRecallUnableToBookIn);
            SpannableStringBuilder messageBuilder = this.CreateSupplierRecallList(e, bookInPrompt);

            this.BuildDialog(
                builder =>
                    {
                        builder.SetNeutralButton(this.activity.Resources.GetString(Resource.String.OK), (a, b) =>
                        {
                            this.activity.RequestedOrientation = ScreenOrientation.Portrait;
                        });
                    },
                messageBuilder);
        }

        /// <summary>
        /// Plain warning with no prompt. OK records "don't book in" and releases the orientation lock
        /// from BuildDialog, like the other two dialogs.
        /// </summary>
        private void ShowWarningOnly(SupplierRecallsFoundEventArgs e)
        {
            // An empty prompt means CreateSupplierRecallList adds nothing after the recall list.
            SpannableStringBuilder messageBuilder = this.CreateSupplierRecallList(e, string.Empty);

            this.BuildDialog(
                builder =>
                    {
                        builder.SetNeutralButton(this.activity.Resources.GetString(Resource.String.OK), (x, y) =>
                        {
                            e.PostBack.DontBookInToService();
                            this.activity.RequestedOrientation = ScreenOrientation.Portrait;
                        });
                    },
                messageBuilder);
        }

        private void BuildDialog(Action<AlertDialog.Builder> setButtons, SpannableStringBuilder messageBuilder)
        {
            // Found by its service name; a null or non-LayoutInflater result throws before the
            // orientation is touched.
            var inflater = this.activity.GetSystemService("layout_inflater") as LayoutInflater
                ?? throw new NullReferenceException("Inflater not found");

            // Inflated with no parent, so the root's layout params are ignored; SetView later
            // places the view in the dialog.
            View view = inflater.Inflate(Resource.Layout.SupplierRecallTextViewLayout, null);
            TextView textMessageView = view.FindViewById<TextView>(Resource.Id.textMessageView);

            // The builder holds HTML markup, so it is rendered through FromHtml, and
            // LinkMovementMethod makes the anchor links tappable.
            textMessageView.TextFormatted = Android.Text.Html.FromHtml(messageBuilder.ToString());
            textMessageView.MovementMethod = LinkMovementMethod.Instance;

            // Stays locked until one of the button handlers sets the orientation to portrait.
            this.activity.RequestedOrientation = ScreenOrientation.Locked;

            // The dialog is built and shown through RunOnUiThread, which runs at once when called
            // on the UI thread and is queued otherwise.
            this.activity.RunOnUiThread(() =>
            {
                var dialogBuilder = new AlertDialog.Builder(this.activity);
                dialogBuilder.SetView(view);

                setButtons(dialogBuilder);

                dialogBuilder.Show();
            });
        }

        private SpannableStringBuilder CreateSupplierRecallList(SupplierRecallsFoundEventArgs supplierRecallDetails, string bookInPrompt)
        {
            SpannableStringBuilder messageBuilder = this.BuildMessage(supplierRecallDetails);

            // Each recall adds a blank line, then its level, its description and, when present, a
            // link; two recalls give two such blocks after the heading.
            foreach (SupplierRecallDTO supplierRecall in supplierRecallDetails.PostBack.SupplierRecalls)
            {
                messageBuilder.Append("<br>");
                messageBuilder.Append("<br>");
                // The numeric Level is cast to the enum and looked up in supplierRecallLevels, and
                // the localized format gets the readable label.
                messageBuilder.Append(string.Format(this.activity.Resources.GetString(Resource.String.SupplierRecallLevel), this.supplierRecallLevels[(SupplierRecallLevel)supplierRecall.Level]));
                messageBuilder.Append("<br>");
                messageBuilder.Append(string.Format(this.activity.Resources.GetString(Resource.String.SupplierRecallDescription), WebUtility.HtmlEncode(supplierRecall.Description)));

                if (!string.IsNullOrWhiteSpace(supplierRecall.HyperLink))
                {
                    string supplierRecallHyperlink = supplierRecall.HyperLink;

                    if (!supplierRecallHyperlink.StartsWith("http://", true, null) && !supplierRecallHyperlink.StartsWith("https://", true, null))
                    {
                        supplierRecallHyperlink = "http://" + supplierRecallHyperlink;
                    }

                    messageBuilder.Append("<br>");
                    messageBuilder.Append("<a href=\"" + WebUtility.HtmlEncode(supplierRecallHyperlink) + "\">" + WebUtility.HtmlEncode(supplierRecall.HyperLink) + "</a>");
                }
            }

            // The prompt goes after all recalls, separated by a blank line; a prompt that is empty
            // or only whitespace is dropped.
            if (!string.IsNullOrWhiteSpace(bookInPrompt))
            {
                messageBuilder.Append("<br>");
                messageBuilder.Append("<br>");
                messageBuilder.Append(bookInPrompt);
            }

            return messageBuilder;
        }

        private SpannableStringBuilder BuildMessage(SupplierRecallsFoundEventArgs supplierRecallDetails)
        {
            string message;

            // Without an item number a plant-level heading is used: plural for more than one
            // recall, singular otherwise, zero included; string.Format with no arguments still
            // treats braces as format syntax.
            if (string.IsNullOrWhiteSpace(supplierRecallDetails.PostBack.ItemNumber))
            {
                message = supplierRecallDetails.PostBack.SupplierRecalls.Count > 1
                    ? this.activity.Resources.GetString(Resource.String.PlantRecallWarningPlural)
                    : this.activity.Resources.GetString(Resource.String.PlantRecallWarningSingular);

                return new SpannableStringBuilder(string.Format(message));
            }

            message = supplierRecallDetails.PostBack.SupplierRecalls.Count > 1
                ? this.activity.Resources.GetString(Resource.String.ItemHasRecallsPluralFormat)
                : this.activity.Resources.GetString(Resource.String.ItemHasRecallsSingularFormat);

            // Braces in the description are doubled so the final string.Format treats them as
            // literal text; for example, "Pump {A}" becomes "Pump {{A}}" and is shown as "Pump
            // {A}", while the resource format's own placeholders receive the encoded item number.
            message = string.IsNullOrWhiteSpace(supplierRecallDetails.PostBack.ItemDescription)
                ? message
                : message + " - " + WebUtility.HtmlEncode(supplierRecallDetails.PostBack.ItemDescription).Replace("{", "{{").Replace("}", "}}");

            return new SpannableStringBuilder(string.Format(message, WebUtility.HtmlEncode(supplierRecallDetails.PostBack.ItemNumber)));
        }
    }
}
