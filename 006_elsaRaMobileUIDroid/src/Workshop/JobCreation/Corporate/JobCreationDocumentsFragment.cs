/*
 * Shows the job's attached documents in a list and lets the user add, edit or delete them. Both
 * the add button and a tapped row open DocumentSelectionActivity with request code 1. A tapped
 * row's document is sent to it as JSON, and a JSON document comes back in the result.
 * OnActivityResult merges that document into controller.WorkshopJobDocuments by RecID: it copies
 * fields onto a matching entry or appends the document when none matches. The adapter is rebuilt
 * from that collection on each resume, and deletes go through a confirmation dialog and the
 * controller.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.DocumentSelection;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;


namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    class JobCreationDocumentsFragment : MVVMListFragmentBase<JobCreationController>
    {
        public override int ViewId => Resource.Layout.DocumentsFragmentLayout;
        public Button btnAdd { get; private set; }

        protected override void SetUpControls()
        {
            // Registering the list here is what lets a long-press reach OnCreateContextMenu and
            // the delete handling in OnContextItemSelected.
            RegisterForContextMenu(ListView);

            btnAdd = view.FindViewById<Button>(Resource.Id.btnAdd);
            btnAdd.Click += btnAdd_Click;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Building a new adapter from the collection on every resume lets the list show
            // documents added or updated after returning from DocumentSelectionActivity.
            ListAdapter = controller.WorkshopJobDocuments.GetAdapter(GetAdapter);
        }

        //Start New Document Activity
        private void btnAdd_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(DocumentSelectionActivity));
            // Request code 1 is the only code OnActivityResult handles, and OpenDocumentActivity
            // uses it too, so new and edited documents return through the same merge path.
            StartActivityForResult(intent, 1);
        }

        //Returned From New Document Activity
        //Put New Document in List
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // A result code of -1 is Result.Ok, so cancelled or other results are ignored.
            if ((int)resultCode == -1 && requestCode == 1)
            {
                string getData = data.GetStringExtra("DocumentResultKey");

                if (!string.IsNullOrWhiteSpace(getData))
                {
                    AttachedDocuments newItem = new AttachedDocuments();
                    // The object created above is replaced by the deserialized one, and the
                    // deserialized result can be null, which is why the next check tests for null.
                    newItem = JsonConvert.DeserializeObject<AttachedDocuments>(getData);

                    // A returned document with DocAmended false is treated as unchanged and is not
                    // merged.
                    if(newItem != null && newItem.DocAmended) //Return OK & Document Exists
                    {                        
                        AttachedDocuments existingItem = null;

                        //Find New Item in List
                        //Used to identify if existing item was edited or a new item was added
                        existingItem = controller.WorkshopJobDocuments.Where(a => a.RecID == newItem.RecID).SingleOrDefault();

                        if(existingItem != null)
                        {
                            //Update Item in List
                            existingItem.DocumentType = newItem.DocumentType;
                            // Fields are copied onto the existing instance rather than replacing
                            // it, so the object already held in the collection is kept. RecID is
                            // not copied.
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
                        else
                        {
                            //Add New to List
                            controller.WorkshopJobDocuments.Add(newItem);
                        }
                    }
                     
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ListView.SetBackgroundColor(Resources.GetColor(Resource.Color.CommentBR));
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The row position indexes straight into the collection, which relies on the adapter
            // listing documents in collection order.
            AttachedDocuments item = controller.WorkshopJobDocuments[position];
            OpenDocumentActivity(item);
        }

        //Serialize Item to Json and Open Document Activity
        private void OpenDocumentActivity(AttachedDocuments docItem)
        {
            string json = JsonConvert.SerializeObject(docItem);
            var intent = new Intent(Activity, typeof(DocumentSelectionActivity));
            // The outgoing key differs from the "DocumentResultKey" that OnActivityResult reads on
            // return.
            intent.PutExtra("DocumentItemKey", json);
            StartActivityForResult(intent, 1);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.JobCreationDocumentListContextMenu, menu);
            menu.FindItem(Resource.Id.delete).SetEnabled(true);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.delete)
            {
                var menuInfo = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

                DialogHelper.ShowAreYouSure(Activity,
                    Resources.GetString(Resource.String.DoYouReallyWantToDeleteThisDocument),
                    (object sender, DialogClickEventArgs args) =>
                    {
                        // The position is read only when the user confirms, and it comes from the
                        // menu info of the row that was long-pressed.
                        var position = menuInfo.Position;
                        AttachedDocuments attachedDocument = controller.WorkshopJobDocuments[position];

                        controller.RemoveDocument(attachedDocument);
                    });

                // Returning true marks the delete selection as handled, so the base class does not
                // process it.
                return true;
            }

            return base.OnContextItemSelected(item);
        }

        private View GetAdapter(int position, AttachedDocuments item, View view)
        {
            // A row layout is inflated only when no recycled view is supplied. Otherwise the given
            // view is refilled.
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.listitem_document, null);
            }

            view.FindViewById<TextView>(Resource.Id.item_attacheddocument_title).Text = item.FileName;
            view.FindViewById<TextView>(Resource.Id.item_attacheddocument_filepath).Text = item.FilePath;
            // The background is set on every call, including for recycled rows.
            view.SetBackgroundResource(Resource.Drawable.Background_DarkGray);

            return view;
        }
    }
}
