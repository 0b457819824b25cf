using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Utilities;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    /// <summary>
    /// List adapter for the fuel lines of one returned item, where each row has a quantity box, a
    /// confirm button and a delete button. The button and text box fields only hold the widgets of
    /// the row built most recently.
    /// </summary>
    internal class AddFuelAdapter : ConfirmButtonAdapterBase<StockFuelComponentItems, AddFuelController>
    {
        protected const string FuelAmountTextTag = "FuelAmountText";
        protected const string DeleteTag = "DeleteTag";

        protected AddFuelController controller;

        protected EditText txtFuelAmount;
        protected Button btnDelete;

        public AddFuelAdapter(Activity context, List<StockFuelComponentItems> items, AddFuelController controller)
            : base(context, items, controller)
        {
            this.controller = controller;
        }

        protected override int ViewId
        {
            get { return Resource.Layout.AddFuelItem; }
        }

        //Closing the item confirms it
        public override void OnClick(View v)
        {

            var itemtag = v.Tag;

            if (itemtag != null && (itemtag.ToString() == ConfirmTag || itemtag.ToString() == DeleteTag))
            {
                //hide soft keyboard
                KeyboardHelper.HideSoftKeyboard(cdt, v);

                // The clicked button sits directly in the row view, so its parent's tag holds the
                // position that GetView stored.
                int position = GetPositionFromView(v);

                if (itemtag.ToString() == ConfirmTag)
                {
                    // Only an unconfirmed line is validated. Clicking an already confirmed line
                    // just toggles it back to editable.
                    if (!controller.State.FuelItems[position].Confirmed)
                    {
                        //Check the amount
                        if (controller.State.FuelItems[position].Qty != null)
                            if (controller.State.FuelItems[position].Qty >= 0)
                            {
                                //need to also check the stock!!!
                                var itemValidationResult = controller.CheckStock(position);
                                // Any stock result other than the three handled here leaves the
                                // line unconfirmed and shows no message.
                                if (itemValidationResult == AddFuelController.ItemValidation.Valid)
                                {
                                    controller.ConfirmToggle(position);
                                }
                                else if (itemValidationResult == AddFuelController.ItemValidation.InsufficientStock)
                                {
                                    controller.RaiseShowInsufficientStock();
                                }
                                else if (itemValidationResult == AddFuelController.ItemValidation.InsufficientStockCanOverride)
                                {
                                    controller.RaiseShowInsufficientStockCanOverride(position);
                                }
                                // Returning here skips the invalid quantity message for every
                                // stock result.
                                return;
                            }

                        //Tell the user to put in a real quantity
                        controller.RaiseShowInvalidQtyMessage();
                        
                    }
                    else
                    {
                        controller.ConfirmToggle(position);
                    }
                }
                else if (itemtag.ToString() == DeleteTag)
                {
                    // Default fuel lines can never be removed, and other lines are only removed
                    // after the user answers yes.
                    if (controller.State.FuelItems[position].DefaultItem)
                    {
                        controller.ShowCannotRemoveMessage();
                    }
                    else
                    {
                        controller.RaiseRemoveFuelTypeYesNo(position);
                    }
                }
            }

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated every time and convertView is never reused. This keeps each
            // row's tags and its TextChanged handler from piling up on recycled views.
            View rootView = cdt.LayoutInflater.Inflate(ViewId, null);

            var currentItem = this[position];

            var txtTitle = rootView.FindViewById<TextView>(Resource.Id.txtFuelworkTitle);
            txtTitle.Text = string.Format("{0}: {1}", currentItem.FuelItemNo, currentItem.FuelItemDescription);

            // The position stored here is what GetPositionFromView reads back for the buttons and
            // the quantity box.
            rootView.Tag = position;

            rootView.SetBackgroundResource(Resource.Drawable.list_comments_desc_selector);

            //quantity
            txtFuelAmount = rootView.FindViewById<EditText>(Resource.Id.txtFuelAmount);
            txtFuelAmount.Tag = FuelAmountTextTag;

            //Set what is in the controller
            txtFuelAmount.Text = currentItem.Qty.ToString();

            //Set the cursor to the end of the text
            txtFuelAmount.SetSelection(txtFuelAmount.Text.Length);

            txtFuelAmount.TextChanged += txtFuelAmount_TextChanged;

            // This must run after txtFuelAmount is assigned, because SetButtonTitle enables or
            // disables it.
            SetUpButton(rootView, position);

            return rootView;
        }

        protected override void SetButtonTitle(StockFuelComponentItems listItem)
        {
            if (listItem.Confirmed)
            {
                btnConfirm.Text = cdt.Resources.GetString(Resource.String.commonEditItem);
                btnConfirm.SetBackgroundResource(Resource.Drawable.MultiStateOrangeSelector);

                //Disable the amount and delete
                if (txtFuelAmount.Enabled)
                {
                    txtFuelAmount.Enabled = false;
                    btnDelete.Enabled = false;

                }

                //If the item is complete, then just disable the confirm button
                //When it is reselected in the list, it will clear
                if (listItem.ConfirmedInCorp)
                {
                    btnConfirm.Enabled = false;
                }

            }
            else
            {
                btnConfirm.Text = cdt.Resources.GetString(Resource.String.commonConfirmItem);
                btnConfirm.SetBackgroundResource(Resource.Drawable.MultiStateGreenSelector);

                //Enable the amount and delete
                if (!txtFuelAmount.Enabled)
                {
                    txtFuelAmount.Enabled = true;
                    btnDelete.Enabled = true;

                }
            }
        }
        
        protected override int GetPositionFromView(View v)
        {
            // -1 means the view had no parent. Callers must check the range before indexing.
            int position = -1;

            //Traverse from the selected item to get the details view
            var container = v.Parent as View;
            if (container != null)
            {
                // This assumes the parent's tag is the boxed int position set in GetView; any
                // other tag throws here.
                position = (int)container.Tag;
            }

            return position;
        }
        
        /// <summary>
        /// This is called when the user moves around. Need to store the qty
        /// Can't do this in the AfterTextChanged, 
        /// the position goes backwards in that event, so the tag is wrong
        /// So just put the value into the list here
        /// This doesn't save to the database
        /// The item will be saved when save or confirm is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtFuelAmount_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            TextView textView = sender as TextView;
            if (textView != null)
            {
                //need to get the edittext tag
                object txttag = textView.Tag;
                if (txttag != null && txttag.ToString() == FuelAmountTextTag)
                {
                    int position = GetPositionFromView(textView);

                    // Positions outside the list are ignored, for example -1 or a row whose item
                    // has been removed.
                    if (position >= 0 && position < controller.State.FuelItems.Count)
                    {
                        StockFuelComponentItems item = controller.State.FuelItems[position];

                        if (textView.Text != string.Empty)
                        {
                            decimal qty;
                            // Text that will not parse, such as a lone "-" or ".", is stored as 0
                            // instead of keeping the previous value.
                            item.Qty = decimal.TryParse(textView.Text, out qty) ? qty : 0m;
                        }
                        else
                        {
                            item.Qty = 0m;
                        }

                    }
                }
            }
        }

        public override void SetUpButton(View view, int position)
        {
            btnConfirm = view.NullCheckFindViewByID<Button>(Resource.Id.itemConfirmButton);
            btnConfirm.Tag = ConfirmTag;
            // Setting the listener again on each build replaces the old one rather than adding
            // another.
            btnConfirm.SetOnClickListener(this);
            
            btnDelete = view.NullCheckFindViewByID<Button>(Resource.Id.btnDelete);
            btnDelete.Tag = DeleteTag;
            btnDelete.SetOnClickListener(this);

            //set the button title
            SetButtonTitle(this[position]);
        }
    }
}
