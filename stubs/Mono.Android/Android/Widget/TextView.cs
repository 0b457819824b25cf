// Stand-in for the Android.Widget text and button views (Mono.Android): TextView, EditText,
// Button, CompoundButton, CheckBox, RadioButton, RadioGroup, Switch, ImageView, ImageButton.
// Text and checked state are kept and their change events raised.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = string.Empty;
        private ICharSequence formatted;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => text;
            set => SetText(value, null);
        }

        public ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set => SetText(value?.ToString(), value);
        }

        public string Hint { get; set; }

        public string Error { get; set; }

        public InputTypes InputType { get; set; }

        public Typeface Typeface { get; set; }

        public Color CurrentTextColor { get; private set; }

        public Text.Method.IMovementMethod MovementMethod { get; set; }

        internal IInputFilter[] Filters { get; private set; } = new IInputFilter[0];

        /// <summary>
        /// The buffer type is ignored in this stub, while Android uses it to choose whether the
        /// stored text is spannable or editable.
        /// </summary>
        public void SetText(string value, BufferType type) => SetText(value, (ICharSequence)null);

        public void SetText(ICharSequence value, BufferType type) => SetText(value?.ToString(), value);

        public void SetText(int resId) => SetText(Resources.GetString(resId), null);

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public int Length() => Text.Length;

        /// <summary>
        /// This does nothing in this stub, while Android's TextView switches to one line with
        /// horizontal scrolling.
        /// </summary>
        public void SetSingleLine(bool singleLine)
        {
        }

        /// <summary>
        /// The style resource is ignored here, while Android applies its text size, color and style
        /// to the view.
        /// </summary>
        public void SetTextAppearance(Context context, int resId)
        {
        }

        /// <summary>
        /// Only the typeface is kept, while Android also applies the bold or italic style, faking
        /// it when the typeface lacks one.
        /// </summary>
        public void SetTypeface(Typeface typeface, TypefaceStyle style) => Typeface = typeface;

        public void SetFilters(IInputFilter[] filters) => Filters = filters ?? new IInputFilter[0];

        /// <summary>
        /// The icon is dropped here, while Android shows it beside the error message.
        /// </summary>
        public void SetError(string error, Graphics.Drawables.Drawable icon) => Error = error;

        private void SetText(string value, ICharSequence source)
        {
            value = value ?? string.Empty;
            var old = text;
            var args = new TextChangedEventArgs(new Java.Lang.String(old), 0, old.Length, value.Length);
            BeforeTextChanged?.Invoke(this, args);
            text = value;
            formatted = source;
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(value), 0, old.Length, value.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannableStringBuilder(value)));
        }

        /// <summary>Text as typed: the input filters (e.g. a length limit) apply first.</summary>
        internal void Type(string value)
        {
            foreach (var filter in Filters)
            {
                var filtered = filter.FilterFormatted(new Java.Lang.String(value), 0, value.Length, new SpannableStringBuilder(string.Empty), 0, 0);
                if (filtered != null)
                    value = filtered.ToString();
            }

            Text = value;
        }

        /// <summary>The Enter key or the keyboard's action button: EditorAction handlers first, then key events.</summary>
        internal bool PerformEditorAction(ImeAction action)
        {
            if (EditorAction == null)
                return false;
            var args = new EditorActionEventArgs(true, action, null);
            EditorAction(this, args);
            return args.Handled;
        }

        protected override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs == null)
                return;
            var value = attrs.GetAttributeValue(AttributeSet.AndroidNs, "text");
            if (value != null)
                text = Resources.ResolveText(value);
            Hint = Resources.ResolveText(attrs.GetAttributeValue(AttributeSet.AndroidNs, "hint"));
            var inputType = attrs.GetAttributeValue(AttributeSet.AndroidNs, "inputType") ?? string.Empty;
            if (inputType.Contains("assword") || attrs.GetAttributeValue(AttributeSet.AndroidNs, "password") == "true")
                InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            else if (inputType.Contains("number"))
                InputType = InputTypes.ClassNumber;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Focusable = true;
        }

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        public void SetSelection(int index) => SetSelection(index, index);

        /// <summary>
        /// There is no range check in this stub, while Android's EditText throws
        /// IndexOutOfBoundsException for a position outside the text.
        /// </summary>
        public void SetSelection(int start, int stop)
        {
            SelectionStart = start;
            SelectionEnd = stop;
        }

    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Button(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool isChecked;
        private IOnCheckedChangeListener listener;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            isChecked = attrs?.GetAttributeValue(AttributeSet.AndroidNs, "checked") == "true";
        }

        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.ChildChecked(this, value);
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => this.listener = listener;

        internal override void OnTapped() => Toggle();

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }

        public interface IOnCheckedChangeListener : Runtime.IJavaObject
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>A tap checks a radio button; it never unchecks it.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var src = attrs?.GetAttributeValue(AttributeSet.AndroidNs, "src");
            if (src != null)
                ImageName = src.Substring(src.IndexOf('/') + 1);
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected ImageView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The image last set (drawable name, "bitmap WxH" or a path), shown by the shell.</summary>
        public string ImageName { get; private set; }

        public void SetImageResource(int resId) => ImageName = Resources.NameOf(resId);

        public void SetImageBitmap(Bitmap bitmap) => ImageName = bitmap == null ? null : "bitmap " + bitmap.Width + "x" + bitmap.Height;

        public void SetImageDrawable(Graphics.Drawables.Drawable drawable) => ImageName = drawable?.ToString();

        public void SetImageURI(Net.Uri uri) => ImageName = uri?.ToString();
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ImageButton(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
