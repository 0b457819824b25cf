/*
 * Binds each extended test result line into a list row where the pass/fail buttons are hidden and
 * the result is picked from a spinner of that line's own options. GetView lets the base adapter
 * inflate or reuse the row and stores it in the shared view field. It then runs SetupView, which
 * adds a photo-count button to the base setup. SetupResult wires a notes link that opens a text
 * dialog and fills the spinner. Picking an option writes its index back to the line and passes the
 * option text to the controller.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Models;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using elsaRa.Mobile.UI.Droid.Utilities;
using Android.Graphics;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ExtendedTestDefinitions
{
    class ExtendedTestDefinitionsAdapter : TestResultLineAdapter
    {
        /// <summary>
        /// Holds the spinner of the row bound most recently; SetupSpinner sets it and SetupResult
        /// reads it straight after, so it only means something within a single bind.
        /// </summary>
        private Spinner resultOptions;

        public ExtendedTestDefinitionsAdapter(Activity context, List<TestResultLine> items, TestController controller)
            : base(context, items, controller) { }

        protected override void SetupView(TestResultLine item)
        {
            base.SetupView(item);

            SetUpPhotoButton(item);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {            
            // The view field must be set before SetupView runs, because SetUpPhotoButton and
            // SetPhotoCount look up their controls in it.
            view = base.GetView(position, convertView, parent);            
            var item = this[position];
            SetupView(item);
            return view;
        }

      
        protected override void SetUpPhotoButton(TestResultLine listItem, bool groupCompleted = false)
        {
            // btnPhotoCount has to be found first because SetPhotoCount writes to it; the camera
            // icon is then hidden in favour of the count button.
            btnPhotoCount = view.NullCheckFindViewByID<Button>(Resource.Id.BtnPhotoCount);
            var iconCamera = view.NullCheckFindViewByID<ImageView>(Resource.Id.IconCamera);
            var photoCount = controller.GetListItemPhotoCount(listItem);

            iconCamera.Visibility = ViewStates.Gone;
            btnPhotoCount.Visibility = ViewStates.Visible;

            SetPhotoCount(photoCount, listItem);            
            btnPhotoCount.SetOnClickListener(new ClickListener(StartPhotoFromCountButton));
        }


        protected override void SetPhotoCount(int photoCount, TestResultLine listItem)
        {
            // The button is red only when the count is zero and the line forces a photo: a count
            // of 0 with ExtendedForcePhoto true shows a red 0, while a count of 2 shows a gray 2.
            if (photoCount == 0 && ((TestDefinitionLine)listItem).ExtendedForcePhoto)
            {
                btnPhotoCount.Text = photoCount.ToString();                
                btnPhotoCount.SetBackgroundResource(Resource.Drawable.ButtonWithRedBackground);
                return;
            }
            btnPhotoCount.Text = photoCount.ToString();
            btnPhotoCount.SetBackgroundResource(Resource.Drawable.ButtonWithGrayBackground);
        }

        /// <summary>
        /// Controls that are not used for this test type are hidden.
        /// </summary>
        /// <param name="view">The view that contains the controls.</param>
        protected override void EnableControls(View view)
        {
            // Hide the pass/fail buttons
            View l = view.FindViewById(Resource.Id.PassFailButtons);
            l.Enabled = false;
            l.Visibility = ViewStates.Gone;
        }

        protected override void SetupResult(View view, TestResultLine testResultLine)
        {
            var notes = view.FindViewById<TextView>(Resource.Id.LblExtendedNotes);
            // The listener is rebuilt on each bind, so it carries this line's key and notes rather
            // than those of a row the view showed before.
            notes.SetTextAsLink(cdt.Resources.GetString(Resource.String.AddNotes));
            notes.SetOnClickListener(new NotesClickListener(testResultLine, this));

            var resultText = view.FindViewById<TextView>(Resource.Id.LblExtendedPFResult);
            // Lines with ExtendedAllowNoValue false get a red result label; other lines keep
            // whatever color the view already has.
            if (!((TestDefinitionLine)testResultLine).ExtendedAllowNoValue)
                resultText.SetTextColor(Color.Red);

            SetupSpinner(view, testResultLine);

            resultOptions.SetSelection(((TestDefinitionLine)testResultLine).ExtendedResultOptionIndex, false);

        }

        private void SetupSpinner(View view, TestResultLine testResultLine)
        {
            resultOptions = view.FindViewById<Spinner>(Resource.Id.CboExtendedResultOptions);

            // With no options, the spinner gets neither a new adapter nor a new listener.
            if (((TestDefinitionLine)testResultLine).ExtendedResultOptions != null)
            {
                var items = ((TestDefinitionLine)testResultLine).ExtendedResultOptions.ToArray();
                var adapter = new ArrayAdapter<string>(cdt, Android.Resource.Layout.SimpleSpinnerItem, items);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                resultOptions.Adapter = adapter;
                // The listener is replaced on every bind, so a recycled spinner only writes the
                // chosen index back to its current line before asking the controller to update
                // the result.
                resultOptions.OnItemSelectedListener = new ResultOptionSelectedListener(testResultLine, controller);
            }
        }

        class ResultOptionSelectedListener : Java.Lang.Object, AdapterView.IOnItemSelectedListener
        {
            private readonly TestResultLine testResultLine;
            private readonly TestController controller;

            public ResultOptionSelectedListener(TestResultLine testResultLine, TestController controller)
            {
                this.testResultLine = testResultLine;
                this.controller = controller;
            }

            public void OnItemSelected(AdapterView parent, View view, int position, long id)
            {
                ((TestDefinitionLine)testResultLine).ExtendedResultOptionIndex = position;
                // The position indexes ExtendedResultOptions directly because the adapter's array
                // was built from that list in the same order; with options A, B, C, choosing the
                // second stores 1 and sends B to the controller.
                var selectedResult = ((TestDefinitionLine)testResultLine).ExtendedResultOptions[position];
                controller.UpdateResultBasedOnSelectedOption(selectedResult, testResultLine, true);
            }

            public void OnNothingSelected(AdapterView parent) { }
        }

        protected override int ViewId => Resource.Layout.ExtendedTestResultCell;

        class NotesClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private const string DialogFragmentTag = "Notes";

            private readonly string key;
            private readonly ExtendedTestDefinitionsAdapter parent;
            private readonly string notes;

            public NotesClickListener(TestResultLine item, ExtendedTestDefinitionsAdapter parent)
            {
                key = item.Key;
                this.parent = parent;
                // The notes are copied when the row is bound, with null turned into an empty
                // string, so the dialog opens with the text as it stood at that point.
                notes = ((TestDefinitionLine)item).ExtendedTestResNotes ?? string.Empty;
            }

            public void OnClick(View v)
            {
                // Opens a plain-text edit dialog holding those notes and the line's key, shown
                // under the Notes tag.
                var dialog = EditTextDialogFragment.Create(notes, (int)InputTypes.ClassText, key);
                dialog.Show(parent.cdt.FragmentManager, DialogFragmentTag);
            }
        }
    }
}
