/*
 * Shows a dialog for choosing a number, with minus, plus, none and all buttons, an editable value
 * and an optional memo. Display packs the title, start value, maximum, key and flags into the
 * fragment's arguments. OnCreate reads them back, preferring the value and memo saved by
 * OnSaveInstanceState when the fragment is recreated. Button clicks go through UpdateValue, which
 * clamps the value to 0 to maximum and refreshes the buttons. Select validates the text, passes
 * value, memo and key to the hosting activity, which must implement INumberPickerListener, then
 * dismisses the dialog.
 */
using System;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class NumberPickerFragment : DialogFragment
    {
        /// <summary>
        /// The key is the string given to Display, handed back unchanged with the chosen value and
        /// memo.
        /// </summary>
        public interface INumberPickerListener
        {
            void NumberSelected(double value, string memo, string key);
        }

        const string DialogTag = "NumberPicker";

        /// <summary>
        /// Bundle keys for the arguments set by Display; ValueKey and NotesKey are reused for the
        /// saved instance state.
        /// </summary>
        const string TitleKey = "Title";
        const string ValueKey = "Value";
        const string MaximumKey = "Maximum";
        const string KeyKey = "Key";
        const string HideAllKey = "HideAll";
        const string ShowMemoKey = "ShowMemo";
        const string NotesKey = "Notes";

        Button btnNone, btnMinus, btnPlus, btnAll, btnSelect;
        TextView txtValue;
        EditText txtNotes;

        string key;
        /// <summary>
        /// maximum caps the value; startValue and startNotes fill the text boxes when the view is
        /// built.
        /// </summary>
        double maximum, startValue;
        bool hideAll, showMemo;
        string startNotes = string.Empty;

        public static void Display(FragmentManager fm, string title, double value, double maximum, string memo, string key, bool hideAll, bool showMemo)
        {
            var args = new Bundle();
            args.PutString(TitleKey, title);
            args.PutDouble(ValueKey, value);
            args.PutDouble(MaximumKey, maximum);
            args.PutString(KeyKey, key);
            args.PutBoolean(HideAllKey, hideAll);
            args.PutBoolean(ShowMemoKey, showMemo);
            args.PutString(NotesKey, memo);

            var picker = new NumberPickerFragment();
            picker.Arguments = args;

            var ft = fm.BeginTransaction();
            // Adding to the back stack lets the back key remove the dialog by popping this
            // transaction.
            ft.AddToBackStack(null);

            // Show commits the transaction itself, so the caller does not commit it again.
            picker.Show(ft, "dialog");
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Maximum, key and flags always come from the arguments, which survive recreation;
            // only value and memo can be edited, so only they are restored from saved state.
            maximum = Arguments.GetDouble(MaximumKey);
            key = Arguments.GetString(KeyKey);
            hideAll = Arguments.GetBoolean(HideAllKey);
            showMemo = Arguments.GetBoolean(ShowMemoKey);

            if (savedInstanceState == null)
            {
                startValue = Arguments.GetDouble(ValueKey);
                startNotes = Arguments.GetString(NotesKey);
            }
            else
            {
                startValue = savedInstanceState.GetDouble(ValueKey);
                startNotes = savedInstanceState.GetString(NotesKey);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);

            var title = Arguments.GetString(TitleKey);
            if (string.IsNullOrWhiteSpace(title))
            {
                // The title bar is removed when the title is null, empty or whitespace;
                // RequestFeature has to come before the dialog's content is set, which the base
                // class does after this method returns.
                dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            }
            else
            {
                dialog.SetTitle(title);
            }

            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentNumberPicker, container, false);

            btnNone = view.FindViewById<Button>(Resource.Id.btnNumberPickerNone);
            btnAll = view.FindViewById<Button>(Resource.Id.btnNumberPickerAll);
            btnMinus = view.FindViewById<Button>(Resource.Id.btnNumberPickerMinus);
            btnPlus = view.FindViewById<Button>(Resource.Id.btnNumberPickerPlus);
            btnSelect = view.FindViewById<Button>(Resource.Id.btnNumberPickerSelect);

            txtValue = view.FindViewById<EditText>(Resource.Id.txtNumberPickerValue);
            txtNotes = view.FindViewById<EditText>(Resource.Id.txtNumberPickerNotes);

            btnNone.Click += btnNone_Click;
            btnMinus.Click += btnMinus_Click;
            btnPlus.Click += btnPlus_Click;
            btnAll.Click += btnAll_Click;
            btnSelect.Click += btnSelect_Click;

            // ToString uses the current culture, so a decimal may show a comma; the parse helpers
            // accept it by turning commas into points, e.g. 2.5 shown as "2,5" reads back as 2.5.
            txtValue.Text = startValue.ToString();
            txtNotes.Text = startNotes;

            // hideAll hides both the None and All shortcuts, leaving minus, plus and typing.
            if (hideAll)
            {
                btnAll.Visibility = ViewStates.Gone;
                btnNone.Visibility = ViewStates.Gone;
            }

            if (!showMemo)
            {
                txtNotes.Visibility = ViewStates.Gone;
            }
            
            // Sets the buttons' enabled state for the starting value before the user acts.
            UpdateControls();
            ShowSoftKeyboard();

            return view;
        }


        /// <summary>
        /// Commas become points and the text is parsed with the invariant culture; text that is not
        /// a number throws FormatException.
        /// </summary>
        private double ConvertToDouble(string input)
        {
            return Convert.ToDouble(input.Replace(",", "."), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The non-throwing twin of ConvertToDouble. With commas replaced and AllowThousands,
        /// "1,234" becomes "1.234" and parses as 1.234, not 1234.
        /// </summary>
        private bool TryConvertToDouble(string input, out double value)
        {
            return double.TryParse(input.Replace(",", "."), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Saved as a number; text that does not parse falls back to the starting value.
            double value;
            if (!TryConvertToDouble(txtValue.Text, out value))
                value = startValue;
            outState.PutDouble(ValueKey, value);
            outState.PutString(NotesKey, txtNotes.Text);
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            SelectValue();
        }

        /// <summary>
        /// Adds 1 to the parsed text; unparsable text shows a toast and leaves the value as it is.
        /// UpdateValue then clamps, e.g. 4.5 with maximum 5 becomes 5.
        /// </summary>
        private void btnPlus_Click(object sender, EventArgs e)
        {
            double value;
            if (!TryConvertToDouble(txtValue.Text, out value))
            {
                Toast.MakeText(Activity, Resource.String.ValidNumberError, ToastLength.Short).Show();
                return;
            }
            value += 1;
            UpdateValue(value);
        }

        /// <summary>
        /// Jumps straight to the maximum.
        /// </summary>
        private void btnAll_Click(object sender, EventArgs e)
        {
            UpdateValue(maximum);
        }

        /// <summary>
        /// Mirrors plus; e.g. 0.5 minus 1 gives -0.5, which UpdateValue raises to 0.
        /// </summary>
        private void btnMinus_Click(object sender, EventArgs e)
        {
            double value;
            if (!TryConvertToDouble(txtValue.Text, out value))
            {
                Toast.MakeText(Activity, Resource.String.ValidNumberError, ToastLength.Short).Show();
                return;
            }
            value -= 1;
            UpdateValue(value);
        }

        private void btnNone_Click(object sender, EventArgs e)
        {
            UpdateValue(0);
        }

        /// <summary>
        /// The lower bound is checked first, then the upper; the result is written in the current
        /// culture and the buttons are refreshed.
        /// </summary>
        private void UpdateValue(double value)
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > maximum)
            {
                value = maximum;
            }

            txtValue.Text = value.ToString();
            UpdateControls();
        }

        private void UpdateControls()
        {
            // Throws if the text is not a number; both callers set the text from a double just
            // before. Buttons at a bound are disabled, e.g. with value 0 and maximum 3, None and
            // Minus are off and Plus and All are on.
            var value = ConvertToDouble(txtValue.Text);

            btnNone.Enabled = value > 0;
            btnMinus.Enabled = value > 0;
            btnPlus.Enabled = value < maximum;
            btnAll.Enabled = value < maximum;
        }

        private void ShowSoftKeyboard()
        {
            // ToggleSoftInput with Forced flips the keyboard's state, showing it when it is
            // hidden; the null check covers a missing input service.
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
            if (inputMethodManager != null)
            {
                inputMethodManager.ToggleSoftInput(ShowFlags.Forced, 0);
            }
        }

        /// <summary>
        /// The current-culture TryParse only decides whether the text is accepted; the number
        /// compared and used is the one ConvertToDouble reads. Only the upper bound is enforced
        /// here, and the error message names the maximum.
        /// </summary>
        private bool ValidateValue()
        {
            double value;
            if (!double.TryParse(txtValue.Text, out value))
            {
                Toast.MakeText(Activity, Resource.String.ValidNumberError, ToastLength.Short).Show();
                return false;
            }

            value = ConvertToDouble(txtValue.Text);
            if (value > maximum)
            {
                var error = Activity.Resources.GetString(Resource.String.InvalidNumberMaxError);
                error = string.Format(error, maximum);
                Toast.MakeText(Activity, error, ToastLength.Short).Show();
                return false;
            }

            return true;
        }

        private void SelectValue()
        {
            if (!ValidateValue())
                return;

            // The result goes to the hosting activity; if the activity does not implement
            // INumberPickerListener, Select throws.
            var listener = Activity as INumberPickerListener;
            if (listener == null)
            {
                throw new Exception("Activity must implement INumberPickerListener");
            }

            listener.NumberSelected(ConvertToDouble(txtValue.Text), txtNotes.Text, key);
            // Dismiss runs only after the listener returns, so an exception from the listener
            // leaves the dialog open.
            Dismiss();
        }
    }
}
