#region references

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResult = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResult;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using Newtonsoft.Json;
using Environment = Android.OS.Environment;

#endregion

namespace elsaRa.Mobile.Core.Enquiry
{
    /// <summary>
    /// Describes the StockInfoController class.
    /// </summary>
    public class StockInfoController : IItemSearch
    {
        #region Fields (4) 

        /// <summary>
        /// The image loader.
        /// </summary>
        private IImageLoader imageLoader;
        /// <summary>
        /// The item helper.
        /// </summary>
        private ItemHelper itemHelper;

        /// <summary>
        /// The service helper.
        /// </summary>
        private ServiceHelper serviceHelper;

        /// <summary>
        /// The session.
        /// </summary>
        private Session session;
        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Gets a value indicating whether show active services toggle.
        /// </summary>
        public bool ShowActiveServicesToggle
        {
            // Only office sessions offer the active-services toggle; the value follows the
            // session, so no state here needs resetting when it changes.
            get
            {
                return session.IsOffice;
            }
        }
        #endregion Properties 

        #region Delegates and Events (6) 

        // Events (6) 

        /// <summary>
        /// The form state changed.
        /// </summary>
        public event EventHandler FormStateChanged;

        /// <summary>
        /// The orders loaded.
        /// </summary>
        public event EventHandler OrdersLoaded;

        /// <summary>
        /// The show advanced search item.
        /// </summary>
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        /// <summary>
        /// The services loaded.
        /// </summary>
        public event EventHandler ServicesLoaded;

        /// <summary>
        /// The test history loaded.
        /// </summary>
        public event EventHandler TestHistoryLoaded;

        /// <summary>
        /// The workshop loaded.
        /// </summary>
        public event EventHandler WorkshopLoaded;
        #endregion Delegates and Events 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the StockInfoController class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="imageLoader">
        /// The image loader.
        /// </param>
        public StockInfoController(Session session, IImageLoader imageLoader)
        {
            this.session = session;
            // The item helper is chosen per product from the session, so item lookups here follow
            // whatever search rules that instance applies.
            itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
            serviceHelper = new ServiceHelper(this.session);
            // State starts empty so the view can bind before any search; it is replaced, not
            // cleared, on every new search or reset.
            State = new StockInfoFormState();
            this.imageLoader = imageLoader;
        }
        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Gets or sets State.
        /// </summary>
        public StockInfoFormState State { get; set; }
        #endregion Properties 

        #region Methods (23) 

        // Public Methods (9) 

        /// <summary>
        /// The filter services.
        /// </summary>
        /// <param name="activeOnly">
        /// The active only.
        /// </param>
        /// <returns>
        /// The List of ItemService.
        /// </returns>
        public List<ItemService> FilterServices(bool activeOnly)
        {
            // if we are not filtering on active then just return
            if (!activeOnly)
            {
                // This is the live list held in State, not a copy, so callers that change it
                // change the form state.
                return State.Services;
            }

            // we are filtering on active
            var filteredServices =
                State.Services.Where(
                    x => x.LastService != SharedConstants.ElsaRaMinDate && x.Interval > 0).
                    ToList();

            return filteredServices;
        }

        /// <summary>
        /// The get stock item.
        /// </summary>
        /// <param name="itemNo">
        /// The item no.
        /// </param>
        /// <param name="overrideConfiguredSearch">
        /// The override configured search.
        /// </param>
        /// <returns>
        /// </returns>
        public StockItem GetStockItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // Looks up by item number without touching State or raising any event, unlike
            // SearchForItem.
            return itemHelper.GetItem(itemNo, StockItemIdentifierEnum.ItemNo, overrideConfiguredSearch);
        }

        /// <summary>
        /// Determines whether allocated.
        /// </summary>
        /// <returns>
        /// True if allocated, false if not.
        /// </returns>
        public bool IsAllocated()
        {
            // Every item is reported as allocated whatever its data.
            return true;
            
        }

