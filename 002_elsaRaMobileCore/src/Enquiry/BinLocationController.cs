/*
 * Drives a bin-location screen for a stock item. SearchForItem replaces the form state, looks up
 * the item and, for a unique match while online, loads the item's depot records and the
 * bin-location list. Transaction results are copied into the BinLocationFormState lists.
 * SearchForBinLocation then narrows those bin codes to a single choice, and SaveNewBinLocation
 * records it. Listeners learn of changes through FormStateChanged, BinLocationsLoaded and the
 * advanced-search events, which are raised whenever a lookup finds no single match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.Helpers;

namespace elsaRa.Mobile.Core.Enquiry
{
    public class BinLocationController : IItemSearch
    {
        /// <summary>
        /// Passed into every helper and used for the online check, depot, user name and all
        /// transactions.
        /// </summary>
        private Session session;
        private ItemHelper itemHelper;
        private BinLocationHelper binLocationHelper;
        private ServiceHelper serviceHelper;
        private IImageLoader imageLoader;
        /// <summary>
        /// Holds the bin codes matched by the last SearchForBinLocation call.
        /// </summary>
        private List<BinLocation> Bin;
        /// <summary>
        /// Holds the depot records matched by the last GetStkDepots call.
        /// </summary>
        private List<StkDepots> StkDepot;
        public const string BinAddedKey = "BinAddedKey";

        public event EventHandler FormStateChanged;
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
        public event EventHandler<ShowAdvancedBinLocationSearchEventArgs> ShowAdvancedBinLocationSearch;
        public event EventHandler BinLocationsLoaded;
        public event EventHandler OrdersLoaded;

        public BinLocationFormState State { get; set; }

        public BinLocationController(Session session, IImageLoader imageLoader)
        {
            this.session = session;
            this.itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
            this.binLocationHelper = BinLocationHelper.GetProductSpecificInstance(session);
            this.serviceHelper = new ServiceHelper(this.session);
            State = new BinLocationFormState();
            this.imageLoader = imageLoader;
        }

        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // A fresh state is created before the lookup, so bin codes and depots left over from
            // an earlier item are dropped and the lists below fill from empty.
            State = new BinLocationFormState();
            State.Item = this.itemHelper.GetItem(itemNo, StockItemIdentifierEnum.ItemNo, overrideConfiguredSearch);
            // Raised before any depot or bin loading, so listeners see the new item, or its
            // absence, straight away.
            RaiseFormStateChanged();

            // check if we have a unique match, otherwise show the advanced search screen
            bool itemFound = false;
            if (State.Item != null)
            {
                // A found but non-unique item ends here with false, and no advanced search is
                // raised.
                if (State.Item.Unique == true)
                {
                    LoadStkDepots(State.Item.ItemNo);
                    // GetStkDepots returns false only when the session is offline, so bin
                    // locations are loaded only online.
                    if (GetStkDepots(State.Item.CurrentDepot))
                    {
                        LoadBinLocations();
                        RaiseFormStateChanged();
                        itemFound = true;
                    }
                    else
                    {
                        return itemFound;
                    }
                    
                }
            }
            else
            {
                // Only a null lookup result opens the advanced item search, with the text the user
                // typed.
                RaiseShowAdvancedSearch(itemNo);
            }
            return itemFound;
        }

        /// <summary>
        /// Picks a bin from the codes that LoadBinLocations put in State.BinCodes, so it only finds
        /// anything after a successful SearchForItem.
        /// </summary>
        public void SearchForBinLocation(string binLocation) 
        {
            // This is a substring match, not an exact one. Searching "A1" against bins "A1" and
            // "A10" gives two matches, which opens the advanced search instead of selecting "A1".
            Bin = State.BinCodes.Where(a => a.BinCode.Contains(binLocation)).ToList();            
           
            if (Bin.Count == 0 || Bin.Count > 1)     
                {
                    RaiseShowAdvancedBinLocationSearch(binLocation); 
                    return;
                }

                    // Exactly one match: its code and description become the selected bin shown on
                    // the form.
                    State.BinCode = Bin[0].BinCode;
                    State.Description = Bin[0].Description.ToString();
                    RaiseFormStateChanged();                
        }

        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Does nothing when the session is offline or the transaction fails. Otherwise it appends
        /// every returned bin to State.BinCodes.
        /// </summary>
        private void LoadBinLocations()
        {
            
            if (this.session.Online == true)
            {                
                // The GetBinLocations transaction is sent with an empty parameter string and no
                // item or depot filter.
                JSONResult tranResultBatchKey = this.session.ExecuteTransaction(TransactionType.GetBinLocations, string.Empty);

                if (tranResultBatchKey.Success == true)
                {
                    List<BinLocationSearchResult> searchedBinLoc = JsonConvert.DeserializeObject<List<BinLocationSearchResult>>(tranResultBatchKey.DataString);
                    foreach (BinLocationSearchResult s in searchedBinLoc)
                    {
                        BinLocation t = new BinLocation();
                        t.BinCode = s.BinCode;
                        t.Description = s.Description;

                        State.BinCodes.Add(t);
                        
                    }

                        // BinCode starts as string.Empty rather than null, so BinState is
                        // BinLoaded unless BinCode has been set to null, and the event is then
                        // raised after loading.
                        if (State.BinState == BinLocationFormState.FormStateBinEnum.BinLoaded)
                        {
                            RaiseBinLocationsLoaded();
                        }
                }
            }
        }

        private void RaiseShowAdvancedSearch(string searchText)
        {
            if (ShowAdvancedSearchItem != null)
            {
                ShowAdvancedStockItemSearchEventArgs e = new ShowAdvancedStockItemSearchEventArgs();
                e.SearchText = searchText;
                ShowAdvancedSearchItem(this, e);
            }
        }

        private void RaiseShowAdvancedBinLocationSearch(string searchText)
        {
            if (ShowAdvancedBinLocationSearch != null)
            {
                ShowAdvancedBinLocationSearchEventArgs e = new ShowAdvancedBinLocationSearchEventArgs();
                e.SearchText = searchText;
                ShowAdvancedBinLocationSearch(this, e);
            }
        }

        private void RaiseBinLocationsLoaded()
        {
            if (BinLocationsLoaded != null)
            {
                BinLocationsLoaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Swapping in a new state object clears the item, both lists and the selected bin at once.
        /// </summary>
        public void Reset()
        {
            State = new BinLocationFormState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Needs State.Item to be set, so it can only follow a successful item search. The selected
        /// bin is combined with the session's depot and mobile user name.
        /// </summary>
        public void SaveNewBinLocation()
        {
            SaveBinLocationParameters resultParams = BinLocationHelper.BuildBinLocationParameters(State.Item.ItemNo,State.BinCode,session.Depot,session.MobileUsername);
           this.session.SaveTransaction<SaveBinLocationParameters>(TransactionType.AddBinLocation, resultParams);
        }

        /// <summary>
        /// Online, this always returns true. With zero or several depot codes containing
        /// currentDepot, it raises the advanced bin-location search with the depot text and leaves
        /// StkDepotCode unset. With exactly one, it stores that code and item number.
        /// </summary>
        private bool GetStkDepots(string currentDepot)
        {
            if (this.session.Online == true)
            {
                StkDepot = State.StkDepots.Where(a => a.Code.Contains(currentDepot)).ToList();

                if (StkDepot.Count == 0 || StkDepot.Count > 1)
                {
                    RaiseShowAdvancedBinLocationSearch(currentDepot);
                    return true; 
                }

                State.StkDepotCode = StkDepot[0].Code;
                State.StkDepotItemNo = StkDepot[0].ItemNo;
                RaiseFormStateChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the item number as a JSON SearchForStkDepotParameters payload and appends each
        /// returned depot to State.StkDepots.
        /// </summary>
        private void LoadStkDepots(string itemNo)
        {
            if (this.session.Online == true)
            {
                SearchForStkDepotParameters binLocParams = new SearchForStkDepotParameters() { ItemNo = itemNo };
                string str = JsonConvert.SerializeObject(binLocParams);
                JSONResult tranResult = this.session.ExecuteTransaction(TransactionType.GetStkDepots, str);
                if (tranResult.Success == true)
                {
                    List<StkDepotSearchResult> tDepot = JsonConvert.DeserializeObject<List<StkDepotSearchResult>>(tranResult.DataString);

                    foreach (StkDepotSearchResult t in tDepot)
                    {
                        StkDepots p = new StkDepots();
                        p.Code = t.Code;
                        p.ItemNo = t.ItemNo;

                        State.StkDepots.Add(p); 
                    }
                }

                // This check sits outside the Success branch, so BinLocationsLoaded can be raised
                // even when the depot transaction fails.
                if (State.BinState == BinLocationFormState.FormStateBinEnum.BinLoaded)
                {
                    RaiseBinLocationsLoaded();
                }
            }
        }
    }

    /// <summary>
    /// Inherits from ModelBase. The list and item properties are marked SQLite.Ignore, and the
    /// string properties compare without regard to case.
    /// </summary>
    public class BinLocationFormState : ModelBase
    {
        [SQLite.Ignore]
        public StockItem Item
        {
            get;
            set;
        }

        [SQLite.Ignore]
        public List<BinLocation> BinCodes
        {
           get;
           set;
        }

        [SQLite.Ignore]
        public List<StkDepots> StkDepots
        {
           get;
           set;
        }

        [SQLite.Collation("nocase")]
        public string StkDepotCode { get; set; }

        [SQLite.Collation("nocase")]
        public string StkDepotItemNo { get; set; }

        [SQLite.Collation("nocase")]
        public string BinCode { get; set; } = string.Empty;

        [SQLite.Collation("nocase")]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Both lists are created here, so code that adds to them never meets null on a new state.
        /// </summary>
        public BinLocationFormState()
        {
            BinCodes = new List<BinLocation>();
            StkDepots = new List<StkDepots>();
        }
        public enum FormStateEnum
        {
            Search,
            ItemLoaded,
        }
        public enum FormStateBinEnum
        {
            Search,
            BinLoaded,
        }

        /// <summary>
        /// Derived only from whether an item is set. No stored flag has to be kept in step with it.
        /// </summary>
        public FormStateEnum State
        {
            get
            {
                if (this.Item == null)
                {
                    return FormStateEnum.Search;
                }
                else
                {
                    return FormStateEnum.ItemLoaded;
                }
            }
        }
        public FormStateBinEnum BinState
        {
            get
            {
                if (this.BinCode == null)
                {
                    return FormStateBinEnum.Search;
                }
                else
                {
                    return FormStateBinEnum.BinLoaded;
                }
            }
        }
    }
}
