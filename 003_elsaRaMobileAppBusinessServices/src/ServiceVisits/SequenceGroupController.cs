/*
 * Runs the form for a sequence group of route items. It loads the saved form state and the group
 * matching its key, lets the user cycle item results, attach photos, add or cancel extra items,
 * and record names and signatures. Every change is announced through events so a view can refresh.
 * Initialize must run before anything else, because every other member reads State. CompleteGroup
 * validates the group and builds one parameter object from the email transaction, signature
 * actions, form and item images, item statuses and added items. It saves that object as a
 * transaction, then marks the group completed and persists the state.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.ErrorManagement;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.AppBusinessServices.Enums;
using System.Linq;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
    /// <summary>
    /// Acts as the controller behind several view contracts: multi-image list lines, result
    /// toggling, photo display and signature capture, all sharing the single State object.
    /// </summary>
    public class SequenceGroupController : ControllerBase, IMultiImageLineController<RouteItemModel>, IToggleResultController, IPhotoDisplayFragmentController<SequenceGroupFormState>, ISignatureController<SequenceGroupFormState>
    {
        /// <summary>
        /// Key used by Initialize to pick the one matching SequenceGroupModel out of the data
        /// database.
        /// </summary>
        private readonly string sequenceGroupKey;
        /// <summary>
        /// Reads image files when images are packaged for completion.
        /// </summary>
        private readonly IImageLoader imageLoader;

        /// <summary>
        /// List of added items that CancelAddedItem removes from by record id; it sits outside
        /// State, so SaveState does not persist it.
        /// </summary>
        public List<RouteItemModel> AddedItemsList { get; set; } = new List<RouteItemModel>();

        /// <summary>
        /// Both key and loader are required; a null for either throws at construction, before any
        /// state is loaded.
        /// </summary>
        public SequenceGroupController(IAppServices session, string sequenceGroupKey, IImageLoader imageLoader) : base(session)
        {
            this.sequenceGroupKey = sequenceGroupKey ?? throw new NullReferenceException(nameof(sequenceGroupKey));
            this.imageLoader = imageLoader ?? throw new NullReferenceException(nameof(imageLoader));
        }

        /// <summary>
        /// Raised after anything the form displays changes: results toggled, items added or
        /// cancelled, or a reset.
        /// </summary>
        public event EventHandler FormStateChanged;
        /// <summary>
        /// Raised only when the form's own image list changes, through AddImage or DeleteImage.
        /// </summary>
        public event EventHandler ImagesChanged;
        /// <summary>
        /// Carries the route item whose photos the view should open.
        /// </summary>
        public event EventHandler<RouteItemModel> ShowPhotoActivity;
        /// <summary>
        /// Carries the validation message chosen by IsGroupValid, always as a warning.
        /// </summary>
        public event EventHandler<ShowMessageEnumEventArgs<Message>> DisplayMessage;
        /// <summary>
        /// Raised on request by the view through RaiseItemMemoBtnClicked, with the item key in the
        /// args.
        /// </summary>
        public event EventHandler<SequenceGroupButtonClickedArgs> ItemMemoBtnClicked;

        /// <summary>
        /// Shared form state; it is null until Initialize runs and is replaced wholesale by Reset.
        /// </summary>
        public SequenceGroupFormState State { get; private set; }

        #region Public methods

        /// <summary>
        /// Initialize the fragment state.
        /// </summary>
        public void Initialize()
        {
            // The form state is a single persisted record, so reopening the form resumes the
            // previous capture.
            State = Session.DBApp.LoadSingle<SequenceGroupFormState>();
            // SingleOrDefault yields null when no group has this key and throws when more than one
            // does.
            State.SequenceGroup = Session.DBData.GetTable<SequenceGroupModel>().SingleOrDefault(a => a.Key == sequenceGroupKey);

            // With no matching group, the loaded State.State value is kept as it was.
            if (State.SequenceGroup != null)
            {
                State.State = State.SequenceGroup.Completed ? SequenceGroupFormState.StateEnum.Completed : SequenceGroupFormState.StateEnum.Unfinished;
            }
        }

        /// <summary>
        /// Save the fragment state.
        /// </summary>
        public void SaveState()
        {
            // The form state is always flushed, even after completion, so names, signatures and
            // images survive.
            Session.DBApp.FlushSingle(State);
            
            // Save the route list for the group
            if (State.State == SequenceGroupFormState.StateEnum.Unfinished && State.SequenceGroup != null)
            {
                // The route list is written back only while the group is unfinished and present,
                // so a completed group's items are not rewritten here.
                var serviceVisitHelper = new ServiceVisitHelper(Session);
                serviceVisitHelper.SaveSequenceGroup(State.SequenceGroup);
            }
        }

        public void RaiseItemMemoBtnClicked(SequenceGroupButtonClickedArgs args)
        {
            ItemMemoBtnClicked?.Invoke(this, args);
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public void Reset()
        {
            // Without a group there are no linked item images to clear, so the reset stops here
            // and State is left unchanged.
            if (State.SequenceGroup == null)
            {
                return;
            }

            // Reset order: linked photos for each route item are removed first, then the form's
            // own image records, and only then is State replaced.
            var imageManager = new LinkedRecordImageManager(Session);
            foreach (var item in State.SequenceGroup.RouteListItems)
            {
                imageManager.ClearImagesAndLinkRecordsFromDataBase(item.RouteItemRecId);
            }

            foreach (var image in State.Images)
            {
                Session.DBApp.Delete(image);
            }

            // The replacement state drops names, signatures, images and added items; Initialize
            // must run again to reload the group.
            State = new SequenceGroupFormState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Cycles an item's result on each tap. A null status counts as 0, and the order is 0 → 1
        /// (pass) → 3 (pass with advice) → 2 (fail) → 0, so four taps return to the start.
        /// </summary>
        public void ToggleResult(int position)
        {
            // Out-of-range positions are ignored and raise no event.
            if (position < 0 || position >= State.SequenceGroup.RouteListItems.Count)
            {
                return;
            }

            const decimal passStatus = 1;
            const decimal passWithAdviceStatus = 3;
            const decimal failStatus = 2;

            var item = State.SequenceGroup.RouteListItems[position];

            switch (item.Status ?? 0)
            {
                case 0:
                    item.Status = passStatus;
                    break;
                case 1:
                    item.Status = passWithAdviceStatus;
                    break;
                case 2:
                    item.Status = 0;
                    break;
                case 3:
                    item.Status = failStatus;
                    break;
                // Any other status value is left untouched, but FormStateChanged is still raised.
                default:
                    break;
            }

            RaiseFormStateChanged();
        }


        public IEnumerable<IFormStateImage> GetGenericImages()
        {
            // Generic images are those not tied to an item, meaning ItemKey is null or empty; a
            // new list is returned, so callers can modify it freely.
            return State.Images.Where(x => string.IsNullOrEmpty(x.ItemKey)).ToList();
        }

        public void AddImage(string filename, string itemKey)
        {
            // Images are stored with an empty memo; the itemKey argument is not stored on the
            // image.
            State.Images.Add(new FormStateImage { Filename = filename, Memo = string.Empty });
            RaiseImagesChanged();
        }

        public void DeleteImage(IFormStateImage image)
        {
            // Removes every image with the same Key, so duplicates go together.
            State.Images.RemoveAll(x => x.Key == image.Key);
            RaiseImagesChanged();
        }

        public int GetListItemPhotoCount(RouteItemModel item)
        {
            // Counts link records whose ParentKey is the item's record id, which are the photos
            // linked to that route item.
            int itemsCount = Session.DBApp.GetTable<ModelRecordLinkItem>().Where(x => x.ParentKey == item.RouteItemRecId).Count();
            return itemsCount;
        }

        public void ShowPhotoActivityForListItem(RouteItemModel item)
        {
            ShowPhotoActivity?.Invoke(this, item);  
        }

        /// <summary>
        /// Raise the ImagesChanged event.
        /// </summary>
        private void RaiseImagesChanged()
        {
            ImagesChanged?.Invoke(this, new EventArgs());
        }

        public string GetSignatureText()
        {
            // Always empty; this form supplies no signature text.
            return string.Empty;
        }

        /// <summary>
        /// Returns false, after IsGroupValid has raised a message, when the group cannot be
        /// completed. Each building step below logs under its own method name and rethrows, so a
        /// failure stops completion before any transaction is saved or state changed.
        /// </summary>
        public bool CompleteGroup()
        {
            if (!IsGroupValid())
            {
                return false;
            }

            // The customer signature action gets this dummy id; the employee action below gets its
            // own separate one.
            var mobileRecId = Support.GetDummyRecId(ElsaRaProductVersionEnum.Mobiles);
            // Read once here and used when building parameters, so the employee action is sent
            // only when two signatures are required.
            var recordTwoSignatures = Session.MobileSystemOptions.TwoSignatures;

            Transaction emails = null;

            try
            {
                // Loads and consumes the email transaction stored against the group's first route
                // item; see CreateEmailParameters.
                emails = CreateEmailParameters();
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.ManualLog(nameof(SequenceGroupController) + ".CreateEmailParameters()",
                    "Error Found at " + nameof(CreateEmailParameters) + "(); Exception: " + ex.Message + ", " + ex.StackTrace);
                throw ex;
            }

            #region Create parameters

            CreateMobileActionParameters customerAction = null;
            try
            {
                customerAction = CreateMobileActionParameters(true, mobileRecId);
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.ManualLog(nameof(SequenceGroupController) + ".CreateEmailParameters()",
                    "Error Found at " + nameof(CreateMobileActionParameters) + "(); Exception: " + ex.Message + ", " + ex.StackTrace);

                throw ex;
            }

            List<CreateMobileActionImageParameters> images = null;
            try
            {
                // Collects the form's own images plus the photos linked to each route item.
                images = CreateMobileActionImageParameters();
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.ManualLog(nameof(SequenceGroupController) + ".CreateEmailParameters()",
                    "Error Found at " + nameof(CreateMobileActionImageParameters) + "(); Exception: " + ex.Message + ", " + ex.StackTrace);

                throw ex;
            }

            CreateMobileActionParameters employeeSignatureAction = null; //Only occurs if options permit
            try
            {
                // Always built, even when only one signature is required; the parameters below
                // drop it in that case.
                employeeSignatureAction = CreateMobileActionParameters(false, Support.GetDummyRecId(ElsaRaProductVersionEnum.Mobiles));
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.ManualLog(nameof(SequenceGroupController) + ".CreateEmailParameters()",
                    "Error Found at " + nameof(CreateMobileActionParameters) + "(); Exception: " + ex.Message + ", " + ex.StackTrace);
                throw ex;
            }

            List<CompleteSequenceGroupParameters.UpdatedRouteItem> updateStatusParameters = null;
            try
            {
                // Relies on IsGroupValid having run, which ensures every editable item has a
                // non-zero status.
                updateStatusParameters = GetUpdateStatuses();
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.ManualLog(nameof(SequenceGroupController) + ".CreateEmailParameters()",
                    "Error Found at " + nameof(GetUpdateStatuses) + "(); Exception: " + ex.Message + ", " + ex.StackTrace);
                throw ex;
            }

            // Each added item is stamped with today's date as both start and end date in
            // yyyy-MM-dd form, plus the current user and depot.
            var parameters = new CompleteSequenceGroupParameters
            {
                CompletionDate = DateTime.Now,
                RouteHeaderRecId = State.SequenceGroup.RouteHeaderRecId,
                MobileActionCustomerParameters = customerAction,
                MobileActionImageParameters = images,
                MobileActionEmployeeParameters = recordTwoSignatures ? employeeSignatureAction : null,
                UpdateStatusParameters = updateStatusParameters,
                EmailTransactions = emails,
                AddedItems = State.AddedItems.Select(item => new SequenceGroupAddedItemParameters
                    {
                        RecId = item.RouteItemRecId,
                        ItemNo = item.ItemNumber,
                        Description = item.Description,
                        Qty = item.Quantity,
                        EDate = DateTime.Now.ToString("yyyy-MM-dd"),
                        SDate = DateTime.Now.ToString("yyyy-MM-dd"),
                        Contno = item.ContNo,
                        Username = Session.Userlicence.Username,
                        LoggedInDepot = Session.Depot
                    }).ToList()
            };
            #endregion

            // The same parameters are queued under one of two transaction types, picked by the
            // system option.
            if (Session.MobileSystemOptions.OnlyUpdateRouteItemStatus)
            {
                Session.SaveTransaction(TransactionType.RouteItemStatusUpdatePhotoChange, parameters);
            }
            else
            {
                Session.SaveTransaction(TransactionType.SequenceGroupComplete, parameters);
            }

            // State is marked completed before SaveState, so SaveState flushes the form state but
            // skips rewriting the route list.
            State.State = SequenceGroupFormState.StateEnum.Completed;
            State.SequenceGroup.Completed = true;
            SaveState();

            return true;
        }

        public string GetLastCollectionNumber()
        {
            // Highest DocNo4 across the group's items, truncated and returned as text; a maximum
            // of 1234.9 gives "1234", and an empty or all-null list gives "0".
            return Math.Truncate(State.SequenceGroup.RouteListItems.Select(a => a.DocNo4).Max() ?? 0).ToString();
        }

        ///<summary>
        /// Creates a list of <see cref="FormStateImage"/>'s that will be converted to <see cref="CreateMobileActionImageParameters"/>'s  
        ///</summary>
        private List<CreateMobileActionImageParameters> CreateMobileActionImageParameters()
        {
            // Form-level images come first, followed by each route item's linked photos in item
            // order.
            var images = new List<CreateMobileActionImageParameters>();
            images.AddRange(CreateMobileActionImages(State.Images));

            foreach (var routeItem in State.SequenceGroup.RouteListItems)
            {
                // A new manager is created for each item; LoadImages reads that item's linked
                // photos by its record id.
                var itemsImageManager = new LinkedRecordImageManager(Session);
                var photos = itemsImageManager.LoadImages(routeItem.RouteItemRecId);
                images.AddRange(CreateMobileActionImages(photos));
            }

            return images;
        }

        ///<summary>
        /// Creates a <see cref="CreateMobileActionParameters"/> from the provided record id
        ///</summary>
        private CreateMobileActionParameters CreateMobileActionParameters(bool customerSignature, string mobileRecId)
        {
            // One builder serves both signatures: the customer's uses the captured customer name,
            // and the employee's uses the logged-in username.
            var signature = customerSignature ? State.CustomerSignature : State.EmployeeSignature;
            var name = customerSignature ? State.CustomerName : Session.Userlicence.Username;
            var hasLocation = false;
            decimal latitude = 0, longitude = 0;
            // Coordinates are sent only when the option asks for them and a fix is available;
            // otherwise the flag is false and latitude and longitude are 0.
            if (Session.MobileSystemOptions.CaptureSignatureLocations && Session.Location.HasLocation)
            {
                hasLocation = true;
                latitude = (decimal)Session.Location.Latitude;
                longitude = (decimal)Session.Location.Longitude;
            }

            return new CreateMobileActionParameters(ParentType.RouteHeader,
                State.SequenceGroup.RouteHeaderRecId,
                DateTime.Now,
                ActionType.SequenceGroupCollectDelivery,
                mobileRecId,
                name,
                Session.Userlicence.Username,
                Session.DeviceId,
                signature,
                State.SignatureNotes,
                hasLocation,
                latitude,
                longitude,
                DateTime.Now,
                DateTime.Now,
                State.SequenceGroup.SequenceNumber.ToString(),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                false,
                string.Empty,
                customerSignature);
        }

        ///<summary>
        /// Creates a <see cref="Transaction"/> to be used with the app server
        ///</summary>
        private Transaction CreateEmailParameters()
        {
            // Email transactions are stored serialized, keyed by the group's first route item id
            // and by the Transaction type's full name.
            var data = Session.DBApp.GetTable<SerializedData>();
            var emailTransactionsData = data.Where(a => a.Identifier == State.SequenceGroup.FirstRouteItemRecId && a.Type == typeof(Transaction).FullName);

            if (emailTransactionsData == null || !emailTransactionsData.Any())
            {
                // With nothing stored, an empty Transaction is returned rather than null.
                return new Transaction();
            }

            // When several records match, only the last one is used, but all of them are deleted
            // below.
            var latestEmailTransactions = emailTransactionsData.LastOrDefault();

            if (latestEmailTransactions == null)
            {
                return new Transaction();
            }

            // Deserialization happens before the delete, so a bad payload throws and leaves the
            // stored records in place.
            var emailTransaction = JsonConvert.DeserializeObject<Transaction>(latestEmailTransactions.Data);

            try
            {
                // If the delete fails, the error is logged and the deserialized transaction is
                // still returned.
                Session.DBApp.DeleteCollection<SerializedData>(emailTransactionsData);
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.SaveError(ex, ErrorSource.Source.AppDomainError, "");
                //Probably best to still return the transaction as do not want it to be lost
            }

            return emailTransaction;
        }

        ///<summary>
        /// Returns the default order by email
        ///</summary>
        public string GetOrdByEmail()
        {
            // The group's ordered-by address is offered only when the option enables it; otherwise
            // the default is empty.
            if (!Session.MobileSystemOptions.UseOrderedByAsEmailDefault)
            {
                return string.Empty;
            }
            else
            {
                return State.SequenceGroup.OrdByEmail;
            }
        }

        ///<summary>
        /// Returns the default delivery email
        ///</summary>
        public string GetDeliveryEmail()
        {
            // Same pattern as GetOrdByEmail, using the delivery email option and field.
            if (!Session.MobileSystemOptions.UseDelEmailAsDefault)
            {
                return string.Empty;
            }
            else
            {
                return State.SequenceGroup.DelEmail;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Check whether the group can be completed - show messages to the user.
        /// </summary>
        /// <returns>true if the group can be completed, false otherwise</returns>
        private bool IsGroupValid()
        {
            // An item with status 0 or no status that is not read-only has no result yet.
            // Completion is blocked until every editable item has one.
            if (State.SequenceGroup.RouteListItems.Any(a => (a.Status ?? 0) == 0 && !a.ReadOnly))
            {
                RaiseDisplayMessage(Message.IncompleteItems);
                return false;
            }

            // When this option is set, the name and signature checks below are all bypassed.
            var providedNameAndSignature = Session.MobileSystemOptions.NameAndSignatureNotMandatory;

            // Checks run in a fixed order and stop at the first failure, so the user sees one
            // message per attempt.
            if (string.IsNullOrEmpty(State.CustomerName) && !providedNameAndSignature)
            {
                RaiseDisplayMessage(Message.MissingPrintedName);
                return false;
            }

            if (State.CustomerSignature == null && !providedNameAndSignature)
            {
                RaiseDisplayMessage(Message.MissingCustomerSignature);
                return false;
            }

            // The employee signature is demanded only when the two-signature option is on.
            if (Session.MobileSystemOptions.TwoSignatures && State.EmployeeSignature == null && !providedNameAndSignature)
            {
                RaiseDisplayMessage(Message.MissingEmployeeSignature);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a list of <see cref="CreateMobileActionImageParameters"/> from a list of images.
        /// </summary>
        private List<CreateMobileActionImageParameters> CreateMobileActionImages(List<FormStateImage> images)
        {
            var resultImages = new List<CreateMobileActionImageParameters>();
            foreach (var image in images)
            {
                // The inverse of PreserveImages is passed as the loader's second argument; a null
                // result skips the image silently.
                var data = imageLoader.LoadImage(image.Filename, !Session.MobileSystemOptions.PreserveImages);
                if (data != null)
                {
                    resultImages.Add(new CreateMobileActionImageParameters(data, image.Memo));
                }
            }

            return resultImages;
        }

        /// <summary>
        /// Returns a list of <see cref="CompleteSequenceGroupParameters.UpdatedRouteItem"/>
        /// </summary>
        private List<CompleteSequenceGroupParameters.UpdatedRouteItem> GetUpdateStatuses()
        {
            // Read-only items are left out. Status.Value assumes a status is set, which
            // IsGroupValid guarantees for editable items.
            return State.SequenceGroup.RouteListItems.Where(a => !a.ReadOnly).Select(a => new CompleteSequenceGroupParameters.UpdatedRouteItem(a.RouteItemRecId, a.Status.Value)).ToList();
        }

        /// <summary>
        /// Raise the DisplayMessage event.
        /// </summary>
        private void RaiseDisplayMessage(Message message)
        {
            // All validation messages go out as warnings.
            var eventArgs = new ShowMessageEnumEventArgs<Message>(ShowMessageEventArgsBase.MessageType.Warning, message);
            DisplayMessage?.Invoke(this, eventArgs);
        }

        #endregion
        /// <summary>
        /// Validation outcomes raised by IsGroupValid through DisplayMessage.
        /// </summary>
        public enum Message
        {
            IncompleteItems,
            MissingPrintedName,
            MissingEmployeeSignature,
            MissingCustomerSignature,
        }

        /// <summary>
        /// Event data for ItemMemoBtnClicked, identifying the item by Key.
        /// </summary>
        public class SequenceGroupButtonClickedArgs : EventArgs
        {
            public string Key { get; set; }
        }
        #region Queue

        ///<summary>
        /// Add the route items to the <see cref="State"/>, and create a transaction
        ///</summary>
        public void AddNewItems(List<RouteItemModel> newItems)
        {
            // An empty list saves nothing and raises no event.
            if (!newItems.Any())
            {
                return;
            }

            foreach (var item in newItems)
            {
                // Each new item gets a dummy record id and inherits the group's contract number,
                // with today's date as start and end date.
                item.RouteItemRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
                item.ContNo = State.SequenceGroup.ContractNumber;
                item.EDate = DateTime.Now.ToString("yyyy-MM-dd");
                item.SDate = DateTime.Now.ToString("yyyy-MM-dd");
                // Each item is saved on its own and also tracked in State, so CancelAddedItem can
                // later find it by record id.
                Session.DBApp.Save(item);
                State.AddedItems.Add(item);
            }

            // Saving the state also writes the route list here, since adding items happens while
            // the group is unfinished.
            SaveState();
            RaiseFormStateChanged();
        }

        ///<summary>
        /// Remove/Delete from the new items route items, by removing from <see cref="State"/>
        ///</summary>
        public void CancelAddedItem(RouteItemModel item)
        {
            if (item == null)
            {
                return;
            }

            // Items are matched by record id, not by reference, so a copy of an added item still
            // cancels it.
            AddedItemsList.RemoveAll(a => a.RouteItemRecId == item.RouteItemRecId);

            if (State?.AddedItems != null)
            {
                // Only the first match in State is removed.
                var itemToDelete = State.AddedItems.FirstOrDefault(a => a.RouteItemRecId == item.RouteItemRecId);
                if (itemToDelete != null)
                {
                    try
                    {
                        // Database delete errors are swallowed, so the item still leaves State and
                        // the state is saved.
                        Session.DBApp.Delete(itemToDelete);
                    }
                    catch {}
                    State.AddedItems.Remove(itemToDelete);
                    SaveState();
                }
            }
            // Raised even when nothing matched, so the view always refreshes.
            RaiseFormStateChanged();
        }
        #endregion
    }
}
