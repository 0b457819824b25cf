/*
 * Gives MVVM search fragments a shared screen: a title, a search box two-way bound to the
 * controller's SearchText, a search button, a barcode button, and a result list that each subclass
 * binds. A search starts from the button, from Enter released in a non-blank box, or from an NFC
 * tag whose text fills the box. ExecuteSearch runs the search on the task fragment when that
 * fragment holds a controller, and otherwise on the calling thread; a single hit is then selected
 * at once. NFC reader mode is turned on in OnResume and off again in OnPause.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Android.App;
using System.Linq;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Support;
using Android.Nfc;

namespace elsaRa.Mobile.UI.Droid.Search.MVVMSearch
{
    internal abstract class MVVMSearchFragment<TController, TResultItems> 
        : MVVMListFragmentBase<TController>, NfcAdapter.IReaderCallback where TController : class, IMVVMSearchController<TResultItems>, IMVVMController
    {
        protected const int BarcodeSearchRequestCode = 2;
        
        protected EditText txtSearch;
        protected BarcodeButton btnBarcode;
        protected ImageButton btnSearch;

        protected abstract string SearchForText { get; }

        protected abstract void BindList();

        public override int ViewId => Resource.Layout.mvvm_search_view;

        protected override void SetUpControls()
        {
            view.FindViewById<TextView>(Resource.Id.txtViewTitle).Text = SearchForText;

            txtSearch = view.FindViewById<EditText>(Resource.Id.txtSearch);
            // The two-way binding keeps the controller's SearchText in step with the box, so
            // ExecuteSearch needs no text passed in.
            bindings.Add(this.SetBinding(() => ((IMVVMSearchController<TResultItems>)controller).SearchText, () => txtSearch.Text, BindingMode.TwoWay));
            txtSearch.KeyPress += TxtSearch_KeyPress;

            btnSearch = view.FindViewById<ImageButton>(Resource.Id.btnSearch);
            btnSearch.Click += (object sender, System.EventArgs e) => ExecuteSearch();

            btnBarcode = view.FindViewById<BarcodeButton>(Resource.Id.btnBarcode);
            btnBarcode.SetupScanner(this, BarcodeSearchRequestCode);

            BindList();
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            ((IMVVMSearchController<TResultItems>)controller).SelectItem(position);
        }

        private void TxtSearch_KeyPress(object sender, View.KeyEventArgs e)
        {
            bool ReturnPressed() => e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up;

            // Blank text leaves every key to the default handling, so Enter on an empty box starts
            // no search.
            if (string.IsNullOrWhiteSpace(txtSearch.Text))
            {
                e.Handled = false;
            }
            else if (ReturnPressed())
            {
                e.Handled = true;
                ExecuteSearch();
            }
            else
            {
                e.Handled = false;
            }            
        }

        private void ExecuteSearch()
        {
            MVVMSearchTaskFragment<TController, TResultItems> taskFragment =
                TaskFragment.GetFragment<MVVMSearchTaskFragment<TController, TResultItems>>(FragmentManager, MVVMSearchTaskFragment<TController, TResultItems>.Tag);

            // A task fragment that holds a controller runs the search in the background behind a
            // progress dialog. Without one, this fragment's own controller searches on the current
            // thread.
            if (taskFragment.Controller != null)
            {
                taskFragment.Search();
            }
            else
            {
                var items = ((IMVVMSearchController<TResultItems>)controller).ExecuteSearch().ToList();
                ((IMVVMSearchController<TResultItems>)controller).UpdateResultsList(items);

                // Exactly one hit is picked at once, as if row 0 were tapped. Zero or several hits
                // leave the list for the user to choose from.
                if (items.Count == 1)
                {
                    ((IMVVMSearchController<TResultItems>)controller).SelectItem(0);
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reader mode needs API level 19, and the same check in OnPause keeps enabling and
            // disabling paired.
            if (SessionLocator.GetSession(false).MobileSystemOptions.EnableNfc && (int)Build.VERSION.SdkInt >= 19)
            {
                NfcAdapter.GetDefaultAdapter(Activity)?.EnableReaderMode(Activity, this, NfcReaderFlags.NfcA | NfcReaderFlags.NfcB | NfcReaderFlags.NfcF | NfcReaderFlags.NfcV | NfcReaderFlags.NfcBarcode, null);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            
            if (SessionLocator.GetSession(false).MobileSystemOptions.EnableNfc && (int)Build.VERSION.SdkInt >= 19)
            {
                NfcAdapter.GetDefaultAdapter(Activity)?.DisableReaderMode(Activity);
            }
        }

        public void OnTagDiscovered(Android.Nfc.Tag tag)
        { 
            string tagText = string.Empty;

            // The reader callback arrives off the UI thread, so the box update and the search are
            // posted to it. A tag with no readable text is ignored.
            if (tag.TryGetText(ref tagText))
            {
                Activity.RunOnUiThread(() => 
                {
                    txtSearch.Text = tagText;
                    ExecuteSearch();
                });
            }
        }
    }
}
