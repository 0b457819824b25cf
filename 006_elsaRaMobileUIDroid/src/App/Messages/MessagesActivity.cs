/*
 * Builds one MessageController on the session and shares it with the fragment, so the download,
 * the listed messages and the answers all go through it. Selecting a message opens a yes/no
 * dialog, and either answer ends in Answer, which saves the status and then has the fragment
 * refresh.
 */
using Android.App;
using Android.OS;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.App.Messages
{
    /// <summary>
    /// The Messages tile: fetches new push messages when online and lists the user's messages in
    /// MessagesFragment. Tapping a message answers it (accept or decline).
    /// </summary>
    [Activity(Label = "@string/Messages")]
    class MessagesActivity : ActivityBase
    {
        const string FragmentTag = "MessagesFragment";
        MessageController controller;
        MessagesFragment fragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            controller = new MessageController(Session);
            if (Session.Online)
            {
                controller.DownloadNewMessages();
            }

            // After a recreation such as a rotation, the fragment manager still holds the
            // fragment, so it is found by its tag and reused rather than added a second time.
            fragment = FragmentManager.FindFragmentByTag(FragmentTag) as MessagesFragment;
            if (fragment == null)
            {
                fragment = new MessagesFragment();
                FragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, fragment, FragmentTag).Commit();
                // Runs the add at once, so the fragment is attached before Init and the event
                // hookup below.
                FragmentManager.ExecutePendingTransactions();
            }
            fragment.MessageSelected += Fragment_MessageSelected;
            fragment.Init(controller);
        }

        void Fragment_MessageSelected(PushMessage message)
        {
            DialogHelper.ShowYesNo(this, message.GetTypeName(), message.Description,
                () => Answer(message, PushMessage.MessageStatus.Accepted, string.Empty),
                () => Decline(message));
        }

        // A decline first asks for one of the server's reasons and sends it with the answer.
        void Decline(PushMessage message)
        {
            var reasons = controller.GetDeclineReasons();
            // e.Which is the position of the tapped row, so it indexes the same reasons list that
            // was shown.
            DialogHelper.ShowList(this, GetString(Resource.String.MessageDecline), reasons,
                (sender, e) => Answer(message, PushMessage.MessageStatus.Declined, reasons[e.Which]));
        }

        void Answer(PushMessage message, PushMessage.MessageStatus status, string comment)
        {
            controller.SetMessageStatus(message, status, comment);
            // Called directly so the fragment runs its resume work again once the status has
            // changed.
            fragment.OnResume();
        }
    }
}
