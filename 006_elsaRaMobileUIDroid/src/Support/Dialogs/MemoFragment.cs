namespace elsaRa.Mobile.UI.Droid.Support.Dialogs
{
    using System;
    using Android.App;
    using Android.Graphics;
    using Android.Content;
    using Android.Views;
    using Android.OS;
    using Android.Widget;
    using Android.Text.Util;

    /// <summary>
    /// Simple memo fragment.
    ///
    /// To use call
    ///  MemoFragment.Display(FragmentManager, "title", "message", "buttonText");
    /// </summary>
    internal class MemoFragment : DialogFragment
    {
         /// <summary>
         /// One tag for all memos, so showing a new memo replaces any existing one.
         /// </summary>
         private const string DialogTag = "SignatureTextFragment";
         private const string TitleKey = "Title";
         private const string TextKey = "Text";
         private const string ButtonTextKey = "ButtonText";

        private Button btnAccept;
        private TextView lblText;

        /// <summary>
        /// Displays a memo fragment window.
        /// </summary>
        /// <param name="fm">FragmentManager as obtained from Fragment.FragmentManager or <see cref="Android.App.Activity.FragmentManager"/></param>
        /// <param name="title">Title text on the window</param>
        /// <param name="text">Main message text shown on the window</param>
        /// <param name="buttonText">
        /// Button text. If no text is passed the button will not be displayed (and no action required by user). 
        /// </param>
        public static void Display(FragmentManager fm, string title, string text, string buttonText)
        {
            var args = new Bundle();

            args.PutString(TitleKey, title);
            args.PutString(TextKey, text);
            args.PutString(ButtonTextKey, buttonText);

            MemoFragment frag = new MemoFragment();
            frag.Arguments = args;

            DisplayFragment(fm, frag);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);

            string title = this.Arguments.GetString(TitleKey);

            if (string.IsNullOrWhiteSpace(title))
            {
                // With no title the title bar is removed rather than left empty. This has to
                // happen before the content view is set.
                dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            }
            else
            {
                dialog.SetTitle(title);
            }

            return dialog;
        }

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.MemoPromptLayout_Phone, container, false);

            this.btnAccept = view.FindViewById<Button>(Resource.Id.btnAccept);
            this.lblText = view.FindViewById<TextView>(Resource.Id.lblText);

            this.btnAccept.Click += this.btnAccept_Click;


            this.lblText.Text = this.Arguments.GetString(TextKey, string.Empty);
            // Makes phone numbers, URLs, emails and map addresses in the text tappable.
            Linkify.AddLinks(this.lblText, MatchOptions.PhoneNumbers | MatchOptions.WebUrls | MatchOptions.EmailAddresses | MatchOptions.MapAddresses);

            this.btnAccept.Text = this.Arguments.GetString(ButtonTextKey, string.Empty);
            // A missing or empty button text hides the button, so the memo can only be closed with
            // back or outside touch.
            if (string.IsNullOrEmpty(this.btnAccept.Text))
            {
                this.btnAccept.Visibility = ViewStates.Gone;
            }

            return view;
        }

        private static void DisplayFragment(FragmentManager fm, MemoFragment fragment)
        {
            FragmentTransaction ft = fm.BeginTransaction();

            // Remove fragment else it will crash as it is already added to backstack
            Fragment prev = fm.FindFragmentByTag(DialogTag);

            if (prev != null)
            {
                ft.Remove(prev);
            }

            // Added to the back stack, so back pops the memo.
            ft.AddToBackStack(null);

            // Add fragment
            fragment.Show(ft, DialogTag);
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }
    }
}
