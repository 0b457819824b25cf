/*
 * Edits a one-week operator timesheet held in a TimesheetEntryController's State. It covers seven
 * day rows of three hour cells, a bonus, a PTS flag, a printed name and operator and customer
 * signatures. OnCreateView inflates the layout and collects the views. OnActivityCreated then asks
 * the host IFragmentActivity to call Init, which subscribes to FormStateChanged, wires the
 * hour-cell listener and draws the state. Hour and bonus values are picked through
 * NumberPickerFragment. Signatures are captured by a separate activity and returned through
 * OnActivityResult. Text fields are copied back into State on pause, before the bonus picker
 * opens, and before Save hands off to the TimesheetEntryTaskFragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Core.Timesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.SignatureCapture;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Timesheets
{
	/// <summary>
	/// Entry form for a week of hours, bonus, printed name and two signatures; editable only while
	/// the form state is TimesheetEntry.
	/// </summary>
	class OperatorTimesheetFragment : Fragment
	{
		/// <summary>
		/// Key passed to the number picker when editing the bonus.
		/// </summary>
		public const string BonusKey = "Bonus";

		/// <summary>
		/// Request codes that OnActivityResult uses to tell which signature came back.
		/// </summary>
		private const int RequestCodeOperatorSignature = 1;
		private const int RequestCodeCustomerSignature = 2;

		private TimesheetEntryController controller;
		/// <summary>
		/// Seven rows, one per day, built in SetupControls. Init iterates them, so the view must be
		/// created before Init runs.
		/// </summary>
		private List<HoursRow> hoursRows;

		private EditText txtPrintedName;
		private Button btnOperatorSignature;
		private Button btnCustomerSignature;
		private TextView txtBonus;
		private CheckBox chkPTS;
		private Button btnSave;

		/// <summary>
		/// Groups the table row, day label and three hour labels of one day, found in the inflated
		/// view by their resource ids.
		/// </summary>
		private class HoursRow
		{
			public HoursRow(View view, int tableRowId, int dayId, int hours1Id, int hours2Id, int hours3Id)
			{
				this.tableRow = view.FindViewById<TableRow>(tableRowId);
				this.txtDay = view.FindViewById<TextView>(dayId);
				this.txtHours1 = view.FindViewById<TextView>(hours1Id);
				this.txtHours2 = view.FindViewById<TextView>(hours2Id);
				this.txtHours3 = view.FindViewById<TextView>(hours3Id);
			}

			public TableRow tableRow { get; set; }
			public TextView txtDay { get; set; }
			public TextView txtHours1 { get; set; }
			public TextView txtHours2 { get; set; }
			public TextView txtHours3 { get; set; }
		}

		public OperatorTimesheetFragment()
		{ }

		public void Init(TimesheetEntryController controller)
		{
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += this.controller_FormStateChanged;
			}

			// A single listener serves all 21 hour cells. It tells the cells apart by the Tag that
			// RefreshStateHours sets on each.
			HoursClickListener hoursListener = new HoursClickListener(this.Activity, this.controller);
			foreach (HoursRow row in this.hoursRows)
			{
				row.txtHours1.SetOnClickListener(hoursListener);
				row.txtHours2.SetOnClickListener(hoursListener);
				row.txtHours3.SetOnClickListener(hoursListener);
			}
			this.RefreshState();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.THaulOperatorTimesheet, container, false);
			this.SetupControls(view);
			return view;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			if (this.Activity is IFragmentActivity)
			{
				((IFragmentActivity)this.Activity).InitializeFragment(this);
			}
		}

		public override void OnPause()
		{
			base.OnPause();
			this.UpdateState();
			// UpdateState runs first so that the saved state includes the text currently in the
			// fields.
			this.controller.SaveState();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (this.controller != null)
			{
				this.controller.FormStateChanged -= this.controller_FormStateChanged;
			}
		}

		public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			switch (requestCode)
			{
				case RequestCodeOperatorSignature:
					this.HandleOperatorSignature(resultCode, data);
					break;
				case RequestCodeCustomerSignature:
					this.HandleCustomerSignature(resultCode, data);
					break;
				// Request codes other than the two signature codes are passed on to the base
				// class.
				default:
					base.OnActivityResult(requestCode, resultCode, data);
					break;
			}
		}

		private void HandleOperatorSignature(Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				// Only an Ok result stores the image bytes from the SignatureCaptureKeys.Image
				// extra. A cancelled capture leaves the existing signature unchanged.
				byte[] signature = data.GetByteArrayExtra(SignatureCaptureKeys.Image);
				this.controller.UpdateOperatorSignature(signature);
			}
		}

		private void HandleCustomerSignature(Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				byte[] signature = data.GetByteArrayExtra(SignatureCaptureKeys.Image);
				this.controller.UpdateCustomerSignature(signature);
			}
		}

		private void SetupControls(View v)
		{
			this.txtPrintedName = v.FindViewById<EditText>(Resource.Id.txtPrintedName);

			this.btnOperatorSignature = v.FindViewById<Button>(Resource.Id.btnOperatorSignature);

			this.btnCustomerSignature = v.FindViewById<Button>(Resource.Id.btnCustomerSignature);

			this.chkPTS = v.FindViewById<CheckBox>(Resource.Id.chkPTS);
			this.txtBonus = v.FindViewById<TextView>(Resource.Id.txtBonus);
			this.btnSave = v.FindViewById<Button>(Resource.Id.btnSave);

			this.btnOperatorSignature.Click += this.btnOperatorSignature_Click;
			this.btnCustomerSignature.Click += this.btnCustomerSignature_Click;
			this.txtBonus.Click += this.txtBonus_Click;
			this.btnSave.Click += this.btnSave_Click;

			this.hoursRows = new List<HoursRow>();
			this.hoursRows.Add(new HoursRow(v, Resource.Id.tableRow1, Resource.Id.txtDay1, Resource.Id.txtHours1_1, Resource.Id.txtHours2_1, Resource.Id.txtHours3_1));
			this.hoursRows.Add(new HoursRow(v, Resource.Id.tableRow2, Resource.Id.txtDay2, Resource.Id.txtHours1_2, Resource.Id.txtHours2_2, Resource.Id.txtHours3_2));
			this.hoursRows.Add(new HoursRow(v, Resource.Id.tableRow3, Resource.Id.txtDay3, Resource.Id.txtHours1_3, Resource.Id.txtHours2_3, Resource.Id.txtHours3_3));
			this.hoursRows.Add(new HoursRow(v, Resource.Id.tableRow4, Resource.Id.txtDay4, Resource.Id.txtHours1_4, Resource.Id.txtHours2_4, Resource.Id.txtHours3_4));
			this.hoursRows.Add(new HoursRow(v, Resource.Id.tableRow5, Resource.Id.txtDay5, Resource.Id.txtHours1_5, Resource.Id.txtHours2_5, Resource.Id.txtHours3_5));
			this.hoursRows.Add(new HoursRow(v, Resource.Id.tableRow6, Resource.Id.txtDay6, Resource.Id.txtHours1_6, Resource.Id.txtHours2_6, Resource.Id.txtHours3_6));
			this.hoursRows.Add(new HoursRow(v, Resource.Id.tableRow7, Resource.Id.txtDay7, Resource.Id.txtHours1_7, Resource.Id.txtHours2_7, Resource.Id.txtHours3_7));
		}

		private void imgCustomerSignature_Click(object sender, EventArgs e)
		{
			this.ShowSignature(RequestCodeCustomerSignature, this.controller.State.CustomerSignature);
		}

		private void btnCustomerSignature_Click(object sender, EventArgs e)
		{
			this.ShowSignature(RequestCodeCustomerSignature, this.controller.State.CustomerSignature);
		}

		private void imgOperatorSignature_Click(object sender, EventArgs e)
		{
			this.ShowSignature(RequestCodeOperatorSignature, this.controller.State.OperatorSignature);
		}

		private void btnOperatorSignature_Click(object sender, EventArgs e)
		{
			this.ShowSignature(RequestCodeOperatorSignature, this.controller.State.OperatorSignature);
		}

		/// <summary>
		/// Accepts either decimal separator by turning commas into dots and parsing with the
		/// invariant culture, so "7,5" and "7.5" both give 7.5. Non-numeric input throws.
		/// </summary>
		private double ConvertToDouble(string input)
		{
			return
				System.Convert.ToDouble(input.Replace(",", "."),
				System.Globalization.CultureInfo.InvariantCulture);
		}

		private void txtBonus_Click(object sender, EventArgs e)
		{
		    double bonus;

		    // The picker opens only when the current bonus text parses as a number. Otherwise the
		    // tap does nothing.
		    if (double.TryParse(this.txtBonus.Text, out bonus))
		    {
			    bonus = ConvertToDouble(txtBonus.Text);
			   	// Copies the fields into State before the picker opens, so edits typed so far are
			   	// not lost.
			   	this.UpdateState();
			    // The bonus picker is capped at 100000 and identified by BonusKey.
			    NumberPickerFragment.Display(this.Activity.FragmentManager, string.Empty, bonus, 100000, string.Empty, BonusKey, true, false);
            }
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			this.UpdateState();
			// Hands the save to the activity's TimesheetEntryTaskFragment, which is looked up by
			// its tag.
			TimesheetEntryTaskFragment fragment = TaskFragment.GetFragment<TimesheetEntryTaskFragment>(this.Activity.FragmentManager, TimesheetEntryTaskFragment.FragmentTag);
			fragment.SaveTimesheet();
		}

		private void ShowSignature(int requestCode, byte[] signature)
		{
			Intent intent = new Intent(this.Activity, typeof(SignatureCapture.SignatureCapture));
			// Sends the current signature bytes, which may be null, so the capture screen can show
			// an existing signature.
			intent.PutExtra(SignatureCaptureKeys.Image, signature);
			intent.PutExtra(SignatureCaptureKeys.TextKey, "");

			// Signatures can be redrawn only on a sheet in TimesheetEntry; otherwise the capture screen
			// opens read-only.
			if (this.controller.State.State != TimesheetEntryFormState.StateEnum.TimesheetEntry)
			{
				intent.PutExtra(SignatureCaptureKeys.ReadOnly, true);
			}

			this.StartActivityForResult(intent, requestCode);
		}

		private void AlterHours(EditText editText, int value)
		{
			double entries;

		    if (double.TryParse(editText.Text, out entries))
		    {
			    entries = ConvertToDouble(editText.Text);
					entries += value;
					if (entries > 0)
					{
						editText.Text = entries.ToString();
					}
					else 
					{ 
						editText.Text = "0"; 
					}
            }
		}

		private void controller_FormStateChanged(object sender, EventArgs e)
		{
			if (this.Activity != null)
			{
				this.Activity.RunOnUiThread(() =>
				{
					this.RefreshState();
				});
			}
		}

		private void RefreshState()
		{
			this.txtPrintedName.Text = this.controller.State.PrintedName;
			// The bonus is drawn with LinkType.None through the same SetTextAsLink helper as the
			// hour cells.
			this.txtBonus.SetTextAsLink(this.controller.State.Bonus, TextViewHelper.LinkType.None);
			this.chkPTS.Checked = this.controller.State.PTS;
			// Editing is allowed only while the sheet is in the TimesheetEntry state.
			bool isNew = (this.controller.State.State == TimesheetEntryFormState.StateEnum.TimesheetEntry);
			this.EnableControls(isNew);
			this.RefreshStateHours(this.controller.State);
        }

		private void EnableControls(bool enable)
		{
			this.txtPrintedName.Enabled = enable;
			this.btnOperatorSignature.Enabled = enable;
			this.btnCustomerSignature.Enabled = enable;
			this.btnSave.Enabled = enable;
			this.txtBonus.Enabled = enable;
			this.chkPTS.Enabled = enable;

			// A captured signature shows its button with the pressed background, whether or not
			// the form is editable.
			int background = (this.controller.State.CustomerSignature != null) ? Resource.Drawable.button_background_pressed : Resource.Drawable.button_background;
			this.btnCustomerSignature.SetBackgroundResource(background);

			background = (this.controller.State.OperatorSignature != null) ? Resource.Drawable.button_background_pressed : Resource.Drawable.button_background;
			this.btnOperatorSignature.SetBackgroundResource(background);

			// Save needs an editable sheet and both signatures.
			bool saveEnabled = enable && (this.controller.State.CustomerSignature != null && this.controller.State.OperatorSignature != null);
			this.btnSave.Enabled = saveEnabled;
		}

		private void RefreshStateHours(TimesheetEntryFormState state)
		{
			int dayIndex = ((int)state.EntryDate.DayOfWeek) - 1;
			state.EntryDate.AddDays(-dayIndex);

			// Fills only as many rows as state.Hours has entries. Rows beyond that keep their
			// layout text and get no Tag.
			for (int loop = 0; loop < this.hoursRows.Count; loop++)
			{
				HoursRow row = this.hoursRows[loop];
				if (loop < state.Hours.Count)
				{
					TimesheetEntryFormStateHours hours = state.Hours[loop];

					// "dddd" gives the full weekday name of the entry's date.
					row.txtDay.Text = hours.Date.ToString("dddd");
					row.txtHours1.SetTextAsLink(hours.Hours1.ToString());
					// The Tag is "{column}-{Key}", where the column number is what GetHours and
					// GetNotes expect. The third cell shows Hours6 and is therefore tagged with 6,
					// not 3.
					row.txtHours1.Tag = string.Format("1-{0}", hours.Key);
					row.txtHours2.SetTextAsLink(hours.Hours2.ToString());
					row.txtHours2.Tag = string.Format("2-{0}", hours.Key);
					row.txtHours3.SetTextAsLink(hours.Hours6.ToString());
					row.txtHours3.Tag = string.Format("6-{0}", hours.Key);
				}
			}
		}

		private void UpdateState()
		{
			// Copies only the printed name, bonus text and PTS flag into the state. Hours are not
			// read from the views here.
			this.controller.State.PrintedName = this.txtPrintedName.Text;
			this.controller.State.Bonus = this.txtBonus.Text;
			this.controller.State.PTS = this.chkPTS.Checked;
		}

		/// <summary>
		/// Opens the number picker for a tapped hour cell, using the column and day key decoded
		/// from the cell's Tag.
		/// </summary>
		class HoursClickListener : Java.Lang.Object, View.IOnClickListener
		{
			private Activity activity;
			private TimesheetEntryController controller;

			public HoursClickListener(Activity activity, TimesheetEntryController controller)
			{
				this.activity = activity;
				this.controller = controller;
			}

			public void OnClick(View v)
			{
				string tag = (string)v.Tag;

				// Assumes the Tag format set in RefreshStateHours: a single-digit column, a dash,
				// then the key. For example, "6-abc" gives hoursIndex 6 and hoursKey "abc".
				int hoursIndex = int.Parse(tag.Substring(0, 1));
				string hoursKey = tag.Substring(2);
				TimesheetEntryFormStateHours hours = this.controller.State.Hours.FirstOrDefault(x => x.Key == hoursKey);

				// No picker opens when no hours entry has that key or when the entry is disabled.
				if (hours != null && hours.Enabled)
				{
					double entries = hours.GetHours(hoursIndex);
					string notes = hours.GetNotes(hoursIndex);

					// Hours are capped at 24. The tag is passed as the picker's key, together with
					// the cell's current value and notes.
					NumberPickerFragment.Display(this.activity.FragmentManager, string.Empty, entries, 24, notes, tag, true, false);
				}
			}
		}
	}
}
