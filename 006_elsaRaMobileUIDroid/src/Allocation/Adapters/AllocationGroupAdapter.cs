/*
 * Renders contract-prep item rows that are grouped visually by rounded backgrounds. Each GetView
 * fetches the current session and shows the item number and description. Location, memo and bin
 * code appear depending on session options and item fields. It then sets the quantity badge, the
 * type label and the background for the row's place in its group. The row is reused, so every
 * optional field is either filled and shown or hidden on each pass. SetType is virtual so
 * subclasses can change or hide the type label.
 */
namespace elsaRa.Mobile.UI.Droid.Allocation.Adapters
{
    using Android.App;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;

    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.Core;
    using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

    using System.Collections.Generic;

    internal class AllocationGroupAdapter : ModelAdapter<ContractPrepListItem>
    {
        /// <summary>
        /// Replaced from SessionLocator on every GetView call, so it reflects the session as of the
        /// last row drawn.
        /// </summary>
        public Session session;
        public AllocationGroupAdapter(Activity context, List<ContractPrepListItem> items) : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            session = SessionLocator.GetSession();
            // A recycled row keeps whatever the previous item set. Each branch below therefore
            // clears or hides what it does not fill.
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_group_list_item, null);

            var item = this[position];

            view.FindViewById<TextView>(Resource.Id.item_no_name_text).Text = item.ItemNo + " " + item.Description;

