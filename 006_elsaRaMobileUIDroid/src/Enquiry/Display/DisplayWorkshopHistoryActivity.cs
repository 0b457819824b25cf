/*
 * Hosts one fragment that shows workshop history, with a controller built from the item key and
 * state key carried by the launching intent. Its options menu adds a photo item, which opens the
 * gallery for the controller's state key with a read-only flag, passing the activity title.
 */
using System;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Enquiry;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Android.Views;
using Android.Content;
using elsaRa.Mobile.UI.Droid.PhotoCapture;

namespace elsaRa.Mobile.UI.Droid.Enquiry.Display
{
	[Activity(Label = "@string/Workshop",
	          WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
	class DisplayWorkshopHistoryActivity : MVVMSingleFragmentActivityBase<DisplayWorkshopHistoryController>
    {
        /// <summary>
        /// Names of the intent extras that callers set. BuildNewController reads both of them.
        /// </summary>
        public const string ItemKey = "ItemKey";
        public const string StateKey = "StateKey";

        public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.DisplayWorkshopJobMenu, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
            // The photo item is made visible every time the menu is prepared, whatever the menu
            // resource's default.
            menu.FindItem(Resource.Id.manage_photo_menu_item).SetVisible(true);
            return base.OnPrepareOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
                case Resource.Id.manage_photo_menu_item:
                    StartPhotoActivity();
                    return true;
			}

			// Any other menu item falls through to the base handling.
			return base.OnOptionsItemSelected(item);
		}

		void StartPhotoActivity()
		{
			var intent = new Intent(this, typeof(GalleryActivity));
			// The gallery gets the controller's StateKey, not the raw item key.
			intent.PutExtra("ParentKey", controller.StateKey);
			intent.PutExtra("Title", Title);
            intent.PutExtra("ReadOnly", true);
			StartActivity(intent);
		}

		protected override DisplayWorkshopHistoryController BuildNewController() {
			// An absent extra yields null, and that null reaches the controller unchanged.
			var itemKey = Intent.GetStringExtra(ItemKey);
			var stateKey = Intent.GetStringExtra(StateKey);
			return new DisplayWorkshopHistoryController(itemKey, GetString(Resource.String.Workshop), stateKey);
		}

		protected override string FragmentTag
		{
			get { return "DisplayWorkshopHistoryFragment"; }
		}

		protected override Func<Fragment> FragmentConstructor
		{
			get { return () => new DisplayWorkshopHistoryFragment(); }
		}

		public const int DisplayWSJobKey = 1;
    }
}
