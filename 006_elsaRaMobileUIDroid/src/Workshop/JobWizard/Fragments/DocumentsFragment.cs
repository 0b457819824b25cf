/*
 * Lists the documents attached to the job, which are held in the JobWizardController's
 * State.WorkshopJobDocuments. Tapping a row or the add button opens DocumentSelectionActivity with
 * request code 1. A tapped row is sent as JSON in an AttachedDocuments copy. OnActivityResult
 * reads the JSON that comes back and merges it into the list by RecID. A long press offers a
 * delete that runs only after the user confirms. The host activity calls Init after the view
 * exists, and FormStateChanged from the controller redraws the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
	class DocumentsFragment : ListFragment
	{
		JobWizardController controller;
		DocumentsFragment.DocumentsAdapter adapter;

		public Button btnAdd { get; private set; }

		public DocumentsFragment()
		{

		}

		/// <summary>
		/// Uses ListView, so the fragment's view must already be created. Each call builds a new
		/// adapter over the current state's document list and registers the list for context menus.
		/// </summary>
		public void Init(JobWizardController controller)
		{
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += controller_FormStateChanged;
			}

			adapter = new DocumentsAdapter(this.Activity, this.controller.State.WorkshopJobDocuments );
			this.ListAdapter = adapter;

			ListView.Divider = null;
			this.RegisterForContextMenu(this.ListView);

		}

		/// <summary>
		/// The inflated layout must contain btnAdd. Its click handler starts the document selection
		/// screen.
		/// </summary>
		private void SetupControls(View v)
		{
			this.btnAdd = v.FindViewById<Button>(Resource.Id.btnAdd);

			this.btnAdd.Click += btnAdd_Click;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			if (this.Activity is IFragmentActivity)
			{
				((IFragmentActivity)this.Activity).InitializeFragment(this);
			}
		}

		/// <summary>
		/// Saves the controller's state whenever the fragment leaves the foreground.
		/// </summary>
		public override void OnPause()
		{
			base.OnPause();

			UpdateState();

			controller.SaveState();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
			}

		}

		/// <summary>
		/// The row position is used directly as an index into WorkshopJobDocuments, so the row
		/// order must match that list.
		/// </summary>
		public override void OnListItemClick(ListView l, View v, int position, long id)
		{

			base.OnListItemClick(l, v, position, id);

			JobWizardFormStateDocuments item = controller.State.WorkshopJobDocuments[position]; 

			OpenDocumentActivity(item);

		}

		#region Context Menu
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View v = inflater.Inflate(Resource.Layout.FragmentWSJobDocuments, container, false);

			// The add button is wired here, before the view is returned to the fragment.
			SetupControls(v);

			return v;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// The divider is cleared again here, as well as in Init.
			view.SetBackgroundColor(Resources.GetColor(Resource.Color.FragmentBackground));
			ListView.Divider = null;

		}

		#endregion Context Menu

		#region Event Handlers

		void controller_FormStateChanged(object sender, EventArgs e)
		{
			if (this.Activity != null)
			{
				this.Activity.RunOnUiThread(() =>
				{
					RefreshState();
				});
			}

		}

		#endregion EventHandlers

		private void RefreshState()
		{
			adapter.NotifyDataSetChanged();

		}

		private void UpdateState()
		{

		}

		

		/// <summary>
		/// The screen opens with no "DocumentItemKey" extra and the same request code as editing.
		/// Results from adding and editing therefore go through one branch of OnActivityResult.
		/// </summary>
		void btnAdd_Click(object sender, EventArgs e)
		{
			Intent intent = new Intent(this.Activity, typeof(elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.DocumentSelection.DocumentSelectionActivity));
			this.StartActivityForResult(intent, 1);
		}

		/// <summary>
		/// A result is used only if it is Result.Ok, has request code 1, carries non-blank JSON
		/// under "DocumentResultKey", deserialises to a non-null object and has DocAmended true.
		/// Anything else is ignored.
		/// </summary>
		public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{

			// edit
			if (resultCode == Result.Ok)
			{
				if (requestCode == 1)
				{


					string jsondoc = data.GetStringExtra("DocumentResultKey");

					if (!string.IsNullOrWhiteSpace(jsondoc))
					{
						var modifiedItem = new elsaRa.Mobile.CommonData.Models.AttachedDocuments();
						modifiedItem = JsonConvert.DeserializeObject<elsaRa.Mobile.CommonData.Models.AttachedDocuments>(jsondoc);

						// Newtonsoft returns null when the JSON text is the literal null.
						if (modifiedItem != null)
						{
							if (modifiedItem.DocAmended == true)
							{
								// Just find the one that has all the details. This saves passing port references to the edit page
								JobWizardFormStateDocuments orignalItem = null;
								// RecID must be unique in the list, because SingleOrDefault throws
								// when more than one item matches.
								orignalItem = controller.State.WorkshopJobDocuments.Where(a => a.RecID == modifiedItem.RecID).SingleOrDefault();

								if (orignalItem != null)
								{
									orignalItem.DocumentType = modifiedItem.DocumentType;
									orignalItem.DocumentSource = modifiedItem.DocumentSource;
									orignalItem.DocumentAction = modifiedItem.DocumentAction;
									orignalItem.Copies = modifiedItem.Copies;

									orignalItem.FileName = modifiedItem.FileName;
									orignalItem.FilePath = modifiedItem.FilePath;

									orignalItem.IsAcknowledgment = modifiedItem.IsAcknowledgment;
									orignalItem.IsAuthorisationNote = modifiedItem.IsAuthorisationNote;
									orignalItem.IsCompletionNote = modifiedItem.IsCompletionNote;
									orignalItem.IsEstimate = modifiedItem.IsEstimate;						   
									orignalItem.IsInvoice = modifiedItem.IsInvoice;
									orignalItem.IsJobSheet = modifiedItem.IsJobSheet;
									orignalItem.IsReturnNote = modifiedItem.IsReturnNote;
									orignalItem.DocAmended = true;
								}
								else
								{
									// If no entry has the returned RecID, the result becomes a new
									// item that also takes its RecID and OrderNo, and it is added
									// to the end of the list.
									var model = new JobWizardFormStateDocuments
									{
										DocumentType = modifiedItem.DocumentType,
										DocumentSource = modifiedItem.DocumentSource,
										DocumentAction = modifiedItem.DocumentAction,
										Copies = modifiedItem.Copies,

										RecID = modifiedItem.RecID,
										OrderNo = modifiedItem.OrderNo,
										FileName = modifiedItem.FileName,
										FilePath = modifiedItem.FilePath,

										IsAuthorisationNote = modifiedItem.IsAuthorisationNote,
										IsAcknowledgment = modifiedItem.IsAcknowledgment,
										IsEstimate = modifiedItem.IsEstimate,
										IsJobSheet = modifiedItem.IsJobSheet,
										IsCompletionNote = modifiedItem.IsCompletionNote,
										IsReturnNote = modifiedItem.IsReturnNote,
										IsInvoice = modifiedItem.IsInvoice,
										DocAmended = modifiedItem.DocAmended
									};
									controller.State.WorkshopJobDocuments.Add(model);
								}

								// Both paths change the list, so the adapter is told to redraw.
								RefreshState();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies every field of the row into an AttachedDocuments model. It is serialised to JSON
		/// under "DocumentItemKey" and sent with request code 1, so an edited copy comes back
		/// through OnActivityResult.
		/// </summary>
		private void OpenDocumentActivity(JobWizardFormStateDocuments docItem)
		{

			var model = new AttachedDocuments
				{
					DocumentType = docItem.DocumentType,
					DocumentSource = docItem.DocumentSource,
					DocumentAction = docItem.DocumentAction,
					Copies = docItem.Copies,

					RecID = docItem.RecID,
					OrderNo = docItem.OrderNo,
					FileName = docItem.FileName,
					FilePath = docItem.FilePath,

					IsAuthorisationNote = docItem.IsAuthorisationNote,
					IsAcknowledgment = docItem.IsAcknowledgment,
					IsEstimate = docItem.IsEstimate,
					IsJobSheet = docItem.IsJobSheet,
					IsCompletionNote = docItem.IsCompletionNote,
					IsReturnNote = docItem.IsReturnNote,
					IsInvoice = docItem.IsInvoice,
					DocAmended = docItem.DocAmended
				};

			var jsonInfo = JsonConvert.SerializeObject(model);

			Intent intent = new Intent(this.Activity, typeof(elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.DocumentSelection.DocumentSelectionActivity));
			intent.PutExtra("DocumentItemKey", jsonInfo);
			this.StartActivityForResult(intent, 1);
		}

		#region Context Menu from TouchList

		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{

			// The context menu comes from the popup_delete resource, and its delete item is
			// switched on each time.
			this.Activity.MenuInflater.Inflate(Resource.Menu.popup_delete, menu);
			menu.FindItem(Resource.Id.popup_delete).SetEnabled(true);

		}

		public override bool OnContextItemSelected(IMenuItem item)
		{

			if (item.ItemId == Resource.Id.popup_delete)
			{
				// The menu info is captured now, and the position is read only inside the confirm
				// callback. Cancelling the dialog leaves the list unchanged.
				var menuInfo = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

				DialogHelper.ShowAreYouSure(this.Activity, this.Resources.GetString( Resource.String.ConfirmOrderNoRemoveKey ), (sender, args) =>
				{
					int position = menuInfo.Position;

					JobWizardFormStateDocuments document = controller.State.WorkshopJobDocuments[position];  

					controller.RemoveDocument(document);
				});

				return true;
			}

			return base.OnContextItemSelected(item);
		}

		/// <summary>
		/// Each row shows FileName in txtFileName and FilePath in txtFilePath, whatever the local
		/// variable names suggest. Rows use the listview_selector background.
		/// </summary>
		private class DocumentsAdapter : ModelAdapter<JobWizardFormStateDocuments>
		{
			public DocumentsAdapter(Activity context, List<JobWizardFormStateDocuments> items) : base(context, items)
			{

			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				View v = GetLayout(convertView, Resource.Layout.LayoutCorporateDocumentsList);

				var current = this[position];

				TextView lblDocType = v.FindViewById<TextView>(Resource.Id.txtFileName);
				TextView lblCopies = v.FindViewById<TextView>(Resource.Id.txtFilePath);

				lblDocType.Text = current.FileName;
				lblCopies.Text = current.FilePath;

				v.SetBackgroundResource(Resource.Drawable.listview_selector);

				return v;
			}
		}

		#endregion  Context Menu from TouchList
	}
}
