// Stand-in for Android.Views.View and ViewGroup (Mono.Android): views keep their state (id,
// visibility, enabled, focus, tag, background) and raise their events when the shell acts on them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public interface IViewParent : Runtime.IJavaObject
    {
        IViewParent Parent { get; }
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;
        private bool enabled = true;
        private ViewStates visibility;
        private IOnClickListener clickListener;
        private IOnLongClickListener longClickListener;
        internal App.Activity ContextMenuActivity;
        internal App.Fragment ContextMenuFragment;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            ApplyAttributes(attrs);
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected View(IntPtr javaReference, Runtime.JniHandleOwnership transfer)
        {
        }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public Java.Lang.Object Tag { get; set; }

        public IViewParent Parent { get; internal set; }

        public Content.Res.Resources Resources => DeviceShell.Device.Resources;

        public virtual ViewStates Visibility
        {
            get => visibility;
            set => visibility = value;
        }

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public bool Clickable { get; set; }

        public bool Selected { get; set; }

        public bool IsFocused { get; private set; }

        public bool HasFocus => IsFocused;

        public int Width { get; set; }

        public int Height { get; set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public OS.IBinder WindowToken { get; } = new OS.Binder();

        /// <summary>The background resource or colour last set (shown by the shell as state).</summary>
        public string BackgroundName { get; private set; }

        /// <summary>The layout attributes the view was inflated with.</summary>
        internal IAttributeSet Attributes { get; private set; }

        public void SetEnabled(bool value) => Enabled = value;

        public void SetBackgroundResource(int resId) => BackgroundName = DeviceShell.Device.Resources.NameOf(resId);

        public void SetBackgroundColor(Graphics.Color color) => BackgroundName = color.ToString();

        public void SetOnClickListener(IOnClickListener listener) => clickListener = listener;

        public void SetOnLongClickListener(IOnLongClickListener listener) => longClickListener = listener;

        /// <summary>
        /// Invalidate and PostInvalidate do nothing here, unlike Android, which schedules a redraw.
        /// </summary>
        public void Invalidate()
        {
        }

        public void PostInvalidate()
        {
        }

        private static int nextGeneratedId = 1;

        /// <summary>A fresh id for a view made in code (never one of aapt's 0x7f... ids).</summary>
        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref nextGeneratedId);

        protected virtual OS.IParcelable OnSaveInstanceState() => new BaseSavedState((OS.IParcelable)null);

        protected virtual void OnRestoreInstanceState(OS.IParcelable state)
        {
        }

        public bool Post(Action action)
        {
            DeviceShell.Device.Post(action);
            return true;
        }

        public bool RequestFocus()
        {
            // Focusable and FocusableInTouchMode are not checked, unlike Android, where a view
            // that cannot take focus returns false.
            if (!Enabled || Visibility != ViewStates.Visible)
                return false;
            DeviceShell.Device.MoveFocus(this);
            return true;
        }

        public void ClearFocus()
        {
            if (IsFocused)
                DeviceShell.Device.MoveFocus(null);
        }

        internal void SetFocused(bool focused)
        {
            if (IsFocused == focused)
                return;
            IsFocused = focused;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
        }

        /// <summary>True when a tap on the view is its own (a button, or click handlers are set).</summary>
        internal bool TakesClicks => Click != null || clickListener != null || Clickable || this is Widget.Button || this is Widget.ImageButton;

        /// <summary>Acts as a tap: raises Click (or the click listener) when the view is enabled.</summary>
        public virtual bool PerformClick()
        {
            // A disabled view returns false here, but Android's performClick does not check
            // enabled. Also, a listener set through SetOnClickListener takes precedence over the
            // Click event here.
            if (!Enabled)
                return false;
            OnTapped();
            if (clickListener != null)
            {
                clickListener.OnClick(this);
                return true;
            }

            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                return true;
            }

            return false;
        }

        /// <summary>What a tap does to the view itself before its listeners run (a check box toggles).</summary>
        internal virtual void OnTapped()
        {
        }

        public virtual bool PerformLongClick()
        {
            // Android's performLongClick does not check enabled either, so a disabled view here
            // refuses long clicks that Android would deliver.
            if (!Enabled)
                return false;
            if (longClickListener != null && longClickListener.OnLongClick(this))
                return true;
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                if (args.Handled)
                    return true;
            }

            if (ContextMenuActivity != null)
            {
                DeviceShell.Device.OpenContextMenu(ContextMenuActivity, this, null, ContextMenuFragment);
                return true;
            }

            return false;
        }

        /// <summary>Delivers a key event; true when a KeyPress handler handled it.</summary>
        public bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress == null)
                return OnKeyDefault(e);
            var args = new KeyEventArgs(true, e.KeyCode, e);
            KeyPress(this, args);
            return args.Handled || OnKeyDefault(e);
        }

        internal virtual bool OnKeyDefault(KeyEvent e) => false;

        /// <summary>Delivers a touch to an enabled view; true when the view used it.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => Enabled && OnTouchEvent(e);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Uses the spec's size whatever its mode, whereas Android uses the suggested minimum
            // size when the mode is Unspecified.
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        public bool IsAttachedToWindow { get; private set; }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        /// <summary>Tells the view and its children that they are now in (or out of) a shown window.</summary>
        internal void DispatchAttached(bool attached)
        {
            if (IsAttachedToWindow == attached)
                return;
            IsAttachedToWindow = attached;
            if (attached)
                OnAttachedToWindow();
            if (this is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                    group.GetChildAt(i).DispatchAttached(attached);
            }

            if (!attached)
                OnDetachedFromWindow();
        }

        protected virtual void ApplyAttributes(IAttributeSet attrs)
        {
            Attributes = attrs;
            if (attrs == null)
                return;
            // Only id, visibility, enabled and background are read. Attributes such as focusable,
            // clickable and tag, which Android applies, are ignored.
            var id = attrs.GetAttributeValue(AttributeSet.AndroidNs, "id");
            if (id != null)
                Id = DeviceShell.Device.Resources.IdOf(id);
            switch (attrs.GetAttributeValue(AttributeSet.AndroidNs, "visibility"))
            {
                case "gone":
                    Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    Visibility = ViewStates.Invisible;
                    break;
            }

            if (attrs.GetAttributeValue(AttributeSet.AndroidNs, "enabled") == "false")
                Enabled = false;
            var background = attrs.GetAttributeValue(AttributeSet.AndroidNs, "background");
            if (background != null)
                BackgroundName = background.Substring(background.IndexOf('/') + 1);
        }

        public interface IOnClickListener : Runtime.IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener : Runtime.IJavaObject
        {
            bool OnLongClick(View v);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                Handled = handled;
                KeyCode = keyCode;
                Event = e;
            }

            public bool Handled { get; set; }

            public Keycode KeyCode { get; }

            public KeyEvent Event { get; }
        }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }

        public class BaseSavedState : Java.Lang.Object, OS.IParcelable
        {
            public BaseSavedState(OS.IParcelable superState)
            {
            }

            public BaseSavedState(OS.Parcel source)
            {
            }

            public int DescribeContents() => 0;

            /// <summary>
            /// Writes nothing, and the constructors drop the state they are given, unlike Android,
            /// where the base saved state keeps and writes its superState.
            /// </summary>
            public virtual void WriteToParcel(OS.Parcel dest, OS.ParcelableWriteFlags flags)
            {
            }
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000),
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            if (index < 0 || index > children.Count)
                children.Add(child);
            else
                children.Insert(index, child);
            if (IsAttachedToWindow)
                child.DispatchAttached(true);
        }

        public void AddView(View child, LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            AddView(child);
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child))
            {
                child.Parent = null;
                child.DispatchAttached(false);
            }
        }

        public void RemoveViewAt(int index) => RemoveView(children[index]);

        public virtual void RemoveAllViews()
        {
            foreach (var child in children)
            {
                child.Parent = null;
                child.DispatchAttached(false);
            }

            children.Clear();
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in children.ToArray())
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }

            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }
}
