/*
 * Task fragment that also carries the send-email controller, found by its FragmentTag.
 */
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Email
{
    class SendEmailTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "SendEmailTaskFragment";

        internal SendEmailController Controller { get; set; }
    }
}
