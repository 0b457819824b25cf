/*
 * A list fragment, marked obsolete, that lists fuel items from UnconfirmedFuelController. Picking
 * one, either by tapping a row or through the controller's ItemSelected event, opens
 * AddFuelActivity for a result. A confirmed item that comes back is then removed from the list.
 * OnCreateView must run first so serItem exists before Init uses it. OnActivityCreated lets a
 * hosting MVVMSingleFragmentActivityBase initialize the fragment, then binds controller.FuelItems
 * to the adapter. OnDestroy detaches the four controller event handlers attached in Init.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.AppBusinessServices.Stock.FuelManagement;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.OffHire;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.FuelManagement
{
	[System.Obsolete]
	internal class UnconfirmedFuelFragment : SearchFragmentListBase<SearchItem>, IInitializableFragment<UnconfirmedFuelController>
	{
		public const string FragmentTag = "UnconfirmedFuelFragment";
		public const string ItemNoKey = "ItemNoKey";
		public const string ContractKey = "ContractKey";
		public const string ItemConfirmedKey = "ItemConfirmedKey";

		/// <summary>
		/// The request codes let OnActivityResult tell scanner results from fuel screen results;
		/// only FuelRequestCode is handled there.
		/// </summary>
		private const int BarcodeRequestCode = 1;
		private const int FuelRequestCode = 2;

		protected UnconfirmedFuelAdapter adapter;


		#region Controller Events
		protected UnconfirmedFuelController controller;

		/// <summary>
		/// Handlers are attached only when a different controller arrives, so repeated Init calls
		/// with the same controller do not double-subscribe. A null controller throws before
		/// anything is attached.
		/// </summary>
		public virtual void Init(UnconfirmedFuelController activityController)
		{
			if (controller != activityController)
			{
				controller = activityController ?? throw new System.NullReferenceException("activityController");
				controller.ItemSearch += controller_ItemSearch;
				controller.ShowMessage += controller_ShowMessage;
				controller.PlaySound += controller_PlaySound;
				controller.ItemSelected += controller_ItemSelected;
			}
			if (controller.Session == null)
			{
				throw new System.NullReferenceException("session");
			}

			// serItem is assigned in SetupControls during OnCreateView, so Init has to come after
			// the view is created.
			serItem.Initialize(controller);
			serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);
		}

		#endregion
		protected void SetupControls(View view)
		{
			serItem = view.FindViewById<elsaRa.Mobile.UI.Droid.Search.SearchItem>(elsaRa.Mobile.UI.Droid.Resource.Id.serItem);
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			if (Activity is MVVMSingleFragmentActivityBase<UnconfirmedFuelController> currentActivity)
			{
				currentActivity.InitializeFragment(this);
			}
			// SetAdapter reads controller.FuelItems, so it throws a NullReferenceException if no
			// controller has been set by this point.
			SetAdapter();
		}

		protected virtual void SetAdapter()
		{
			adapter = new UnconfirmedFuelAdapter(controller, Activity, controller.FuelItems);
			ListAdapter = adapter;

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.stunconfirmfuellist, container, false);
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
				controller.ItemSelected -= controller_ItemSelected;
			}
		}

		private void controller_ItemSearch(object sender, ItemSearchEventArgs args)
		{
			// When the fragment is detached, Activity is null and the search text is not cleared.
			if (Activity != null)
			{
				Activity.RunOnUiThread(() =>
				{
					serItem.Text = string.Empty;
				});
			}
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

		/// <summary>
		/// Opens the fuel screen for whatever controller.SelectedItem currently holds, on the
		/// thread that raised the event.
		/// </summary>
		private void controller_ItemSelected(object sender, System.EventArgs e)
		{
			ShowSelectedItem();
		}

		#region ListView Methods

		public override void OnListItemClick(ListView l, View v, int position, long id)
		{
			// The row's position picks the entry, so rows sharing an item number on different
			// contracts stay apart.
			controller.SelectedItem =
				controller.FuelItems[position];

			ShowSelectedItem();
		}

		private void ShowSelectedItem()
		{
			// The extras carry the selected item's number, description, contract and record id.
			// The fuel value is sent empty.
			Intent intent = new Intent(Activity, typeof(AddFuelActivity));
			intent.PutExtra(ItemNoKey, controller.SelectedItem.ItemNo);
			intent.PutExtra("ItemDescKey", controller.SelectedItem.ItemDescription);
			intent.PutExtra(ContractKey, controller.SelectedItem.ContNo);
			intent.PutExtra("FuelKey", string.Empty);
			intent.PutExtra("CIRECIDKey", controller.SelectedItem.CIRecId);
			intent.PutExtra("ScreenFromKey", (int)elsaRa.Mobile.CommonData.Enums.FuelManagementEnums.ScreenFuelFrom.AddFuelCharge); // The fuel screen saves the confirmed charges itself
			// The result returns to OnActivityResult under FuelRequestCode.
			StartActivityForResult(intent, FuelRequestCode);
			// clear the screen when showing the selected item
			if (Activity != null)
			{
				Activity.RunOnUiThread(() =>
				{
					serItem.Text = string.Empty;
				});
			}
		}

		public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				switch (requestCode)
				{

					case FuelRequestCode:
							// The returned item number and contract are matched together, because
							// the same item can appear on several contracts. For example, with
							// item A listed on contracts 1 and 2, a confirmed A/2 removes only the
							// second row.
							string itemNo = data.GetStringExtra(ItemNoKey);
							string contNo = data.GetStringExtra(ContractKey);
							bool itemConfirmed = data.GetBooleanExtra(ItemConfirmedKey, false);
							foreach (var item in controller.FuelItems)
							{
								if (item.ItemNo == itemNo && item.ContNo == contNo)
								{
									// If the item was confirmed, remove it from the list, otherwise leave
									// it and update the list
									if (itemConfirmed)
									{
										controller.FuelItems.Remove(item);
									}
									// The break right after Remove ends the loop before the
									// changed collection is enumerated again. It also stops at the
									// first match when the item was not confirmed.
									break;
								}
							}
						// The list is refreshed for every OK fuel result, whether or not a row was
						// removed.
						adapter.NotifyDataSetChanged();
						break;

					default:
						break;
				}
			}
		}

		#endregion
	}
}