        /// <summary>
        /// The load test images.
        /// </summary>
        /// <param name="testRecId">
        /// The test rec id.
        /// </param>
        public void LoadTestImages(string testRecId)
        {
            // Offline, nothing is fetched and the photos already stored locally are left as they
            // are.
            if (session.Online)
            {
                GetTestPhotosParameters parameters = new GetTestPhotosParameters() { TestRecId = testRecId };
                JSONResult result = session.ExecuteTransaction<GetTestPhotosParameters>(TransactionType.GetTestPhotos, parameters);
                // Old test photos are deleted only once a successful, non-blank reply has arrived,
                // so a failed call keeps the previous set on screen.
                if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    // This deletes every stored test photo, not only those for this record, so
                    // only one test's photos are kept locally at a time.
                    Photo.DeletePhotosByType(session.DBData, PhotoEnums.ImageType.TestWorkshop);
                    foreach (var photoDto in JsonConvert.DeserializeObject<List<PhotoDTOWithParent>>(result.DataString))
                    {
                        // The parent key joins the current item key and the record id with no
                        // separator, e.g. key "A1" and id "23" give "A123"; views must build the
                        // key the same way to find the photos.
                        this.SaveImages(photoDto, PhotoEnums.ImageType.TestWorkshop, State.Key + testRecId);
                    }
                }
            }
        }

        /// <summary>
        /// The load wop images.
        /// </summary>
        /// <param name="jobNo">
        /// The job no.
        /// </param>
        public void LoadWOPImages(string jobNo)
        {
            if (session.Online)
            {
                GetJobPhotosParameters parameters = new GetJobPhotosParameters() { JobNo = jobNo };
                JSONResult result = session.ExecuteTransaction<GetJobPhotosParameters>(TransactionType.GetJobPhotos, parameters);
                // As with test photos, the existing workshop photos are cleared only after a
                // successful, non-blank reply.
                if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    // Every stored workshop photo is removed, whichever job it belonged to.
                    Photo.DeletePhotosByType(session.DBData, PhotoEnums.ImageType.Workshop);
                    foreach (var photoDto in JsonConvert.DeserializeObject<List<PhotoDTO>>(result.DataString))
                    {
                        this.SaveImages(photoDto, PhotoEnums.ImageType.Workshop, State.Key + jobNo);
                    }                    
                }                
            }
        }

        /// <summary>
        /// Raises the form state changed event if applicable.
        /// </summary>
        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// The remove images.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        public void RemoveImages(PhotoEnums.ImageType type)
        {
            // Each file is passed to the image loader with the flag set before its rows are
            // deleted, because the paths can no longer be found once the rows are gone.
            foreach (var workshopPhoto in Photo.GetPhotosByType(session.DBData, type))
            {
                imageLoader.LoadImage(workshopPhoto.FileName, true);
            }

            // Only the database rows are removed here; the files on disk are not deleted in this
            // method.
            Photo.DeletePhotosByType(session.DBData, type);            
        }

        /// <summary>
        /// Resets the form state to default.
        /// </summary>
        public void Reset()
        {
            // Replacing the state object means background loads still running for the old item
            // find a state that no longer matches and do not raise their events.
            State = new StockInfoFormState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// The search for item.
        /// </summary>
        /// <param name="itemNo">
        /// The item no.
        /// </param>
        /// <param name="overrideConfiguredSearch">
        /// The override configured search.
        /// </param>
        /// <returns>
        /// </returns>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // The state is replaced before the lookup, so a failed search leaves an empty form
            // rather than the previous item.
            State = new StockInfoFormState();
            State.Item = itemHelper.GetItem(itemNo, StockItemIdentifierEnum.ItemNo, overrideConfiguredSearch);
            RaiseFormStateChanged();

            bool result = false;
            if (State.Item != null)
            {
                // The item number and group code are copied into the thread arguments so each
                // worker keeps the item it was started for, even if State is replaced meanwhile.
                var threadArgs = new ThreadArgs() { ItemNo = State.Item.ItemNo, GroupCode = State.Item.GrpCode, FormState = State };
                // The four loads run in parallel on pool threads with no set order, and their
                // events fire on those threads, not the UI thread.
                ThreadPool.QueueUserWorkItem(LoadOrders, threadArgs);
                ThreadPool.QueueUserWorkItem(LoadServices, threadArgs);
                ThreadPool.QueueUserWorkItem(LoadWOPHistory, threadArgs);
                ThreadPool.QueueUserWorkItem(LoadTestResults, threadArgs);

                result = true;
            }
            else
            {
                // No match hands the typed text to the advanced search; the form has already been
                // raised as empty.
                this.RaiseShowAdvancedSearch(itemNo);
            }

            return result;
        }

        // Private Methods (14) 

        /// <summary>
        /// The append order details.
        /// </summary>
        /// <param name="current">
        /// The current.
        /// </param>
        /// <param name="hyphen">
        /// The hyphen.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The string.
        /// </returns>
        private string AppendOrderDetails(string current, bool hyphen, string name, string value)
        {
            // A null or blank current value starts the result from an empty string.
            string builder = string.IsNullOrWhiteSpace(current) ? string.Empty : current;

            // A blank value adds nothing at all, neither separator nor label, so missing fields
            // leave no stray " - ".
            if (!string.IsNullOrWhiteSpace(value))
            {
                // if its not empty then add constants so its readable
                if (!string.IsNullOrWhiteSpace(current))
                {
                    // The separator is added only between parts, never before the first one.
                    if (hyphen)
                    {
                        builder += " - ";
                    }
                    else
                    {
                        builder += " ";
                    }
                }
                
                // add the fieldname if we have one
                if (!string.IsNullOrWhiteSpace(name))
                {
                    builder += name;
                    builder += " ";
                }

                builder += value;
            }

            return builder;
        }

        /// <summary>
        /// The get order details.
        /// </summary>
        /// <param name="dr">
        /// The dr.
        /// </param>
        /// <returns>
        /// </returns>
        private string GetOrderDetails(DataRow dr)
        {
            string customerName = dr["DelName"].ToString();
            string customerPostcode = dr["DelPCode"].ToString();
            string deliveryContact = dr["DelCont"].ToString();

            // Name, postcode and contact are joined with " - ", skipping blanks, e.g. "Smith - AB1
            // 2CD" when the contact is empty.
            string details = AppendOrderDetails(string.Empty, true, string.Empty, customerName);
            details = this.AppendOrderDetails(details, true, string.Empty, customerPostcode);
            details = this.AppendOrderDetails(details, true, string.Empty, deliveryContact);

            return details;
        }

        /// <summary>
        /// The get order details 2.
        /// </summary>
        /// <param name="order">
        /// The order.
        /// </param>
        /// <returns>
        /// The string.
        /// </returns>
        private string GetOrderDetails2(StockItemOrder order)
        {
            // Type name and order number are joined with a single space, e.g. a contract "C100"
            // gives the contract label followed by " C100".
            string details2 = this.AppendOrderDetails(string.Empty, false, string.Empty, order.GetTypeName());
            details2 = this.AppendOrderDetails(details2, false, string.Empty, order.OrderNo);

            return details2;
        }

        /// <summary>
        /// The get order title.
        /// </summary>
        /// <param name="dr">
        /// The dr.
        /// </param>
        /// <returns>
        /// The string.
        /// </returns>
        private string GetOrderTitle(DataRow dr)
        {
            string customerCode = dr["Acct"].ToString();
            string customerName = dr["AcctName"].ToString();

            // The name comes before the account code, e.g. "Acme - ACC01".
            string title = this.AppendOrderDetails(string.Empty, true, string.Empty, customerName);
            title = this.AppendOrderDetails(title, true, string.Empty, customerCode);

            return title;
        }

        /// <summary>
        /// The load orders.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        private void LoadOrders(object state)
        {
            string itemNo = ((ThreadArgs)state).ItemNo;

            if (session.Online)
            {
                Transaction tran = new Transaction(TransactionType.ItemOrders);
                tran.Parameters.Add(ParameterType.ItemNo, itemNo);
                ElsaRaTranResult result = session.ExecuteTransaction(tran);

                // A failed call adds no orders but still raises OrdersLoaded below, so the view
                // shows an empty list.
                if (result.Success)
                {
                    foreach (DataRow dr in result.Data.Tables[TableNames.StockItemOrder].Rows)
                    {
                        StockItemOrder order = new StockItemOrder();
                        order.OrderNo = dr["OrderNo"].ToString();
                        // The server code is cast straight to the enum; a code outside 0 to 2
                        // gives a value GetTypeName maps to an empty string.
                        order.Type = (StockItemOrder.OrderType)Convert.ToInt16(dr["Type"]);
                        order.Title = this.GetOrderTitle(dr);
                        order.Details = this.GetOrderDetails(dr);
                        order.Details2 = this.GetOrderDetails2(order);
                        // Orders are added to the list held in the state the load was started for;
                        // if a new search has replaced State, the new item's list is untouched.
                        ((ThreadArgs)state).FormState.CurrentOrders.Add(order);
                    }
                }
            }

            // check the correct result is being displayed (race condition)
            if (State.State == StockInfoFormState.FormStateEnum.ItemLoaded && State.Item.ItemNo.Equals(itemNo, StringComparison.InvariantCultureIgnoreCase))
            {
                this.RaiseOrdersLoaded();
            }
        }

        /// <summary>
        /// The load test results.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        private void LoadTestResults(object state)
        {
            string itemNo = ((ThreadArgs)state).ItemNo;

            // item test results
            if (session.Online && session.IsCorporate && session.MobileSystemOptions.ShowWorkshopAndTestHistory)
            {
                TextSearchParameter parameters = new TextSearchParameter() { SearchText = itemNo };
                JSONResult result = session.ExecuteTransaction<TextSearchParameter>(TransactionType.ItemTestHistory, parameters);
                if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    List<TestHistoryItem> tests = JsonConvert.DeserializeObject<List<TestHistoryItem>>(result.DataString);
                    // The whole list is replaced only on a non-blank success, so a failed call
                    // leaves any earlier results in place.
                    ((ThreadArgs)state).FormState.TestResults = tests;
                }              
            }
            
            // check the correct result is being displayed (race condition)
            if (State.State == StockInfoFormState.FormStateEnum.ItemLoaded && State.Item.ItemNo.Equals(itemNo, StringComparison.InvariantCultureIgnoreCase))
            {
                this.RaiseTestsLoaded();
            }
        }

        /// <summary>
        /// The load wop history.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        private void LoadWOPHistory(object state)
        {
            var args = (ThreadArgs)state;
            string itemNo = args.ItemNo;
            string groupCode = args.GroupCode;

            // workshop job results
            if (session.Online && session.IsCorporate && session.MobileSystemOptions.ShowWorkshopAndTestHistory)
            {
                // The request carries the group code and the licensed user name as well as the
                // item number.
                GetWOPHistoryParameters parameters = new GetWOPHistoryParameters()
                {
                    Itemno = itemNo,
                    GrpCode = groupCode,
                    Username = session.Userlicence.Username
                };
                
                JSONResult result = session.ExecuteTransaction<GetWOPHistoryParameters>(TransactionType.GetWOPHistory, parameters);

                if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    List<WorksOrderHistoryItem> wops = JsonConvert.DeserializeObject<List<WorksOrderHistoryItem>>(result.DataString);
                    // Replaced only on a non-blank success; otherwise the previous list stays.
                    args.FormState.WOPHistory = wops;
                }                
            }

            // check the correct result is being displayed (race condition)
            if (State.State == StockInfoFormState.FormStateEnum.ItemLoaded && State.Item.ItemNo.Equals(itemNo, StringComparison.InvariantCultureIgnoreCase))
            {
                this.RaiseWorkshopLoaded();
            }
        }

        /// <summary>
        /// The load services.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        private void LoadServices(object state)
        {
            var args = (ThreadArgs)state;
            string itemNo = args.ItemNo;
            string groupCode = args.GroupCode;

            // set the services list for the current item
            if (session.SystemOptions.AlternateServiceTypes)
            {
                // This runs whether online or offline, unlike the other loaders.
                args.FormState.Services = this.serviceHelper.GetItemServices(groupCode, itemNo);
            }
            else
            {
                args.FormState.Services = this.serviceHelper.GetItemServices(string.Empty, itemNo);
            }

            // check the correct result is being displayed (race condition)
            if (State.State == StockInfoFormState.FormStateEnum.ItemLoaded && State.Item.ItemNo.Equals(itemNo, StringComparison.InvariantCultureIgnoreCase))
            {
                RaiseServicesLoaded();
            }
        }

        /// <summary>
        /// The raise orders loaded.
        /// </summary>
        private void RaiseOrdersLoaded()
        {
            if (OrdersLoaded != null)
            {
                OrdersLoaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// The raise services loaded.
        /// </summary>
        private void RaiseServicesLoaded()
        {
            if (ServicesLoaded != null)
            {
                ServicesLoaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// The raise show advanced search.
        /// </summary>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        private void RaiseShowAdvancedSearch(string searchText)
        {
            if (this.ShowAdvancedSearchItem != null)
            {
                var args = new ShowAdvancedStockItemSearchEventArgs();
                args.SearchText = searchText;
                this.ShowAdvancedSearchItem(this, args);
            }
        }

        /// <summary>
        /// The raise tests loaded.
        /// </summary>
        private void RaiseTestsLoaded()
        {
            if (this.TestHistoryLoaded != null)
            {
                this.TestHistoryLoaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the WorkshopLoaded event if necessary.
        /// </summary>
        private void RaiseWorkshopLoaded()
        {
            if (this.WorkshopLoaded != null)
            {
                this.WorkshopLoaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// The save images.
        /// </summary>
        /// <param name="photo">
        /// The photo.
        /// </param>
        /// <param name="imageType">
        /// The image type.
        /// </param>
        /// <param name="parentKey">
        /// The parent key.
        /// </param>
        private void SaveImages(PhotoDTO photo, PhotoEnums.ImageType imageType, string parentKey)
        {
            // we are saving the images rather than keeping them in the results set, because we could be dealing
            // with several images, and therefore could end up with quite a few megabytes of data in memory

            Java.IO.File path = new Java.IO.File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures), "elsaRa");
            if (!path.Exists())
            {
                path.Mkdirs();
            }

            // A new GUID name per file means photos never overwrite one another, even with the
            // same parent key.
            Java.IO.File f = new Java.IO.File(path, string.Format("{0}.jpg", Guid.NewGuid()));
            // The bytes are written before the database row is saved, so a row always points at a
            // file that was written; a failed write leaves no row.
            File.WriteAllBytes(f.CanonicalPath, photo.ImageData);
            session.DBData.Save(new Photo()
                                    {
                                        ParentKey = parentKey,
                                        FileName = f.CanonicalPath,
                                        Notes = photo.Notes,
                                        Type = imageType
                                    });
        }
        #endregion Methods 

        // Nested Types (1) 

        /// <summary>
        /// Describes the ThreadArgs class.
        /// </summary>
        private class ThreadArgs
        {
            #region Properties (2) 

            /// <summary>
            /// Gets or sets GroupCode.
            /// </summary>
            public string GroupCode { get; set; }

            /// <summary>
            /// Gets or sets ItemNo.
            /// </summary>
            public string ItemNo { get; set; }

            /// <summary>
            /// Gets or sets FormState.
            /// </summary>
            public StockInfoFormState FormState { get; set; }
            #endregion Properties 
        }
    }
}
