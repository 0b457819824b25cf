/*
 * A reusable search panel view that inflates a text box, a search button and a barcode button;
 * each subclass supplies DoSearch and NotFoundText for its own kind of record. A search starts
 * from the button, from Enter released in the box, from a trailing newline in the text, from a
 * barcode scan, or from a call to Search. All of these go through StartSearch, which hands the
 * panel to a SearchTaskFragment found in the host activity's fragment manager. The enabled state
 * survives view-state saves through the nested SavedState parcelable, and focus changes show or
 * hide the soft keyboard.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal abstract class SearchBase : LinearLayout
    {
        #region Abstract Members
         
        internal abstract String NotFoundText { get; }


        /// <summary>
        /// Runs on the background thread of SearchTask, so implementations must not touch views.
        /// A false result shows NotFoundText once the search ends.
        /// </summary>
        internal abstract Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false);
        #endregion


        #region Public Properties

        /// <summary>
        /// The getter reads only the text box, but the setter changes all three controls, so the
        /// panel is enabled or disabled as a whole.
        /// </summary>
        public override Boolean Enabled
        {
            get { return TxtSearch.Enabled; }
            set { TxtSearch.Enabled = value; BtnSearch.Enabled = value; BtnBarcode.Enabled = value; }
        }

        public String Text
        {
            get { return TxtSearch.Text; }
            set { TxtSearch.Text = value; }
        }

        public String Hint
        {
            get { return TxtSearch.Hint; }
            set { TxtSearch.Hint = value; }
        }

        public BarcodeButton BtnBarcode { get; private set; }


        #endregion

        #region Protected Properties

        protected EditText TxtSearch { get; set; }
        protected ImageButton BtnSearch { get; set; }

        #endregion


        #region Public Properties

        public Activity ParentActivity { get; set; }

        public IAttributeSet AttributeSet { get; private set; }

        #endregion

        /// <summary>
        /// The context must be an Activity: StartSearch and OnAttachedToWindow cast Context to one
        /// to reach its fragment manager.
        /// </summary>
        public SearchBase(Context c, IAttributeSet attrs) : base(c, attrs)
        {
            var vi = LayoutInflater.From(c);
            vi.Inflate(Resource.Layout.custom_search_panel, this);

            ParentActivity = c as Activity;
            AttributeSet = attrs;

            SetupControls();
        }

        /// <summary>
        /// The task reads Text from this panel when it is built, so the box must already hold the
        /// search text when this is called.
        /// </summary>
        protected void StartSearch(Boolean fromBarcode, Boolean overrideConfiguredSearch)
        {            
            var taskFragment = TaskFragment.GetFragment<SearchTaskFragment>(((Activity)Context).FragmentManager, SearchTaskFragment.FragmentTag);
            taskFragment.ExecuteSearch(this, overrideConfiguredSearch);
        }

        #region Public Features
        public void Search(String searchText, Boolean overrideConfiguredSearch = false)
        {
            // Setting Text fires TextChanged, which only starts a search of its own when the text
            // ends in a newline.
            Text = searchText;
            StartSearch(false, overrideConfiguredSearch);
        }

        public void SetTextInputNumeric()
        {
            TxtSearch.InputType = InputTypes.ClassNumber;
        }
        #endregion

        #region Control Setup
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            var fragment = TaskFragment.GetFragment<SearchTaskFragment>(((Activity)Context).FragmentManager,
                                                                    SearchTaskFragment.FragmentTag);
        }

        protected override IParcelable OnSaveInstanceState()
        {
            var state = base.OnSaveInstanceState();
            return new SavedState(state) { Enabled = Enabled };
        }

        protected override void OnRestoreInstanceState(IParcelable parcel)
        {
            var savedState = parcel as SavedState;
            // A parcel that is not a SavedState is passed straight to the base class, so restoring
            // from some other state does not throw.
            if (savedState != null)
            {
                base.OnRestoreInstanceState(savedState.BaseState);
                Enabled = savedState.Enabled;
            }
            else
                base.OnRestoreInstanceState(parcel);
        }

        private void SetupControls()
        {
            TxtSearch = FindViewById<EditText>(Resource.Id.txtSearch);
            BtnSearch = FindViewById<ImageButton>(Resource.Id.btnSearch);
            BtnBarcode = FindViewById<BarcodeButton>(Resource.Id.btnBarcode);

            BtnSearch.Click += btnSearch_Click;
            BtnBarcode.ScanEvent += BtnBarcode_ScanEvent;
            TxtSearch.KeyPress += txtSearch_KeyPress;
            TxtSearch.TextChanged += TxtSearch_TextChanged;
            TxtSearch.FocusChange += TxtSearch_FocusChange;
            TxtSearch.Click += TxtSearch_Click;

            // Focus is requested after the FocusChange handler is attached, so gaining focus here
            // can open the soft keyboard.
            TxtSearch.RequestFocus();
        }

        private void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            String text = TxtSearch.Text;

            // Text ending in a newline counts as submitted. For "ABC\n" the newline is cut, the
            // box is set to "ABC" and a search starts. Setting the text fires this handler again,
            // but "ABC" no longer ends in a newline, so it stops there.
            if (text.EndsWith("\n"))
            {
                text = text.Substring(0, text.Length - 1);
                TxtSearch.Text = text;

                StartSearch(true, false);
            }
        }

        private void BtnBarcode_ScanEvent(object sender, BarcodeButton.BarcodeEventArgs data)
        {
            // The scanned value replaces the box text before StartSearch, because the task reads
            // the search text from Text.
            TxtSearch.Text = data.BarcodeData;
            StartSearch(true, false);
        }


        private void TxtSearch_Click(object sender, EventArgs e)
        {
            /*
             * This is a duplicate of the logic in FocusChange, except it is required because there are cases
             * where Focus Change is not always called and you cannot get control of the soft keyboard.
             * See here for more info - http://stackoverflow.com/questions/10237923/force-text-input-widget-to-show-cursor-in-android
             * 
             * The issue is a bit of a hack and exists only in tablets, not in mobile phones (probably because they don't have
             * a hardware keyboard)
             */
            TxtSearch.ClearFocus();
            TxtSearch.RequestFocus();
        }

        private void TxtSearch_FocusChange(object sender, FocusChangeEventArgs e)
        {
            InputMethodManager imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            // Forced shows the keyboard even where the platform would not show it on its own;
            // losing focus hides it again using the box's window token.
            if (e.HasFocus)
                imm.ShowSoftInput(TxtSearch, ShowFlags.Forced);
            else
                imm.HideSoftInputFromWindow(TxtSearch.WindowToken, 0);
        }

        private void txtSearch_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Only the key-up of Enter is consumed and starts a search, so one press starts one
            // search and every other key reaches the box.
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                StartSearch(false, false);
                e.Handled = true;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            StartSearch(false, false);
        }
        #endregion


        /// <summary>
        /// The parcel is written and read in the same order: the base state first, then Enabled as
        /// a single byte, 1 or 0.
        /// </summary>
        private class SavedState : BaseSavedState {
            public Boolean Enabled { get; set; }

            public SavedState(IParcelable baseState) : base(baseState) {}

            public SavedState(Parcel parcel) : base(parcel)
            {
                Enabled = Convert.ToBoolean(parcel.ReadByte());
            }

            private static readonly GenericParcelableCreator<SavedState> StaticCreator =
                new GenericParcelableCreator<SavedState>(parcel => new SavedState(parcel));

            public IParcelable BaseState { get; private set; }
            /// <summary>
            /// Android finds the creator through the static field named CREATOR when unparcelling,
            /// so this name has to stay exactly as it is.
            /// </summary>
            [Java.Interop.ExportField("CREATOR")]
            public static GenericParcelableCreator<SavedState> GetCreator() { return StaticCreator; }

            public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
            {
                base.WriteToParcel(dest, flags);
                dest.WriteByte(Convert.ToSByte(Enabled));
            }
        }

        /// <summary>
        /// Adapts a lambda to Android's IParcelableCreator so that SavedState can be rebuilt from a
        /// parcel. NewArray returns a typed array of nulls of the requested size.
        /// </summary>
        private sealed class GenericParcelableCreator<T> : Java.Lang.Object, IParcelableCreator where T : Java.Lang.Object
        {
            private readonly Func<Parcel, T> createFunc;

            public GenericParcelableCreator(Func<Parcel, T> createFromParcelFunc)
            {
                createFunc = createFromParcelFunc;
            }

            public Java.Lang.Object CreateFromParcel(Parcel source)
            {
                return createFunc(source);
            }

            public Java.Lang.Object[] NewArray(int size)
            {
                return new T[size];
            }
        }
    }
}