            // The location label and value are shown only when the location is not blank and the
            // corporate bin-location option is on. Otherwise both are cleared or hidden.
            if (!string.IsNullOrWhiteSpace(item.Location))
            {
                if (session.MobileSystemOptions.ShowBinLocationOnHireAllocationDetailCorporate)
                {
                    view.FindViewById<TextView>(Resource.Id.location_text).Text = item.Location;
                    view.FindViewById<TextView>(Resource.Id.location_name).Visibility = ViewStates.Visible;
                    view.FindViewById<TextView>(Resource.Id.location_text).Visibility = ViewStates.Visible;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.location_text).Text = "";
                    view.FindViewById<TextView>(Resource.Id.location_text).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.location_name).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.location_text).Text = "";
                view.FindViewById<TextView>(Resource.Id.location_text).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.location_name).Visibility = ViewStates.Gone;
            }

            // A blank memo hides the note view. A recycled row's old memo text stays but is not
            // visible.
            if (!string.IsNullOrWhiteSpace(item.Memo))
            {
                view.FindViewById<TextView>(Resource.Id.item_note_data_text).Text = item.Memo;
                view.FindViewById<TextView>(Resource.Id.item_note_data_text).Visibility = ViewStates.Visible;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.item_note_data_text).Visibility = ViewStates.Gone;
            }

            // The bin code is shown when the session exists and the item has one. The Type 0 case
            // also needs the bin-location option on and a non-unique item, while Type 3 needs no
            // option. For example, a unique Type 0 item stays hidden even with the option on.
            if (session != null && !string.IsNullOrEmpty(item.BinCode))
            {
                if ((session.MobileSystemOptions.ShowBinLocationOnHireAllocationDetail && item.Type == 0 && !item.Unique) || item.Type == 3)
                {
                    view.FindViewById<TextView>(Resource.Id.bin_data_text).Text = item.BinCode;
                    view.FindViewById<TextView>(Resource.Id.bin_location_text).Visibility = ViewStates.Visible;
                    view.FindViewById<TextView>(Resource.Id.bin_data_text).Visibility = ViewStates.Visible;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.bin_data_text).Text = "";
                    view.FindViewById<TextView>(Resource.Id.bin_data_text).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.bin_data_text).Text = "";
                view.FindViewById<TextView>(Resource.Id.bin_data_text).Visibility = ViewStates.Gone;
            }

            SetQuantity(view, item);
            SetType(view, item);
            SetBackground(view.FindViewById(Resource.Id.root_layout), item);

            return view;
        }

        private void SetQuantity(View view, ContractPrepListItem item)
        {
            var quantityView = view.FindViewById<TextView>(Resource.Id.quantity_text);

            // Headers and items with nothing to process get no badge. For example, 2 processed of
            // 5 shows "2/5" on grey.
            if (item.ListItemType == ContractPrepListItemType.Header || item.TotalQuantityToProcess == 0)
            {
                quantityView.Visibility = ViewStates.Gone;
            }
            else
            {
                quantityView.Visibility = ViewStates.Visible;
                quantityView.SetTextColor(new Color(context.Resources.GetColor(Android.Resource.Color.White)));
                quantityView.Text = string.Format("{0}/{1}", item.QuantityProcessed, item.TotalQuantityToProcess);
                // The remaining quantity is truncated to int, so a remainder of 0.5 counts as 0
                // and turns the badge green.
                quantityView.SetBackgroundResource((int)item.QuantityRemaining == 0 ? Resource.Drawable.green_bkg : Resource.Drawable.grey_bkg);
            }
        }

        private void SetBackground(View view, ContractPrepListItem item)
        {
            // An item that is both first and last is a one-item group, so it gets rounding at top
            // and bottom. Middle items get a plain rectangle.
            if (item.FirstInGroup && item.LastInGroup)
            {
                view.SetBackgroundResource(Resource.Drawable.list_item_rounded_bkg_top_bottom);
            }
            else if (item.FirstInGroup)
            {
                view.SetBackgroundResource(Resource.Drawable.list_item_rounded_bkg_top);
            }
            else if(item.LastInGroup)
            {
                view.SetBackgroundResource(Resource.Drawable.list_item_rounded_bkg_bottom);
            }
            else
            {
                view.SetBackgroundResource(Resource.Drawable.list_item_rect_bkg);
            }
        }

        /// <summary>
        /// Chooses the type label from the list item type, the accessory flag and the cross-hire
        /// flag. It then appends the project name when there is one.
        /// </summary>
        protected virtual void SetType(View view, ContractPrepListItem item)
        {
            var typeText = view.FindViewById<TextView>(Resource.Id.item_type_data_text);
            typeText.Visibility = ViewStates.Visible;

            // For a cross-hire collection the return label is followed by " - " and the supplier
            // name when one is set. A non-accessory cross-hire item uses the sub-hire return label
            // instead.
            if (item.ListItemType == ContractPrepListItemType.Collection)
            {
                if (item.IsAccessory)
                {
                    if (item.XHireItem)
                    {
                        var subHire = string.IsNullOrEmpty(item.XHSupplierName) ? string.Empty : " - " + item.XHSupplierName;
                        typeText.SetText(Resource.String.return_label);
                        typeText.Text = typeText.Text + subHire;
                    }
                    else
                    {
                        typeText.SetText(Resource.String.accessory_label);
                    }
                }
                else if (item.ListItemType == ContractPrepListItemType.AdHocCharge)
                {
                    typeText.SetText(Resource.String.adhoc_item_type);
                }
                else if (item.XHireItem)
                {
                    var subHire = string.IsNullOrEmpty(item.XHSupplierName) ? string.Empty : " - " + item.XHSupplierName;
                    typeText.SetText(Resource.String.sub_hire_return_label);
                    typeText.Text = typeText.Text + subHire;
                }
                else
                {
                    typeText.SetText(Resource.String.return_all_label);
                }
            }
            else
            {
                // Outside collections, a Hire accessory shows the consumable accessory label and
                // other accessories show the plain accessory label. A non-accessory shows the hire
                // label for Hire and the return-all label for other non-ad-hoc types.
                if (item.IsAccessory)
                {
                    var resourceId = item.ListItemType == ContractPrepListItemType.Hire
                                         ? Resource.String.accessory_consumeable_label
                                         : Resource.String.accessory_label;
                    typeText.SetText(resourceId);
                }
                else if (item.ListItemType == ContractPrepListItemType.AdHocCharge)
                {
                    typeText.SetText(Resource.String.adhoc_item_type);
                }
                else
                {
                    var resourceId = item.ListItemType == ContractPrepListItemType.Hire
                                         ? Resource.String.hire_label
                                         : Resource.String.return_all_label;
                    typeText.SetText(resourceId);
                }
            }

            // The project goes after any supplier suffix, giving the label, then " - " and the
            // supplier, then " - " and the project.
            if (!string.IsNullOrEmpty(item.ProjectName))
            {
                typeText.Text = typeText.Text + " - " + item.ProjectName;
            }
        }
    }
}
