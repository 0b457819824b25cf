/*
 * Binds each TestResultLine to a row of the TestLine layout. GetView lets the base adapter supply
 * the row and stores it in the inherited view field, so the setup helpers act on the row being
 * bound. SetupView sets the title, enables inputs only in the Test state and configures result
 * entry. Text edits go to controller.SetResultText with a row position read from a view tag. Date
 * results open a picker that fills the remembered field, and rows with custom options swap the
 * result button for a spinner that reports selections to the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Text;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
	class TestResultLineAdapter : MultiImageBaseAdapterBase<TestResultLine, TestController>
	{
		/// <summary>
		/// Shared by SetupResult and SetupCustomSpinner; it refers to the spinner of whichever row
		/// was set up most recently.
		/// </summary>
		protected Spinner customOptions;

		protected const string ResultTextTag = "ResultText";

		/// <summary>
		/// Holds the result field a date picker should fill; it is set when the field is clicked
		/// and cleared by UpdateDate after writing.
		/// </summary>
		EditText txtDateUpdate;

		public TestResultLineAdapter(Activity context, List<TestResultLine> items, TestController controller)
			: base(context, items, controller)
		{
		}

        protected override int ViewId
        {
            get { return Resource.Layout.TestLine; }
        }

		public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
		{
			view = base.GetView(position, convertView, parent);

			var item = this[position];

			SetupView(item);

			return view;
		}

		protected virtual void SetupView(TestResultLine item)
		{
			SetTitle(view, item);

			EnableControls(view);

			SetupResult(view, item);
		}

		void SetTitle(View view, TestResultLine testResultLine)
		{
			var textView = view.FindViewById<TextView>(Resource.Id.itemtextview);

			string title = testResultLine.Name;
			// For example, Name "Pressure" with Comments "low" gives "Pressure - low"; empty or
			// whitespace-only comments leave just the name.
			if (!string.IsNullOrWhiteSpace(testResultLine.Comments))
			{
				title = $"{testResultLine.Name} - {testResultLine.Comments}";
			}

			textView.Text = title;
		}

		/// <summary>
		/// NA takes its label from the controller's SkipText rather than a string resource; a value
		/// outside these cases leaves the button's text and background unchanged.
		/// </summary>
		protected override void SetButtonTitle(TestResultLine listItem)
		{
			switch (listItem.Result)
			{
				case ResultEnum.NotTested:
					btnResult.Text = context.Resources.GetString(Resource.String.NotSet);
					btnResult.SetBackgroundResource(Resource.Drawable.TestNotSetButton);
					break;
				case ResultEnum.Pass:
					btnResult.Text = context.Resources.GetString(Resource.String.Pass);
					btnResult.SetBackgroundResource(Resource.Drawable.TestPassedButton);
					break;
				case ResultEnum.Fail:
					btnResult.Text = context.Resources.GetString(Resource.String.Fail);
					btnResult.SetBackgroundResource(Resource.Drawable.TestFailedButton);
					break;
				case ResultEnum.NA:
					btnResult.Text = controller.SkipText;
					btnResult.SetBackgroundResource(Resource.Drawable.TestSkippedButton);
					break;
				case ResultEnum.Defect:
					btnResult.Text = context.Resources.GetString(Resource.String.Defect);
					btnResult.SetBackgroundResource(Resource.Drawable.TestPassedButton);
					break;
				default:
					break;
			}
		}

		protected virtual void SetupResult(View view, TestResultLine testResultLine)
		{
			EditText txtResult = view.FindViewById<EditText>(Resource.Id.resulttxt);

			if (testResultLine.ResultType == TestDefinitionLine.ResultTypeEnum.Date)
			{
				// Captures this row's EditText in txtDateUpdate before showing the picker, so
				// UpdateDate knows which field to fill; the picker opens on today's date.
				txtResult.Click += (sender, args) =>
				{
					var fm = context.FragmentManager;
					txtDateUpdate = txtResult;
					var df = new DatePickerFragment(DateTime.Now.Date, UpdateDate);
					df.Show(fm, "DatePicker");

				};
			}

			txtResult.Visibility = ViewStates.Visible;

			txtResult.Tag = ResultTextTag;
			// Detaching the handler before assigning Text keeps the binding itself from being sent
			// to the controller as an edit; reattaching afterwards lets real typing through.
			txtResult.TextChanged -= txtResult_TextChanged;
			txtResult.Text = testResultLine.ResultText;
			txtResult.TextChanged += txtResult_TextChanged;

			switch (testResultLine.ResultType)
			{
				case TestDefinitionLine.ResultTypeEnum.Text:
					txtResult.InputType = InputTypes.ClassText;
					txtResult.SetSingleLine(false);
					break;

				case TestDefinitionLine.ResultTypeEnum.Number:
					txtResult.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned;
					break;
				case TestDefinitionLine.ResultTypeEnum.Range:
					txtResult.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
					break;
				case TestDefinitionLine.ResultTypeEnum.Multiple:
					txtResult.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
					break;
				case TestDefinitionLine.ResultTypeEnum.Date:
					// Date fields accept no keyboard input and cannot take focus, so the value can
					// only come from the picker.
					txtResult.InputType = InputTypes.Null;
					txtResult.Focusable = false;
					break;

				default:

					break;
			}


			// With custom options, the spinner replaces the button and its selection is restored
			// from CustomResultOptionIndex without animation; CantAmendDefect disables whichever
			// control is shown.
			if (testResultLine.CustomResultOptions.Count > 0)
			{
				btnResult.Visibility = ViewStates.Gone;
				SetupCustomSpinner(view, testResultLine);
				customOptions.Visibility = ViewStates.Visible;
				customOptions.SetSelection(testResultLine.CustomResultOptionIndex, false);
				customOptions.Enabled = !testResultLine.CantAmendDefect;
			}
			else
			{
				btnResult.Visibility = ViewStates.Visible;
				// Looked up here as well, so that when a reused row shows a spinner, that spinner
				// is hidden.
				customOptions = view.FindViewById<Spinner>(Resource.Id.testCustomOptionsSpinner);
				if (customOptions != null)
				{
					customOptions.Visibility = ViewStates.Gone;
				}

				btnResult.Enabled = !testResultLine.CantAmendDefect;
			}
		}

		void SetupCustomSpinner(View view, TestResultLine testResultLine)
		{
			customOptions = view.FindViewById<Spinner>(Resource.Id.testCustomOptionsSpinner);

			if (testResultLine.CustomResultOptions != null)
			{
				// Entries are the option names in list order, so a selected position indexes
				// straight back into CustomResultOptions.
				var resultsNames = testResultLine.CustomResultOptions.Select(a => a.Name).ToArray();
				var adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, resultsNames);
				adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

				customOptions.Adapter = adapter;
				customOptions.ItemSelected += (sender, e) => {

					// The chosen position is saved on the line so a later rebind restores it, and
					// the option's Result is passed to the controller.
					testResultLine.CustomResultOptionIndex = e.Position;
					var selectedResult = testResultLine.CustomResultOptions[e.Position].Result;
					controller.UpdateCustomResultBasedOnSelectedOption(testResultLine, selectedResult, true);
				};

			}
		}

		protected void txtResult_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			var txt = sender as TextView;

			// The message appears only when the length is exactly 250, for example on typing the
			// 250th character.
			if (txt.Text.Count() == 250)
			{
				Toast.MakeText(context, Resource.String.StringSizeLimit, ToastLength.Short).Show();
			}

			// Only fields tagged as result text are forwarded, with the row position taken from
			// the view hierarchy.
			if (txt != null && txt.Tag != null && txt.Tag.ToString() == ResultTextTag)
			{
				var position = GetPositionFromView(txt);

				controller.SetResultText(txt.Text, position);
			}
		}

		protected virtual void EnableControls(View view)
		{
			// Result text, button and spinner are editable only in the Test form state; any other
			// state disables all three.
			bool isEditable = (controller.State.State == TestFormState.StateEnum.Test);
			var resultText = view.FindViewById<EditText>(Resource.Id.resulttxt);
			resultText.Enabled = isEditable;

			var testResultBtn = view.FindViewById<Button>(Resource.Id.resultbtn);
			testResultBtn.Enabled = isEditable;

			var customOptions = view.FindViewById<Spinner>(Resource.Id.testCustomOptionsSpinner);
			customOptions.Enabled = isEditable;
		}

		protected override int GetPositionFromView(View v)
		{
			var position = -1;

			// The row position is read as an int tag from the view three parents above the field;
			// if that ancestor is not a View, -1 is returned.
			var textView = v.Parent.Parent.Parent as View;
			if (textView != null)
			{
				position = (int)textView.Tag;
			}

			return position;
		}

		protected void UpdateDate(DateTime date)
		{
			// The handler is attached around the assignment so the picked date reaches the
			// controller like typed text. One subscription is then removed, and the field is
			// cleared so no later callback writes to it.
			txtDateUpdate.TextChanged += txtResult_TextChanged;
			txtDateUpdate.Text = date.ToShortDateString();
			txtDateUpdate.TextChanged -= txtResult_TextChanged;
			txtDateUpdate = null;
		}
	}
}
