/*
 * Edits the list of fuel items for one item and contract, and returns the outcome to the calling
 * activity. The controller is built from intent extras, including the caller's current fuel items
 * as JSON. Controller events open warnings or yes/no dialogs, and the answers return through
 * HandleQuestionDialogYes, keyed by the dialog id constants. OnResume raises StateChanged to
 * refresh the view, and OnPause saves the controller state. Leaving with back or home asks for
 * confirmation while items exist. Every exit resets the controller before finishing. Two events
 * end the screen with results: ReturnFuelItems returns the full list, and FuelItemsSaved returns
 * the item and contract numbers.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.ServiceModule;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel;
using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [Activity(Label = "@string/AddFuel", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class AddFuelActivity : MVVMSingleFragmentActivityBase<AddFuelController>, QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// Extra keys shared with callers: they build the starting intent with these names, and
        /// FuelItemsSaved reuses ItemNoKey and ContractKey in its result.
        /// </summary>
        public const string ItemNoKey = "ItemNoKey";
        public const string ItemDescKey = "ItemDescKey";
        public const string ContractKey = "ContractKey";
        public const string FuelKey = "FuelKey";
        public const string CIRECIDKey = "CIRECIDKey";
        public const string ScreenFromKey = "ScreenFromKey";

        /// <summary>
        /// Ids for the dialogs this activity shows, compared in HandleQuestionDialogYes.
        /// </summary>
        protected const int DialogIdAbandon = 1;
        protected const int DialogIdHome = 2;
        protected const int DialogIdInsufficentStock = 3;
        protected const int DialogIdInsufficientStockCanOverride = 4;
        protected const int DialogIdRemoveAreYouSure = 5;

        protected override string FragmentTag
        {
            get { return AddFuelFragment.FragmentTag; }
        }


        protected override Func<Fragment> FragmentConstructor
        {
            get { return () => new AddFuelFragment(); }
        }


        protected override AddFuelController BuildNewController()
        {
            // A missing ScreenFromKey extra gives 0, which is cast to the ScreenFuelFrom enum.
            var screenFuel = (FuelManagementEnums.ScreenFuelFrom)Intent.GetIntExtra(ScreenFromKey, 0);
            var itemNo = Intent.GetStringExtra(ItemNoKey);
            var itemDesc = Intent.GetStringExtra(ItemDescKey);
            var contractNo = Intent.GetStringExtra(ContractKey);
            var cirecId = Intent.GetStringExtra(CIRECIDKey);
            var fuelItems = Intent.GetStringExtra(FuelKey);

            // A missing or blank FuelKey extra leaves an empty list, so the controller always
            // receives a list.
            var currentItems = new List<StockFuelComponentItems>();
            if (!string.IsNullOrWhiteSpace(fuelItems))
            {
                currentItems = JsonConvert.DeserializeObject<List<StockFuelComponentItems>>(fuelItems);
            }

            return new AddFuelController(Session, contractNo, itemDesc, itemNo, screenFuel, cirecId, currentItems);
        }

        public virtual void HandleQuestionDialogYes(int dialogId)
        {
            switch (dialogId)
            {
                //Abandon
                case DialogIdAbandon:
                    controller.Reset();
                    this.Finish();
                    break;
                //Back to menu
                case DialogIdHome:
                    controller.Reset();
                    this.Finish();
                    break;
                // Insufficient stock is only a warning, so there is nothing to do on this answer.
                case DialogIdInsufficentStock:
                    break;
                case DialogIdInsufficientStockCanOverride:
                    // Uses controller.itemPosition, so the controller must still point at the item
                    // the dialog was raised for. Raising StateChanged redraws the list with the
                    // item marked confirmed.
                    controller.State.FuelItems[controller.itemPosition].Confirmed = true;
                    controller.RaiseStateChanged();
                    break;
                case DialogIdRemoveAreYouSure:
                    // Also depends on itemPosition being unchanged since the removal question was
                    // raised.
                    controller.RemoveItem(controller.State.FuelItems[controller.itemPosition]);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Declining any dialog leaves the state unchanged.
        /// </summary>
        public void HandleQuestionDialogNo(int dialogId)
        {

        }

        public virtual void InitializeFragment(Fragment fragment)
        {
            if (fragment is AddFuelFragment)
            {
                var addFuelFragment = fragment as AddFuelFragment;

                addFuelFragment.Init(controller);
            }
        }

        public override void OnBackPressed()
        {
            // With items present, leaving needs confirmation. The "yes" answer to DialogIdAbandon
            // resets the controller and finishes. With no items the screen closes at once, and
            // base.OnBackPressed is not called.
            if (controller.State.FuelItems.Count > 0)
            {
                ShowAbandonMessage(DialogIdAbandon);
                return;
            }
            else
            {
                controller.Reset();
                this.Finish();
            }

        }

		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			// Home is the up arrow enabled in OnCreate. It follows the same confirmation rule as
			// the back button.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				HandleHomePress();

				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // These subscriptions come after base.OnCreate, which this code relies on to have set
            // controller; OnDestroy removes each one.
            controller.ReturnFuelItems += controller_ReturnFuelItems;
            controller.ShowCannotRemove += controller_ShowCannotRemove;
            controller.FuelItemsSaved += controller_FuelItemsSaved;
            controller.ShowInsufficientStock += controller_ShowInsufficientStock;
            controller.ShowInsufficientStockCanOverride += controller_ShowInsufficientStockCanOverride;
            controller.UnconfirmedItems += controller_UnconfirmedItems;
            controller.ShowInvalidQty += controller_ShowInvalidQty;
            controller.RemoveFuelTypeYesNo += controller_ShowRemoveFuelTypeYesNo;

            ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Makes the fragment redraw from the controller state each time the screen returns to
            // the foreground.
            controller.RaiseStateChanged();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Saves the controller state whenever the screen leaves the foreground, so edits are
            // not lost while it is paused.
            controller.SaveState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the same eight handlers added in OnCreate.
            if (controller != null)
            {
				controller.ReturnFuelItems -= controller_ReturnFuelItems;
				controller.ShowCannotRemove -= controller_ShowCannotRemove;
				controller.FuelItemsSaved -= controller_FuelItemsSaved;
				controller.ShowInsufficientStock -= controller_ShowInsufficientStock;
				controller.ShowInsufficientStockCanOverride -= controller_ShowInsufficientStockCanOverride;
				controller.UnconfirmedItems -= controller_UnconfirmedItems;
				controller.ShowInvalidQty -= controller_ShowInvalidQty;
                controller.RemoveFuelTypeYesNo -= controller_ShowRemoveFuelTypeYesNo;
			}
        }

        protected void ShowAbandonMessage(int dialogId)
        {
            var title = this.Resources.GetString(Resource.String.AbandonTitle);
            // The AddFuel text fills the placeholder in AbandonTitle. The dialog id passed in
            // tells the back answer from the home answer, although both reset and finish.
            title = string.Format(title, this.Resources.GetString(Resource.String.AddFuel));

            DialogHelper.ShowAreYouSureFragment(this, title, dialogId, null);
        }

		protected virtual void HandleHomePress()
		{
			if (controller.State.FuelItems.Count > 0)
			{
				ShowAbandonMessage(DialogIdHome);
				return;
			}
			else
			{
				controller.Reset();
				this.Finish();
			}
		}

        public void controller_ReturnFuelItems(object sender, EventArgs e)
        {
            var intent = new Intent();

            // An empty or null list still gives Result.Ok, but with no extras.
            if (controller.State.FuelItems != null && controller.State.FuelItems.Count > 0)
            {
                var fuelItems = JsonConvert.SerializeObject(controller.State.FuelItems);
                intent.PutExtra("FuelItems", fuelItems);

                // The confirmed flag is true if at least one item is confirmed; for example, one
                // unconfirmed and one confirmed item give true.
                if (controller.State.FuelItems.Find(x => x.Confirmed == true) != null)
                {
                    intent.PutExtra("FuelItemsConfirmedKey", true);
                }
                else
                {
                    intent.PutExtra("FuelItemsConfirmedKey", false);
                }
            }

            SetResult(Result.Ok, intent);
            // The controller is reset after the list is serialized, so the result holds the items
            // as they were before the reset.
            controller.Reset();
            Finish();
        }

        public void controller_FuelItemsSaved(object sender, System.EventArgs e)
        {
            var intent = new Intent();

            // Unlike ReturnFuelItems, this result carries only the item and contract numbers plus
            // "ItemConfirmedKey", not the fuel list itself.
            if (controller.State.FuelItems != null && controller.State.FuelItems.Count > 0)
            {
                intent.PutExtra(AddFuelActivity.ItemNoKey, controller.State.ItemNo);
                intent.PutExtra(AddFuelActivity.ContractKey, controller.State.ContNo);

                if (controller.State.FuelItems.Find(x => x.Confirmed == true) != null)
                {
                    intent.PutExtra("ItemConfirmedKey", true);
                }
                else
                {
                    intent.PutExtra("ItemConfirmedKey", false);
                }
            }

            SetResult(Result.Ok, intent);
            controller.Reset();
            Finish();
        }

        public void controller_ShowCannotRemove(object sender, System.EventArgs e)
        {
            var title = this.Resources.GetString(Resource.String.AddFuelAddedItemsCanNotRemoveTitle);
            var message = this.Resources.GetString(Resource.String.AddFuelAddedItemsCanNotRemove);
            // String.Format with no arguments leaves plain text unchanged and turns doubled braces
            // into single ones; the other message handlers below do the same.
            message = string.Format(message);
            DialogHelper.ShowWarning(this, title, message);
        }

        public void controller_ShowInsufficientStock(object sender, System.EventArgs e)
        {
            var title = this.Resources.GetString(Resource.String.AddFuel);
            var message = this.Resources.GetString(Resource.String.AddFuelPermInsufficientStockMessage);
            message = string.Format(message);
            DialogHelper.ShowWarning(this, title, message);
        }

        public void controller_ShowInsufficientStockCanOverride(object sender, System.EventArgs e)
        {
            var title = this.Resources.GetString(Resource.String.AddFuel);
            var message = this.Resources.GetString(Resource.String.AddFuelPermInsufficientStockCanOverrideMessage);
            message = string.Format(message);
            // The "yes" answer to this dialog marks the item at controller.itemPosition as
            // confirmed.
            DialogHelper.ShowYesNoFragment(this, title, message, DialogIdInsufficientStockCanOverride, null);

        }

        public void controller_UnconfirmedItems(object sender, System.EventArgs e)
        {
            var title = this.Resources.GetString(Resource.String.AddFuel);
            var message = this.Resources.GetString(Resource.String.FuelConfirmQty);
            message = string.Format(message);
            DialogHelper.ShowWarning(this, title, message);
        }

        public void controller_ShowInvalidQty(object sender, System.EventArgs e)
        {
            var title = this.Resources.GetString(Resource.String.AddFuel);
            var message = this.Resources.GetString(Resource.String.AddFuelInvalidQuantityMessage);
            message = string.Format(message);
            DialogHelper.ShowWarning(this, title, message);
        }

        public void controller_ShowRemoveFuelTypeYesNo(object sender, EventArgs e)
        {
            var title = this.Resources.GetString(Resource.String.AddFuel);
            var message = this.Resources.GetString(Resource.String.FuelTypeRemoveConfirm);
            message = string.Format(message);
            // The "yes" answer removes the item at controller.itemPosition.
            DialogHelper.ShowYesNoFragment(this, title, message, DialogIdRemoveAreYouSure, null);
        }



    }
}
