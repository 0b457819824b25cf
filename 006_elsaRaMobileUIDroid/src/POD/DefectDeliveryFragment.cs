/*
 * Shows the defect checklist for a delivery and saves it. The host activity calls Init with the
 * shared controller, which subscribes to its events, builds the list adapter and refreshes the
 * form. Editing and item buttons are enabled only while the state is DefectDelivery. Saving copies
 * the notes field into the state and finishes the activity only when PerformSaveDefect returns
 * true.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.POD
{
	class DefectDeliveryFragment : DefectFragmentBase<DefectDeliveryController, DefectDeliveryFormState>
	{
		class DeliveryCheckListAdapter : CheckListAdapterBase<DefectDeliveryController, DefectDeliveryFormState>
		{
			DefectDeliveryController controller;

			public DeliveryCheckListAdapter(Activity context, 
			                                        DefectDeliveryController controller)
				: base(context, controller)
			{
				this.controller = controller;
			}

			/// <summary>
			/// Item buttons follow the same DefectDelivery test as AllowEdits, so in any other
			/// state they are disabled.
			/// </summary>
			protected override void EnableButton(Button button)
			{
				if (controller.State.State == DefectDeliveryFormState.StateEnum.DefectDelivery)
				{
					button.Enabled = true;		// item checkbox enable - currently all items are optional
				}
				else
				{
					button.Enabled = false;
				}
			}
		}

		private const int SignatureRequestCode = 1;
		public const string DefectFragmentTag = "Defect";

		protected override void UpdateState()
		{
			controller.State.ChecklistNotes = txtNotes.Text;
		}

		protected void FinishActivity()
		{
			Intent data = new Intent();

			// These literal keys equal the Checked and Key extra names that DefectDeliveryActivity
			// uses for its own result.
			data.PutExtra("Checked", controller.State.Checked);
			data.PutExtra("Key", controller.State.Key);

			Activity.SetResult(Result.Ok, data);

			controller.Reset();
			Activity.Finish();
		}

		protected override bool AllowEdits()
		{
			return (controller.State.State == DefectDeliveryFormState.StateEnum.DefectDelivery);
		}

		protected override void StartSave()
		{
			// The notes text is copied into the state first so the save sees the current text; on
			// a false result nothing is saved and the screen stays open.
			UpdateState();
			var result = controller.PerformSaveDefect();
			if (result)
			{
				controller.SaveDefect();
				FinishActivity();
			}
		}

		protected override void SetupControls(View v)
		{
			base.SetupControls(v);

			btnSignature.Text = Activity.Resources.GetString(Resource.String.PODSignatureSave);
		}

		public void Init(DefectDeliveryController controller)
		{
			// Handlers are attached only when a different controller arrives, so repeated Init
			// calls with the same one do not subscribe twice; the adapter is still rebuilt each
			// time.
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += controller_FormStateChanged;
				this.controller.ShowMessage += controller_ShowMessage;
			}

			adapter = new DeliveryCheckListAdapter(Activity, this.controller);
			ListAdapter = adapter;

			RefreshState();
		}

		public override void OnPause()
		{
			base.OnPause();
			controller.SaveState();
		}
	}
}
