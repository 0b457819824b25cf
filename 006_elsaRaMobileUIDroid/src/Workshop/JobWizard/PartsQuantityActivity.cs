/*
 * Edits a part's quantity and its quantity to follow, then hands both back to the calling screen.
 * The caller sends the item number, description, list position, both quantities and the issued
 * flag as extras, using the public keys. These seed a PartsQuantityController, and its
 * FormStateChanged event copies the state into the views on resume. The values can only go down.
 * Save checks them and returns them. Back or Home resets the controller and also returns
 * Result.Ok, with CancelledKey set to true, so callers must read that extra rather than the result
 * code.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Workshop;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Helpers;


namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard
{

	[Activity(Label = "@string/PartsQuantity", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]

	class PartsQuantityActivity : ActivityBase
	{
		/// <summary>
		/// QuantityKey, ToFollowKey and PositionKey are read from the starting intent and also
		/// written to the result. CancelledKey is only written to the result.
		/// </summary>
		public const string QuantityKey     = "QUANTITYKEY";
		public const string IssuedKey       = "ISSUEDKEY";
		public const string ToFollowKey     = "TOFOLLOWKEY";
		public const string ItemNoKey       = "ITEMKEY";
		public const string PositionKey     = "POSITIONKEY";
		public const string ItemDescKey     = "ITEMDESCKEY";
		public const string CancelledKey    = "CANCELLED";

		PartsQuantityController controller;

		TextView lblItem;
		TextView lblItemDesc;
		Button btnMinus;
		EditText txtQuantity;
		EditText txtQuantityToFollow;
		Button btnPlus;
		Button btnSave;
		Button btnPlusToFollow;
		Button btnMinusToFollow;
		TextView lblQuantity;
		TextView lblQuantityToFollow;

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				OnBackPressed();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			// Resets the controller before finishing, so a cancelled edit is not saved in its
			// state.
			controller.Reset();

			var resultData = new Intent();
			resultData.PutExtra(CancelledKey, true);

			SetResult(Result.Ok, resultData);

			Finish();

		}

		protected override void OnCreate(Bundle bundle)
		{

			base.OnCreate(bundle);

			SetContentView(Resource.Layout.PartsQuantity);

			// The controller is created only once for each activity instance.
			if (controller == null)
			{
				controller = new PartsQuantityController(Session);
				controller.FormStateChanged += controller_FormStateChanged;
				controller.Initialize();
			}

			// Must run before SetupControls, which reads State.QuantityToFollow to decide whether
			// to hide the to-follow controls.
			GetPassedInData();

			SetupControls();

			ActionBar.SetDisplayHomeAsUpEnabled(true);

		}

		protected override void OnResume()
		{
			base.OnResume();

			// Raising the event fills the views from the state. It runs after SetupControls has
			// found them.
			controller.RaiseFormStateChanged();
		}

		protected override void OnPause()
		{
			base.OnPause();

			UpdateState();

			controller.SaveState();
		}

		/// <summary>
		/// Empty boxes keep the previous state value. The item labels are copied back as well.
		/// </summary>
		private void UpdateState()
		{
			if (txtQuantity.Text != String.Empty && txtQuantity.Text != null)
			{
				controller.State.Quantity = Convert.ToDouble(txtQuantity.Text);
			}

			if (txtQuantityToFollow.Text != String.Empty && txtQuantityToFollow.Text != null)
			{
				controller.State.QuantityToFollow = Convert.ToDouble(txtQuantityToFollow.Text);
			}

			controller.State.ItemDesc = lblItemDesc.Text;
			controller.State.ItemNo = lblItem.Text;
		}

		private void GetPassedInData()
		{
			controller.State.ItemNo = this.Intent.GetStringExtra(ItemNoKey);
			controller.State.ItemDesc = this.Intent.GetStringExtra(ItemDescKey);
			controller.State.Position = this.Intent.GetIntExtra(PositionKey, 0);
			// Quantity and CurrentQuantity both come from QuantityKey, so CurrentQuantity keeps
			// the original as the upper limit. For example, 5 passed in allows 0 to 5. The
			// to-follow pair works the same way.
			controller.State.Quantity = this.Intent.GetDoubleExtra(QuantityKey, 0);
			controller.State.CurrentQuantity = this.Intent.GetDoubleExtra(QuantityKey, 0);
			controller.State.QuantityToFollow = this.Intent.GetDoubleExtra(ToFollowKey, 0);
			controller.State.CurrentQuantityToFollow = this.Intent.GetDoubleExtra(ToFollowKey, 0);
			controller.State.Issued = this.Intent.GetBooleanExtra(IssuedKey, false);
		}

		private void SetupControls()
		{
			this.lblItem = FindViewById<TextView>(Resource.Id.txtLocationNo);
			this.lblItemDesc = FindViewById<TextView>(Resource.Id.txtLocationDesc);
			this.btnMinus = FindViewById<Button>(Resource.Id.btnMinus);
			this.txtQuantity = FindViewById<EditText>(Resource.Id.txtQuantity);
			this.txtQuantityToFollow = FindViewById<EditText>(Resource.Id.txtQuantityToFollow);
			this.btnPlus = FindViewById<Button>(Resource.Id.btnPlus);
			this.btnSave = FindViewById<Button>(Resource.Id.btnSave);
			this.btnPlusToFollow = FindViewById<Button>(Resource.Id.btnPlusToFollow);
			this.btnMinusToFollow = FindViewById<Button>(Resource.Id.btnMinusToFollow);
			this.lblQuantityToFollow = FindViewById<TextView>(Resource.Id.txtLblQuantityToFollow);
			this.lblQuantity = FindViewById<TextView>(Resource.Id.txtLblQuantity);

			this.lblQuantity.Text = this.Resources.GetString( Resource.String.Quantity);
			this.lblQuantityToFollow.Text = this.Resources.GetString( Resource.String.QuantityToFollow );

			this.btnMinus.Click += btnMinus_Click;
			// The plus buttons are disabled and have no handlers, so quantities can only go down.
			this.btnPlus.Enabled = false;
			this.btnPlusToFollow.Enabled = false;
			this.btnSave.Click += btnSave_Click;
			this.btnMinusToFollow.Click += btnMinusToFollow_Click;

			// When nothing is to follow, the to-follow controls are hidden. The hidden box still
			// shows 0, so the to-follow check passes with 0 ≤ 0.
			if (controller.State.QuantityToFollow == 0)
			{
				this.btnMinusToFollow.Visibility = ViewStates.Gone;
				this.btnPlusToFollow.Visibility = ViewStates.Gone;
				this.txtQuantityToFollow.Visibility = ViewStates.Gone;
				this.lblQuantityToFollow.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Text that cannot be parsed fails the check. With a limit of 5, a value of 3 passes and 6
		/// fails.
		/// </summary>
		private bool ValidateQuantityIsLess()
		{

			double quantity;

			if (double.TryParse(txtQuantity.Text, out quantity) && quantity <= controller.State.CurrentQuantity)
			{
				return true;
			}

			return false;
		}

		private bool ValidateQuantityToFollowIsLess()
		{
			double quantityToFollow;

			if (double.TryParse(txtQuantityToFollow.Text, out quantityToFollow) && quantityToFollow <= controller.State.CurrentQuantityToFollow)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// For an issued item, the quantity must be 0 or left unchanged. With an original quantity
		/// of 4, both 4 and 0 pass but 2 fails.
		/// </summary>
		private bool ValidateItemIssued()
		{
			if (controller.State.Issued)
			{
				if (Convert.ToDouble(txtQuantity.Text) != 0)
				{
					if (Convert.ToDouble(txtQuantity.Text) != controller.State.CurrentQuantity)
					{
						return false;

					}
				}
			}

			return true;
		}

		#region EventHandlers
		void btnMinus_Click(object sender, EventArgs e)
		{
			ChangeQuantity(-1);
		}

		void btnMinusToFollow_Click(object sender, EventArgs e)
		{
			ChangeQuantityToFollow(-1);
		}

		/// <summary>
		/// Text that cannot be parsed is left as it is. A step below zero is refused, so 0 minus 1
		/// stays 0.
		/// </summary>
		private void ChangeQuantity(double change)
		{
			double result;

			if (double.TryParse(txtQuantity.Text, out result))
			{
				result = Convert.ToDouble(txtQuantity.Text);
				result = result + change;

				if (result >= 0)
				{
					this.txtQuantity.Text = result.ToString();
				}
			}
		}

		private void ChangeQuantityToFollow(double change)
		{
			double result;
			if (double.TryParse(txtQuantityToFollow.Text, out result))
			{

				result = Convert.ToDouble(txtQuantityToFollow.Text);
				result = result + change;

				if (result >= 0)
				{
					this.txtQuantityToFollow.Text = result.ToString();
				}
			}
		}

		void btnSave_Click(object sender, EventArgs e)
		{
			var successful = true;

			// The issued check runs only if the limit check passes. The to-follow check always
			// runs, so up to two toasts can appear.
			if (!ValidateQuantityIsLess())
			{
				Toast.MakeText(this, Resource.String.PartNoLessThanMaxKey, ToastLength.Short).Show();
				successful = false;
			}
			else if (!ValidateItemIssued())
			{
				Toast.MakeText(this, Resource.String.CannotUseToFollowKey, ToastLength.Long).Show();
				successful = false;
			}

			if (!ValidateQuantityToFollowIsLess())
			{
				Toast.MakeText(this, Resource.String.PartNoToFollowLessThanMaxKey, ToastLength.Short).Show();
				successful = false;
			}


			if (successful)
			{
				// Copies the boxes into the state before the values are put into the result.
				UpdateState();

				var resultData = new Intent();
				resultData.PutExtra(QuantityKey, controller.State.Quantity );
				resultData.PutExtra(ToFollowKey, controller.State.QuantityToFollow);
				resultData.PutExtra(PositionKey, controller.State.Position);
				resultData.PutExtra(CancelledKey, false);

				SetResult(Result.Ok, resultData);

				Finish();
			}
		}

		#endregion EventHandlers

		/// <summary>
		/// Writes the state into the views. The quantities are shown through double.ToString.
		/// </summary>
		void controller_FormStateChanged(object sender, EventArgs e)
		{
			this.lblItem.Text = controller.State.ItemNo;
			this.lblItemDesc.Text = controller.State.ItemDesc;
			this.txtQuantity.Text = controller.State.Quantity.ToString();
			this.txtQuantityToFollow.Text = controller.State.QuantityToFollow.ToString();
		}


	}
}
