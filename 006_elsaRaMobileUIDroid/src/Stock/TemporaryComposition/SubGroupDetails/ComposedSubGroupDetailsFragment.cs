/*
 * Detail screen for a composed sub-group. It binds the controller's code, name and disassembly
 * flag to views and lists the composed items, each with a checkbox. Checkbox changes go to
 * controller.SelectItem, keyed by the item number stored in the checkbox tag. Disassembly is
 * handed to the task fragment found by tag. Assembly first asks the controller for group
 * availability, then starts the assembly activity, shows a warning, or asks for confirmation.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.SubGroupDetails
{
	class ComposedSubGroupDetailsFragment :	MVVMListFragmentBase<ComposedSubGroupDetailsController>,
											CompoundButton.IOnCheckedChangeListener
	{
		public const int AssembleItemResultCode = 1;

		TextView txtGroupCode;
		TextView txtName;
		Button btnDisassemble;

		public override int ViewId
		{
			get { return Resource.Layout.ComposedSubGroupDetails; }
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			RegisterForContextMenu(ListView);
		}

		public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
		{
			// The tag holds the item number set in SetupCheckbox. A checkbox without a tag is
			// ignored.
			var key = buttonView.Tag?.ToString();
			if (key != null)
			{
				controller.SelectItem(key, isChecked);
			}
		}

		protected override void SetUpControls()
		{
			txtGroupCode = view.FindViewById<TextView>(Resource.Id.txtGroupCode);
			txtName = view.FindViewById<TextView>(Resource.Id.txtComposedGroupName);
			bindings.Add(this.SetBinding(() => controller.Code, () => txtGroupCode.Text));
			bindings.Add(this.SetBinding(() => controller.Name, () => txtName.Text));

			ListAdapter = controller.ComposedItems.GetAdapter(GetAdapter);
			var btnAssemble = view.FindViewById<Button>(Resource.Id.btnAssemble);
			// The button state reflects the session only at setup time and is not rebound, so
			// Assemble checks again.
			btnAssemble.Enabled = SessionLocator.GetSession().Online;
			btnAssemble.Click += (sender, args) => Assemble();

			btnDisassemble = view.FindViewById<Button>(Resource.Id.btnDisassemble);
			bindings.Add(this.SetBinding(() => controller.EnableDisassembly, () => btnDisassemble.Enabled));
			btnDisassemble.Click += (sender, args) => Disassemble();
		}

		void Disassemble()
		{
			// The task fragment runs the background work and shows the progress dialog.
			var fragment = TaskFragment.GetFragment<ComposedSubGroupDetailsTaskFragment>(Activity.FragmentManager, "ComposedSubGroupDetailsTaskFragment");
			fragment.Disassemble();
		}

		View GetAdapter(int position, ComposedItem item, View listItemView)
		{
			// Each row is built from a newly inflated view; the passed listItemView is not reused.
			var view = Activity.LayoutInflater.Inflate(Resource.Layout.ComposedSubGroupDetailsItem, null);

			view.FindViewById<TextView>(Resource.Id.ComposedSubGroupDetailsItemText).Text = item.ItemNumber;
			var txtDescriptionView = view.FindViewById<TextView>(Resource.Id.ComposedSubGroupDetailsItemDescription);
			txtDescriptionView.Text = item.Description;
			// The description row is hidden when the text is null, empty or whitespace.
			txtDescriptionView.Visibility = ValueConverters.BoolToVisibility(!string.IsNullOrWhiteSpace(item.Description));
			SetupCheckbox(item, view.FindViewById<CheckBox>(Resource.Id.ComposedSubGroupDetailsCheckBox));

			return view;
		}

		void SetupCheckbox(ComposedItem item, CheckBox checkbox)
		{
			checkbox.Tag = item.ItemNumber;
			// The listener is detached while the stored selection is applied, so restoring the
			// check state does not call OnCheckedChanged and send SelectItem again. It is
			// reattached afterwards.
			checkbox.SetOnCheckedChangeListener(null);
			checkbox.Checked = item.SelectedForDisassembly;
			checkbox.SetOnCheckedChangeListener(this);
		}

		void Assemble()
		{
			// Connectivity may have changed since the button was enabled.
			if (!SessionLocator.GetSession().Online)
			{
				return;
			}

			var availabilityResult = controller.CheckGroupAvailability();
			if (availabilityResult.CanAssemble)
			{
				DispatchAssembly();
			}
			else
			{
				// A null availability means the group was not found. The value No means nothing
				// can be used. Any other value asks the user first and dispatches only on yes.
				if (availabilityResult.GroupAvailability == null)
				{
					DialogHelper.ShowWarning(Activity, Resource.String.Assemble, Resource.String.NoSuchSwop);
				}
				else if (availabilityResult.GroupAvailability == CommonData.TransactionClasses.ResultDTos.ComposingItemsAvailability.Available.No)
				{
					DialogHelper.ShowWarning(Activity, Resource.String.Assemble, Resource.String.NoAvailableItemsInSwop);
				}
				else
				{
					var title = Resources.GetString(Resource.String.Assemble);
					var message = Resources.GetString(Resource.String.ConfirmAssembleAlthoughNothingAvailable);
					DialogHelper.ShowYesNo(Activity, title, message, 
						(sender, args) => DispatchAssembly(),
						(sender, args) => { });
				}
			}
		}

		void DispatchAssembly()
		{
			var intent = new Intent(Activity, typeof(ComposedItemAssemblyActivity));
			intent.PutExtra(ComposedSubGroupDetailsActivity.GroupCodeKey, controller.Code);
			// The result returns to the hosting activity with request code AssembleItemResultCode.
			// The group code travels under the same key the details activity uses.
			Activity.StartActivityForResult(intent, AssembleItemResultCode);
		}
	}
}
