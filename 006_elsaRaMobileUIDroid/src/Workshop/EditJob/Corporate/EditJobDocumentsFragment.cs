/*
 * Lists a job's attached documents from the controller's WorkshopJobDocuments collection and lets
 * the user add, edit or delete them. Adding and editing both open DocumentSelectionActivity with
 * request code 1. Tapping a row sends that item as JSON under "DocumentItemKey", while the add
 * button sends nothing. The JSON returned under "DocumentResultKey" is either copied onto the
 * record with the same RecID or appended. Deleting goes through a context menu and a confirmation
 * dialog before the controller removes the record.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Workshop.EditJob.Corporate;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.DocumentSelection;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.UI.Droid.Workshop.EditJob.Corporate
{
    internal class EditJobDocumentsFragment : MVVMListFragmentBase<EditJobController>
    {       
        public override int ViewId => Resource.Layout.CardMenuWithAdd;

        public Button btnAdd { get; private set; }

        protected override void SetUpControls()
        {
            // We add the context menu to the list view
            RegisterForContextMenu(ListView);

            // Setup the buttons
            btnAdd = view.FindViewById<Button>(Resource.Id.CardMenuWithAdd_AddBtn);
            btnAdd.Click += btnAdd_Click;

            // The adapter wraps the shared collection and uses GetAdapter to build each row.
            ListAdapter = controller.WorkshopJobDocuments.GetAdapter(GetAdapter);

            // On a Completed or Invoiced job, the add button and the list are disabled, so no
            // documents can be added and rows can't be interacted with.
            if (controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Completed || controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Invoiced)
            {
                btnAdd.Enabled = false;
                ListView.Enabled = false;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The adapter is rebuilt on every resume so that edits or additions made in
            // OnActivityResult, which runs before resume, appear in the list.
            ListAdapter = controller.WorkshopJobDocuments.GetAdapter(GetAdapter);
        }

        #region Event Handlers

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var newpage = new Intent(Activity, typeof(DocumentSelectionActivity));
            StartActivityForResult(newpage, 1);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // -1 is Android's OK result; a cancelled selection returns a different code and
            // changes nothing.
            if ((int)resultCode == -1)
            {
                if (requestCode == 1)
                {
                    string serializedDoc = data.GetStringExtra("DocumentResultKey");
                    if (!string.IsNullOrWhiteSpace(serializedDoc))
                    {
                        AttachedDocuments newItem = new AttachedDocuments();
                        // The deserializer returns null for a JSON "null" payload, hence the null
                        // check below.
                        newItem = JsonConvert.DeserializeObject<AttachedDocuments>(serializedDoc);
                        if(newItem != null)
                        {
                            // Only results flagged DocAmended are applied; a returned item without
                            // the flag is ignored, even if it is new.
                            if(newItem.DocAmended)
                            {
                                // Matching is by RecID; SingleOrDefault throws if two stored
                                // documents share the same RecID.
                                var existingItem = controller.WorkshopJobDocuments.Where(x => x.RecID == newItem.RecID).SingleOrDefault();
                                if(existingItem != null)
                                {
                                    // Fields are copied onto the stored instance rather than
                                    // replacing it, so the object already held by the controller's
                                    // collection is updated in place.
                                    existingItem.DocumentType = newItem.DocumentType;
                                    existingItem.DocumentSource = newItem.DocumentSource;
                                    existingItem.DocumentAction = newItem.DocumentAction;
                                    existingItem.Copies = newItem.Copies;
                                    existingItem.FileName = newItem.FileName;
                                    existingItem.FilePath = newItem.FilePath;

                                    existingItem.IsAcknowledgment = newItem.IsAcknowledgment;
                                    existingItem.IsAuthorisationNote = newItem.IsAuthorisationNote;
                                    existingItem.IsCompletionNote = newItem.IsCompletionNote;
                                    existingItem.IsEstimate = newItem.IsEstimate;
                                    existingItem.IsInvoice = newItem.IsInvoice;
                                    existingItem.IsJobSheet = newItem.IsJobSheet;
                                    existingItem.IsReturnNote = newItem.IsReturnNote;
                                    existingItem.DocAmended = true;
                                }
                                // No record with this RecID means the document came from the add
                                // button, so it is appended to the collection.
                                if (existingItem == null)
                                {
                                    controller.WorkshopJobDocuments.Add(newItem);
                                }

                            }                            
                        }                       
                    }
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Same gray background as the keyboard
            ListView.SetBackgroundColor(Resources.GetColor(Resource.Color.keyboard_background));
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The row position indexes the collection directly, which relies on adapter rows
            // matching collection order.
            var clickedItem = controller.WorkshopJobDocuments[position];
            OpenDocumentActivity(clickedItem);
        }

        private void OpenDocumentActivity(AttachedDocuments docItem)
        {
            // The whole item is serialized so the selection screen can edit it and return it with
            // its RecID, which OnActivityResult uses for matching.
            string details = JsonConvert.SerializeObject(docItem);

            var newpage = new Intent(Activity, typeof(DocumentSelectionActivity));
            newpage.PutExtra("DocumentItemKey", details);
            StartActivityForResult(newpage, 1);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.JobNotesItemsMenu, menu);
            // The menu layout is shared with job notes, and its delete entry is explicitly enabled
            // here.
            menu.FindItem(Resource.Id.JobNotesItemsMenu_DeleteBtn).SetEnabled(true);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.JobNotesItemsMenu_DeleteBtn)
            {
                // The row position is captured now but read only when the user confirms. If the
                // collection changes while the dialog is open, a different document would be
                // removed.
                var menuInfo = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
                DialogHelper.ShowAreYouSure(Activity, Resources.GetString(Resource.String.Generic_ConfirmDeleteRecord),
                (sender, args) =>
                {
                    int index = menuInfo.Position;
                    var jobDoc = controller.WorkshopJobDocuments[index];
                    controller.RemoveDocument(jobDoc);
                });

                return true;
            }
            return base.OnContextItemSelected(item);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Reuses the recycled row view when one is given and inflates a new one otherwise. It then
        /// sets the file name, file path and background on every call so recycled rows show current
        /// data.
        /// </summary>
        private View GetAdapter(int position, AttachedDocuments item, View view)
        {
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.CardMenuTextSummaryItem, null);
            }

            view.FindViewById<TextView>(Resource.Id.CardMenuTextSummaryItem_First).Text = item.FileName;
            view.FindViewById<TextView>(Resource.Id.CardMenuTextSummaryItem_Second).Text = item.FilePath;
            view.SetBackgroundResource(Resource.Drawable.rounded_items_background_blue_light);

            return view;
        }
        
        #endregion

    }
}
