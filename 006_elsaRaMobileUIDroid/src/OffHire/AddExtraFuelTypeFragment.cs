/*
 * Lists the controller's FuelItems under a search box and reports the tapped item back through the
 * controller. OnCreateView binds serItem. OnActivityCreated then asks the host activity to Init
 * the fragment with its controller before the adapter is built, since both Init and SetAdapter
 * need those fields. Controller events are posted to the UI thread and are skipped while the
 * fragment has no activity. A tap sets controller.NewItem and raises NewItemAdded, which the
 * activity turns into its result.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [Obsolete]
    internal class AddExtraFuelTypeFragment : SearchFragmentListBase<SearchItem>, IInitializableFragment<AddExtraFuelTypeController>
    {
        public const string FragmentTag = "AddFuelFragment";

        private const int BarcodeRequestCode = 1;


        protected AddExtraFuelTypeAdapter adapter;

        protected AddExtraFuelTypeController controller;



        /// <summary>
        /// Subscribes only when a different controller is passed in, so calling Init again with the
        /// same controller does not add duplicate handlers. A null controller or a controller
        /// without a session throws.
        /// </summary>
        public virtual void Init(AddExtraFuelTypeController activityController)
        {
            if(controller != activityController)
            {
                controller = activityController ?? throw new NullReferenceException("activityController");

                controller.ItemSearch += controller_ItemSearch;
                controller.ShowMessage += controller_ShowMessage;
                controller.PlaySound += controller_PlaySound;

                
            }
            if(controller.Session == null)
            {
                throw new NullReferenceException("session");
            }

            // serItem must already be bound by SetupControls, so this relies on OnCreateView
            // having run first.
            serItem.Initialize(controller);

            // Scan results come back to this fragment under BarcodeRequestCode.
            serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);
        }


        protected void SetupControls(View view)
        {
            serItem = view.FindViewById<SearchItem>(Resource.Id.serItem);
        }


        public override void OnActivityCreated(Bundle savedInstanceState)
        {

            base.OnActivityCreated(savedInstanceState);

            // Init is reached only through a host of this type; otherwise controller stays unset
            // and SetAdapter reads it anyway.
            var activity = Activity as MVVMSingleFragmentActivityBase<AddExtraFuelTypeController>;

            if (activity != null)
            {
                activity.InitializeFragment(this);
            }

            SetAdapter();
        }


        protected virtual void SetAdapter()
        {
            adapter = new AddExtraFuelTypeAdapter(controller, Activity, controller.FuelItems);

            ListAdapter = adapter;
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.AddExtraFuelTypeFragment, container, false);
            SetupControls(view);

            return view;
        }


        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.ItemSearch -= controller_ItemSearch;
                controller.ShowMessage -= controller_ShowMessage;
                controller.PlaySound -= controller_PlaySound;
            }
        }


        private void controller_ItemSearch(object sender, AppBusinessServices.Search.SearchEventArgs.ItemSearchEventArgs args)
        {
            // After an item search the search box is cleared on the UI thread.
            if (Activity != null)
                Activity.RunOnUiThread(() => { serItem.Text = string.Empty; });
        }


        protected void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            Activity?.RunOnUiThread(() =>
                                {
                                    DialogHelper.ShowMessage(Activity, e);
                                });
        }


        private void controller_PlaySound(object sender, PlaySoundEventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                SoundPlayer.PlaySound(Activity, e.SoundType);
            });
        }


        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The tag holds the row's ItemNo, set in the adapter's GetView.
            var itemNo = v.Tag.ToString();

            // If no fuel item has that number, NewItem is null and the activity returns its result
            // without a "NewItemKey" extra.
            controller.NewItem = controller.FuelItems.Find(a => a.ItemNo == itemNo);
            controller.RaiseNewItemAdded();
        }
    }
}
