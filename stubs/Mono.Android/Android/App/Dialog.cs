// Stand-in for the Android.App dialogs (Mono.Android): Dialog, AlertDialog (and its Builder),
// ProgressDialog, DatePickerDialog, TimePickerDialog. A shown dialog is kept by the device for
// the shell to show and answer; a button press runs its handler and closes the dialog.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private Window window;

        public Dialog(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The theme is ignored here, as in the Builder's matching constructor; Android styles the
        /// dialog with it.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        public event EventHandler CancelEvent;

        public Context Context { get; }

        public string Title { get; private set; }

        public View ContentView { get; private set; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public Window Window => window ?? (window = new Window());

        internal DialogFragment OwnerFragment { get; set; }

        /// <summary>The buttons the shell offers, in order.</summary>
        public virtual IList<Button> Buttons => new List<Button>();

        public virtual void SetTitle(string title) => Title = title;

        public void SetTitle(int titleId) => SetTitle(Context.GetString(titleId));

        public void SetContentView(View view) => ContentView = view;

        public void SetContentView(int layoutResId) => ContentView = LayoutInflater.From(Context).Inflate(layoutResId, null);

        public View FindViewById(int id) => ContentView?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void SetCancelable(bool flag) => Cancelable = flag;

        /// <summary>There is no touch outside a dialog in the shell, so this changes nothing it shows.</summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public virtual void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            DeviceShell.Device.ShowDialog(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            DeviceShell.Device.CloseDialog(this);
            OwnerFragment?.OnDismiss(this);
            if (OwnerFragment?.FragmentManager != null)
                OwnerFragment.Dismiss();
        }

        /// <summary>
        /// Android's Hide only makes the window invisible, so a later Show brings it back and no
        /// dismiss callbacks run; here it dismisses, so an owning DialogFragment's OnDismiss runs
        /// and the fragment is dismissed too.
        /// </summary>
        public void Hide() => Dismiss();

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            OwnerFragment?.OnCancel(this);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        private readonly List<Button> buttons = new List<Button>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Message { get; private set; }

        public override IList<Button> Buttons => buttons.FindAll(b => b.Visibility == ViewStates.Visible);

        public virtual void SetMessage(string message) => Message = message;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => SetButton((DialogButtonType)whichButton, text, handler);

        public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = GetButton((int)whichButton);
            if (button == null)
            {
                button = new Button(Context) { Id = (int)whichButton };
                buttons.Add(button);
                buttons.Sort((a, b) => Order(a.Id).CompareTo(Order(b.Id)));
                button.Click += (sender, e) =>
                {
                    var clickHandler = button.Tag is ClickHandler holder ? holder.Handler : null;
                    clickHandler?.Invoke(this, new DialogClickEventArgs(button.Id));
                    Dismiss();
                };
            }

            button.Text = text;
            button.Tag = new ClickHandler(handler);
        }

        private static int Order(int which) => which == (int)DialogButtonType.Positive ? 2 : which == (int)DialogButtonType.Negative ? 1 : 0;

        public Button GetButton(int whichButton) => buttons.Find(b => b.Id == whichButton);

        private class ClickHandler : Java.Lang.Object
        {
            public ClickHandler(EventHandler<DialogClickEventArgs> handler)
            {
                Handler = handler;
            }

            public EventHandler<DialogClickEventArgs> Handler { get; }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private readonly List<(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(DialogButtonType, string, EventHandler<DialogClickEventArgs>)>();
            private string title;
            private string message;
            private View view;
            private bool cancelable = true;
            private string[] items;
            private EventHandler<DialogClickEventArgs> itemsHandler;

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context => context;

            public Builder SetTitle(string value)
            {
                title = value;
                return this;
            }

            public Builder SetTitle(int value) => SetTitle(context.GetString(value));

            public Builder SetMessage(string value)
            {
                message = value;
                return this;
            }

            public Builder SetMessage(int value) => SetMessage(context.GetString(value));

            public Builder SetView(View value)
            {
                view = value;
                return this;
            }

            public Builder SetView(int layoutResId) => SetView(LayoutInflater.From(context).Inflate(layoutResId, null));

            public Builder SetCancelable(bool value)
            {
                cancelable = value;
                return this;
            }

            /// <summary>
            /// The icon is ignored here; Android shows it beside the title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;

            public Builder SetItems(string[] value, EventHandler<DialogClickEventArgs> handler)
            {
                items = value;
                itemsHandler = handler;
                return this;
            }

            private Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add((which, text, handler));
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, context.GetString(textId), handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, context.GetString(textId), handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);

            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, context.GetString(textId), handler);

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(context);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.SetCancelable(cancelable);
                if (items != null)
                {
                    var list = new ListView(context);
                    list.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleListItem1, items);
                    list.ItemClick += (sender, e) =>
                    {
                        itemsHandler?.Invoke(dialog, new DialogClickEventArgs(e.Position));
                        dialog.Dismiss();
                    };
                    view = list;
                }

                if (view != null)
                    dialog.SetContentView(view);
                foreach (var (which, text, handler) in buttons)
                    dialog.SetButton(which, text, handler);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public ProgressDialogStyle Style { get; private set; }

        public int Max { get; set; } = 100;

        public int Progress { get; set; }

        public bool Indeterminate { get; set; }

        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate = false, bool cancelable = false)
        {
            var dialog = new ProgressDialog(context) { Indeterminate = indeterminate };
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.SetCancelable(cancelable);
            dialog.Show();
            return dialog;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            var picker = new DatePicker(context, null);
            picker.UpdateDate(year, month, dayOfMonth);
            DatePicker = picker;
            SetContentView(picker);
            // The button labels are fixed English text here; Android uses its localized system
            // strings.
            SetButton(DialogButtonType.Positive, "OK", (sender, e) => listener?.OnDateSet(picker, picker.Year, picker.Month, picker.DayOfMonth));
            SetButton(DialogButtonType.Negative, "Cancel", null);
        }

        public DatePicker DatePicker { get; }

        public interface IOnDateSetListener : Runtime.IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            // is24HourView is ignored here; Android uses it to pick a 12- or 24-hour display.
            var picker = new TimePicker(context, null) { Hour = hourOfDay, Minute = minute };
            SetContentView(picker);
            SetButton(DialogButtonType.Positive, "OK", (sender, e) => listener?.OnTimeSet(picker, picker.Hour, picker.Minute));
            SetButton(DialogButtonType.Negative, "Cancel", null);
        }

        public interface IOnTimeSetListener : Runtime.IJavaObject
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }
    }
}

namespace Android.Content
{
    public interface IDialogInterface : Runtime.IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
