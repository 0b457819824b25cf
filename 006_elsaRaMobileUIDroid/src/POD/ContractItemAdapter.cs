/*
 * Binds each proof-of-delivery item to a list row and connects the row's buttons to the
 * controller. GetView fills a new or recycled row. It uses the item and the session's options to
 * decide which quantity control, not-counted button, checks button, memo link and test button to
 * show, then attaches new listener objects. Each nested listener captures the controller and the
 * item or its key when the row binds. A quantity tap either toggles the quantity through the
 * controller or calls back to the owner through the partial delivery and collection delegates
 * given to the constructor. The other buttons raise controller events or start activities for a
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using Android.Graphics;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// Rows come from the ModelAdapter indexer, and HighlightParent scans the same items list to
    /// find parents.
    /// </summary>
    internal class ContractItemAdapter : ModelAdapter<PODFormStateItem>
    {
        private readonly Core.POD.PODController controller;
        private readonly bool IsNCEnabled;
        /// <summary>
        /// Called with the item key and the amount already over-delivered for that item number, so
        /// the owner can open the partial delivery screen.
        /// </summary>
        private readonly Action<string, double> partialDeliveryStarter;
        /// <summary>
        /// Called with the item key, the item's original quantity and its Unique flag, so the owner
        /// can open the partial collection screen.
        /// </summary>
        private readonly Action<string, double, bool> partialCollectionStarter;
        /// <summary>
        /// Only the Collection value turns on the not-counted layout and sends quantity taps to
        /// partialCollectionStarter. Every other type takes the delivery path.
        /// </summary>
        private readonly AppBusinessServices.Models.ProofOfDel.ProofOfDelType PODType;

        public ContractItemAdapter(Core.POD.PODController controller, Android.App.Activity context, List<PODFormStateItem> items, Action<string, double> partialDeliveryStarter, Action<string, double, bool> partialCollectionStarter, AppBusinessServices.Models.ProofOfDel.ProofOfDelType type) : base(context, items)
        {
            this.controller = controller;
            this.partialDeliveryStarter = partialDeliveryStarter;
            this.partialCollectionStarter = partialCollectionStarter;
            this.PODType = type;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PODFormStateItem item = this[position];
            // A recycled convertView keeps the previous item's state, so visibility and enabled
            // flags below are written for each case instead of being left to the layout defaults.
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.POD_ItemListItem, null);

            var itemNoTextView = view.FindViewById<TextView>(Resource.Id.txtItemNo);
            // For item number 100 and type X, the row shows "100 (X)".
            itemNoTextView.Text = $@"{item.ItemNo} ({item.Type})";
            // HighlightParent always sets bold or normal weight first. In corporate sessions,
            // HighlightUniqueItem may then add bold red on top.
            HighlightParent(itemNoTextView, item);

            if(controller.Session.IsCorporate)
            {
                HighlightUniqueItem(itemNoTextView, item);
            }

            view.FindViewById<TextView>(Resource.Id.txtDescription).Text = item.Description;

            var deliveredQuantityTextView = view.FindViewById<TextView>(Resource.Id.txtDeliveredQuantity);
            var notCountedButtonTextView = view.FindViewById<Button>(Resource.Id.btnRemove);
            var deliveredOverQuantityTextView = view.FindViewById<Button>(Resource.Id.btnQuantity);
            var checksButton = view.FindViewById<Button>(Resource.Id.btnDefect);
            var memoTextView = view.FindViewById<TextView>(Resource.Id.txtItemMemo);

            var testBtn = (Button)view.FindViewById(Resource.Id.btnTest);
            // The test button shows only when the item has a test code and TestStatus, which must
            // parse as an integer, is zero or below. For example, status "0" shows the button and
            // status "1" hides it.
            testBtn.Visibility = (string.IsNullOrEmpty(item.TestCode) || Int32.Parse(item.TestStatus) > 0) ? ViewStates.Gone : ViewStates.Visible;

            Support.TextViewHelper.SetTextAsLink(memoTextView, context.Resources.GetString(Resource.String.service_lblMemo));

            // The "0.##" format drops trailing zeros: 3 shows "3", 2.5 shows "2.5" and 1.234 shows
            // "1.23".
            deliveredQuantityTextView.Text = item.DeliveredQuantity.ToString("0.##");

            // Shows delivered over original, so 2 of 5 reads "2 / 5". The collection branch below
            // replaces this with the collected quantity.
            deliveredOverQuantityTextView.Text = $"{item.DeliveredQuantity:0.##} / {item.OriginalQuantity:0.##}";

            // There are three layouts. Editable items show the tappable delivered/original button.
            // Collections with the NotCounted option show collected/original plus the not-counted
            // button. Everything else shows the plain delivered text.
            if (item.AllowQuantityEdit)
            {
                deliveredQuantityTextView.Visibility = ViewStates.Gone;
                deliveredOverQuantityTextView.Visibility = ViewStates.Visible;
            }
            else if (this.controller.Session.MobileSystemOptions.NotCounted && this.PODType == AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Collection)
            {
                deliveredQuantityTextView.Visibility = ViewStates.Gone;
                deliveredOverQuantityTextView.Visibility = ViewStates.Visible;
                notCountedButtonTextView.Visibility = ViewStates.Visible;
                deliveredOverQuantityTextView.Text = $"{item.CollectedQuantity:0.##} / {item.OriginalQuantity:0.##}";
            }
            else
            {
                deliveredQuantityTextView.Visibility = ViewStates.Visible;
                deliveredOverQuantityTextView.Visibility = ViewStates.Gone;
            }

            // The memo link appears only when the item has memo text.
            memoTextView.Visibility = string.IsNullOrEmpty(item.Memo) ? ViewStates.Gone : ViewStates.Visible;

            // The checks button needs all three conditions: the DefectOnDelivery option, an
            // editable quantity and defect checks on the item. Otherwise it is hidden.
            if (this.controller.Session.MobileSystemOptions.DefectOnDelivery && item.AllowQuantityEdit && item.HasDefectChecks)
            {
                checksButton.Visibility = ViewStates.Visible;
                checksButton.SetBackgroundResource(Resource.Drawable.button_blue);

                // Once checked, the button is disabled so checks cannot be run twice. The else
                // branch enables it again, so a recycled row does not keep its earlier state.
                if (item.Checked)
                {
                    checksButton.Text = context.Resources.GetString(Resource.String.service_btnDefectDeliveryPickListChecked);
                    checksButton.SetBackgroundResource(Resource.Drawable.button_blue_done);
                    checksButton.Enabled = false;
                }
                else
                {
                    checksButton.Text = context.Resources.GetString(Resource.String.service_btnDefectDeliveryPickList);
                    checksButton.SetBackgroundResource(Resource.Drawable.button_blue);
                    checksButton.Enabled = true;
                }
            }
            else
            {
                checksButton.Visibility = ViewStates.Gone;
            }

            // This is recomputed for every row after the branches above. With the NotCounted
            // option on a collection, the button therefore shows even for items that took the
            // editable-quantity branch.
            notCountedButtonTextView.Visibility = (controller.Session.MobileSystemOptions.NotCounted && this.PODType == AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Collection) ? ViewStates.Visible : ViewStates.Gone;
            // The done background marks not-counted as on. While it is on, the quantity button is
            // disabled, so no quantity can be entered.
            notCountedButtonTextView.SetBackgroundResource(item.IsNCEnabled ? Resource.Drawable.button_blue_done : Resource.Drawable.button_blue);
            deliveredOverQuantityTextView.Enabled = !item.IsNCEnabled;
            // New listeners replace the ones bound for the row's previous item, so taps act on the
            // item now at this position.
            notCountedButtonTextView.SetOnClickListener(new CollectNotCountedClickListener(controller, item, deliveredOverQuantityTextView, notCountedButtonTextView));
            deliveredOverQuantityTextView.SetOnClickListener(new QuantityClickListener(this.controller, item, this.partialDeliveryStarter, this.partialCollectionStarter, this.PODType));

            // Only the Delivery product gets a long-press number picker on the quantity button.
            if(controller.Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Delivery)
                deliveredOverQuantityTextView.SetOnLongClickListener(new QuantityLongClickListener(context, item));

            checksButton.SetOnClickListener(new CheckListClickListener(controller, item));
            memoTextView.SetOnClickListener(new MemoClickListener(controller, item));
            testBtn.SetOnClickListener(new TestClickListener(context, controller, item));
            // The background turns green once at least one whole unit is delivered. The int cast
            // truncates, so 0.5 counts as zero and keeps the plain background.
            deliveredOverQuantityTextView.SetBackgroundResource((int)item.DeliveredQuantity == 0 ? Resource.Drawable.numberButton : Resource.Drawable.numberButtonGreen);

            var groupHeader = view.FindViewById<TextView>(Resource.Id.txtGroupName);

            // The group name shows only on the first row of a group and acts as a header for the
            // rows that follow.
            if (item.FirstInGroup)
            {
                groupHeader.Visibility = ViewStates.Visible;
                groupHeader.Text = item.GetGroupName();
            }
            else
            {
                groupHeader.Visibility = ViewStates.Gone;
            }

            SetBackground(view, item);

            return view;
        }

        /// <summary>
        /// Picks the row drawable from the row's place in its group. A one-item group is both first
        /// and last and gets the single drawable. Longer groups get the top, middle and bottom
        /// drawables.
        /// </summary>
        private static void SetBackground(View view, PODFormStateItem item)
        {
            if (item.FirstInGroup && item.LastInGroup)
            {
                view.SetBackgroundResource(Resource.Drawable.row_background_single);
            }
            else if (item.FirstInGroup)
            {
                view.SetBackgroundResource(Resource.Drawable.row_background_top);
            }
            else if (item.LastInGroup)
            {
                view.SetBackgroundResource(Resource.Drawable.row_background_bottom);
            }
            else
            {
                view.SetBackgroundResource(Resource.Drawable.row_background_middle);
            }
        }

        /// <summary>
        /// Makes an item bold when its ParentContItemRecId matches no item's ContItemRecId in the
        /// list, and normal otherwise. For example, with A (id 1) and B (id 2, parent 1), A's
        /// parent is not in {1, 2}, so A is bold; B's parent 1 is in the set, so B is normal. The
        /// set is rebuilt from the current items on each call.
        /// </summary>
        private void HighlightParent(TextView txtView, PODFormStateItem item)
        {
            var listOfParents = new HashSet<string>(this.items.Select(a => a.ContItemRecId));
            if(!listOfParents.Contains(item.ParentContItemRecId))
            {
                txtView.SetTypeface(txtView.Typeface, TypefaceStyle.Bold);
            }
            else
            {
                txtView.SetTypeface(txtView.Typeface, TypefaceStyle.Normal);
            }
        }

        /// <summary>
        /// Adds bold red for items flagged Unique or IsXHire. Other items keep the weight
        /// HighlightParent set and are not recoloured here.
        /// </summary>
        private void HighlightUniqueItem(TextView txtView, PODFormStateItem item)
        {
            if(item.Unique || item.IsXHire)
            {

                txtView.SetTypeface(txtView.Typeface, TypefaceStyle.Bold);
                txtView.SetTextColor(Color.Red);
            }

        }

        /// <summary>
        /// Handles a tap on the quantity button, using the key, item and POD type captured when the
        /// row was bound.
        /// </summary>
        private class QuantityClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private readonly Core.POD.PODController controller;
            private readonly string key;
            private readonly Action<string, double> partialDeliveryStarter;
            private readonly Action<string, double, bool> partialCollectionStarter;
            private readonly AppBusinessServices.Models.ProofOfDel.ProofOfDelType PODType;
            private readonly PODFormStateItem item;

            public QuantityClickListener(Core.POD.PODController controller, PODFormStateItem item, Action<string, double> partialDeliveryStarter, Action<string, double, bool> partialCollectionStarter, AppBusinessServices.Models.ProofOfDel.ProofOfDelType type)
            {
                this.key = item.Key;
                this.partialDeliveryStarter = partialDeliveryStarter;
                this.partialCollectionStarter = partialCollectionStarter;
                this.PODType = type;
                this.controller = controller;
                this.item = item;
            }

            public void OnClick(View v)
            {
                // Toggles through the controller for any Misc item, or when the Delivery product
                // has OverDeliverItems, UpdateDeliveredQuantities and NotCounted all off. In every
                // other case a quantity screen opens.
                if ((this.controller.Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Delivery
                    && !controller.Session.MobileSystemOptions.OverDeliverItems && !controller.Session.MobileSystemOptions.UpdateDeliveredQuantities && !controller.Session.MobileSystemOptions.NotCounted) || 
                    item.Type == "Misc")
                {
                    controller.ToggleItemQuantity(key);
                }
                else
                {
                    // A collection passes the original quantity, which the owner sends on as
                    // MaxQTY, plus the Unique flag. The delivery path asks the controller how much
                    // is already over-delivered for this item number.
                    if (this.PODType == AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Collection)
                    {
                        this.partialCollectionStarter(key, item.OriginalQuantity, item.Unique);
                    }
                    else
                    {
                        this.partialDeliveryStarter(key, controller.GetAmountAlreadyOverDelivered(item.ItemNo));
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the item's not-counted state and directly updates the two buttons of the row it
        /// was bound to.
        /// </summary>
        private class CollectNotCountedClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private Core.POD.PODController controller;
            private PODFormStateItem item;
            private Button btnQuantity;
            private Button btnNotCounted;

            public CollectNotCountedClickListener(Core.POD.PODController controller, PODFormStateItem item, Button btnQuantity, Button btnNotCounted)
            {
                this.item = item;
                this.btnQuantity = btnQuantity;
                this.btnNotCounted = btnNotCounted;
                this.controller = controller;
            }

            public void OnClick(View v)
            {
                // Turning it on zeroes the collected quantity, disables quantity entry and raises
                // an item update through the controller.
                if (item.IsNCEnabled == false)
                {
                    this.btnQuantity.Enabled = false;
                    this.item.NotCounted = true;
                    this.item.IsNCEnabled = true;
                    this.item.CollectedQuantity = 0;
                    this.btnNotCounted.SetBackgroundResource(Resource.Drawable.button_blue_done);
                    
                    this.controller.RaiseItemUpdated(this.item);
                }
                else
                {
                    // Turning it off re-enables the quantity button and clears the two flags.
                    // CollectedQuantity stays at zero and no update is raised.
                    this.btnQuantity.Enabled = true;
                    this.item.NotCounted = false;
                    this.item.IsNCEnabled = false;
                    this.btnNotCounted.SetBackgroundResource(Resource.Drawable.button_blue);
                }
            }
        }

        /// <summary>
        /// Raises the controller's check button event with the key captured at bind time. Whoever
        /// handles that event decides what happens next.
        /// </summary>
        private class CheckListClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private Core.POD.PODController controller;
            private string key;
            private PODFormStateItem item;

            public CheckListClickListener(Core.POD.PODController controller, PODFormStateItem item) 
            {
                this.key = item.Key;
                this.controller = controller;
            }

            public void OnClick(View v)
            {
                controller.RaiseCheckBtnClicked(new Core.POD.PODController.PODButtonClickedArgs { Key = key });
            }
        }

        private class MemoClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private Core.POD.PODController controller;
            private string key;
            private PODFormStateItem item;

            public MemoClickListener(Core.POD.PODController controller, PODFormStateItem item)
            {
                this.key = item.Key;
                this.controller = controller;
                this.item = item;
            }
       
            public void OnClick(View v)
            {
                
                // Checked is read from the item at tap time, so once the item is checked, memo
                // taps raise nothing.
                if (!item.Checked)
                {
                    controller.RaiseItemMemoBtnClicked(new Core.POD.PODController.PODButtonClickedArgs { Key = key });
                }
            }
        }

        /// <summary>
        /// Opens a test screen for the item. The ExtendedTests system option picks the extended
        /// definitions screen, which also receives the item's record id and its parent record id.
        /// </summary>
        private class TestClickListener : Java.Lang.Object, View.IOnClickListener
        {
            /// <summary>
            /// The activity is started through the hosting activity, so the result with this code
            /// goes to that activity, not to PODItemsFragment's handler.
            /// </summary>
            private const int TestResultsRequestCode = 1337;

            private Core.POD.PODController controller;
            private string key;
            private PODFormStateItem item;
            private readonly Android.App.Activity context;

            public TestClickListener(Android.App.Activity context, Core.POD.PODController controller, PODFormStateItem item)
            {
                this.key = item.Key;
                this.controller = controller;
                this.item = item;
                this.context = context;
            }

            public void OnClick(View v)
            {
                Android.Content.Intent intent;

                if (controller.Session.SystemOptions.ExtendedTests)
                {
                    intent = new Android.Content.Intent(context, typeof(ServiceModule.ExtendedTestDefinitions.ExtendedTestDefinitionsActivity));
                    intent.PutExtra("JobItemRecIdKey", item.ContItemRecId);
                    intent.PutExtra("JobHdrRecIdKey", item.ParentContItemRecId);
                }
                else
                {
                    intent = new Android.Content.Intent(context, typeof(ServiceModule.TestActivity));
                }

                // These extras go to both screens, and SkipResultChecks is always true from here.
                intent.PutExtra("ItemNo", item.ItemNo);
                intent.PutExtra("ContNo", item.ContNo);
                intent.PutExtra("TestCode", item.TestCode);
                intent.PutExtra("ServiceRecord", item.ContItemRecId);
                intent.PutExtra("SkipResultChecks", true);
                context.StartActivityForResult(intent, TestResultsRequestCode);
            }
        }

        /// <summary>
        /// The value and maximum are copied when the row binds. The picker therefore starts at the
        /// delivered quantity from that moment, with the original quantity as its maximum.
        /// </summary>
        private class QuantityLongClickListener : Java.Lang.Object, View.IOnLongClickListener
        {
            private Android.App.Activity activity;
            private double value;
            private double maximum;
            private string key;

            public QuantityLongClickListener(Android.App.Activity activity, PODFormStateItem item)
            {
                this.activity = activity;
                value = item.DeliveredQuantity;
                maximum = item.OriginalQuantity;
                key = item.Key;
            }

            public bool OnLongClick(View v)
            {
                string title = activity.Resources.GetString(Resource.String.pod_numberpicker_title);
                Support.NumberPickerFragment.Display(activity.FragmentManager, title, value, maximum, string.Empty, key, false, false);
                // Returning true consumes the long press, so the ordinary click listener does not
                // also fire.
                return true;
            }
        }
    }
}
