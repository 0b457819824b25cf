/*
 * Shows a titled single-choice dialog built from an id-to-text map and reports the chosen option
 * back to the hosting activity. NewInstance packs the key, title, option ids, option texts and
 * initial choice into the arguments bundle, so they survive the fragment being recreated.
 * OnCreateView inflates the layout and builds one button per option from a template button. Each
 * button's click goes through OnClickListener to OptionSelected, which passes the dialog key,
 * option id and text to the activity's IRadioFragmentParent handler and then dismisses the dialog.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;

using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

using Activities = elsaRa.Mobile.UI.Droid;

namespace elsaRa.Mobile.UI.Droid.Support
{
    class RadioFragment
        : DialogFragment
    {
        public interface IRadioFragmentParent
        {
            /// <summary>
            /// Called once per click; key is the value given to NewInstance and tells the activity
            /// which dialog the choice came from.
            /// </summary>
            void HandleRadioFragmentSelection(int key, int value, string text);
        }

        class OptionRadioButton
            : RadioButton
        {
            public OptionRadioButton(Context context) 
                : base (context)
            {
            }

            /// <summary>
            /// The dictionary key of the option this button stands for, which is passed to the
            /// parent instead of the button's view id.
            /// </summary>
            public int Value { get; set; }
        }

        private const string TypeKey = "Type";
        private const string TitleKey = "Title";
        private const string OptionValueKey = "OptionId";
        private const string OptionTextKey = "OptionText";
        private const string SelectedValueKey = "SelectedValue";

        public RadioFragment()
        {
        }

        public static RadioFragment NewInstance(int key, string title, Dictionary<int, string> options, int selectedValue)
        {
            var instance = new RadioFragment();
            var args = new Bundle(5);

            args.PutInt(TypeKey, key);
            args.PutString(TitleKey, title);
            // Keys and Values of one Dictionary enumerate in matching order, so index i of both
            // arrays describes the same option.
            args.PutIntArray(OptionValueKey, options.Keys.ToArray());
            args.PutStringArray(OptionTextKey, options.Values.ToArray());
            args.PutInt(SelectedValueKey, selectedValue);

            instance.Arguments = args;

            return instance;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.fragment_radio, container, false);

            SetupControls(v);

            return v;
        }

        private void SetupControls(View v)
        {
            this.Dialog.SetTitle(Arguments.GetString(TitleKey, string.Empty));

            var group = v.FindViewById<RadioGroup>(Resource.Id.layOptions);
            var templateRadioButton = v.FindViewById<RadioButton>(Resource.Id.btnTemplateRadio);
            var optionValues = this.Arguments.GetIntArray(OptionValueKey);
            var optionTexts = this.Arguments.GetStringArray(OptionTextKey);
            var currentValue = this.Arguments.GetInt(SelectedValueKey, 0);

            // GetUpperBound(0) is the last index, so an empty options map adds no buttons and only
            // the template is removed.
            for (int i = 0; i <= optionValues.GetUpperBound(0); i++)
            {
                var tg = CloneRadioButton(templateRadioButton);

                // Each button gets its own listener holding this fragment; the listener reports
                // the clicked button's generated id.
                tg.SetOnClickListener(new OnClickListener(this));
                tg.Text = optionTexts[i];
                tg.Value = optionValues[i];

                if (i == currentValue)
                {
                    tg.Checked = true;
                }

                group.AddView(tg);
            }

            // remove the template button (which will never be visible)
            group.RemoveView(templateRadioButton);
        }

        private OptionRadioButton  CloneRadioButton(RadioButton template)
        {
            // A generated id lets OptionSelected find each clone with FindViewById; only the
            // layout parameters are copied from the template.
            var copy = new OptionRadioButton(this.Activity) { Id = View.GenerateViewId(), LayoutParameters = template.LayoutParameters };

            return copy;
        }

        class OnClickListener
            : Java.Lang.Object, View.IOnClickListener
        {
            RadioFragment parent;

            public OnClickListener(RadioFragment parent)
            {
                this.parent = parent;
            }

            public void OnClick(View v)
            {
                this.parent.OptionSelected(v.Id);
            }
        }

        private void OptionSelected(int id)
        {
            // If the id does not belong to an OptionRadioButton, nothing is reported but the
            // dialog still closes.
            var button = this.View.FindViewById(id) as OptionRadioButton;
            var parent = this.Activity as IRadioFragmentParent;

            if (parent == null)
            { 
                // The hosting activity must implement IRadioFragmentParent, so a click in any
                // other activity throws here.
                throw new System.Exception("Must support IRadioFragmentParent");
            }

            if (button != null)
            {
                var type = this.Arguments.GetInt(RadioFragment.TypeKey, 0);

                parent.HandleRadioFragmentSelection(type, button.Value, button.Text);
            }

            this.Dismiss();
        }
    }
}
