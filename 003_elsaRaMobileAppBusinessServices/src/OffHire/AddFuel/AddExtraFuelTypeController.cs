using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel
{
    public class AddExtraFuelTypeController : ViewModelBase, IMVVMController, IItemSearch
    {
        protected IOffHireTextManager textManager;

#region Variables


        private List<StockFuelComponentItems> CurrItems { get; set; } = new List<StockFuelComponentItems>();

#endregion variables

#region Properties

        /// <summary>
        /// Gets the fuel items.
        /// </summary>
        public List<StockFuelItems> FuelItems { get; set; } = new List<StockFuelItems>();

        /// <summary>
        /// Gets the new item.
        /// </summary>
        public StockFuelItems NewItem { get; set; } = new StockFuelItems();

        public IAppServices Session { get; set; }

#endregion Properties

#region Events

        /// <summary>
        /// Occurs when the form state has changed
        /// </summary>
        public event EventHandler FormStateChanged;

        /// <summary>
        /// Occurs when play sound
        /// </summary>
        public event EventHandler<PlaySoundEventArgs> PlaySound;

        /// <summary>
        /// Occurs when stock item search
        /// </summary>
        public event EventHandler<ItemSearchEventArgs> ItemSearch;

        /// <summary>
        /// Occurs when erronous stock quantity
        /// </summary>
        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        /// <summary>
        /// Occurs when a new item is added
        /// </summary>
        public event EventHandler NewItemAdded;

#endregion Events

        public AddExtraFuelTypeController(IAppServices session, List<StockFuelComponentItems> currItems, ExtraFuelTypeControllerParameters parameters)
        {
            // Construction triggers GetAllFuelItems, so a depot transaction may run when the
            // controller is created online.
            Session = session ?? throw new NullReferenceException(nameof(session));
            CurrItems = currItems;
            textManager = parameters.TextManager;
            GetAllFuelItems();
        }

        public void Initialise()
        {
        }

        /// <summary>
        /// Finds all fuel item types that exist for a depot
        /// </summary>
        public void GetAllFuelItems()
        {
            // Offline, or when the transaction fails or returns no data, FuelItems ends up as an
            // empty list rather than null.
            List<StockFuelItems> tempList2 = new List<StockFuelItems>();
            if (Session.Online)
            {
                FuelManagementParameters transaction =
                    new FuelManagementParameters { Depot = Session.Depot, LangID = Session.Userlicence.LanguageId };

                JSONResult result = Session
                    .ExecuteTransaction(TransactionType.GetDepotFuelItems, transaction);

                if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    List<StockFuelItems> stockFuelItems = JsonConvert.DeserializeObject<List<StockFuelItems>>(result.DataString);
                    // Keeps only depot fuel items whose ItemNo matches no FuelItemNo in CurrItems,
                    // using an exact, case-sensitive match. For example, depot items A, B and C
                    // with A already recorded leave B and C.
                    foreach (StockFuelItems itemx in stockFuelItems)
                    {
                        bool itemFound = false;
                        foreach (StockFuelComponentItems y in CurrItems)
                        {
                            if (itemx.ItemNo == y.FuelItemNo)
                            {
                                itemFound = true;
                            }
                        }

                        if (itemFound == false)
                        {
                            tempList2.Add(itemx);
                        }
                    }
                }
            }

            // The whole list is replaced, so earlier entries are not kept.
            FuelItems = tempList2;
        }

        /// <summary>
        /// Searches for item.
        /// </summary>
        /// <returns>The for item.</returns>
        /// <param name="itemNo">Item number to search for.</param>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // The exact-match lookup runs only against the filtered list, so a fuel type that is
            // already recorded reports as not found.
            StockFuelItems item = FuelItems.Find(x => x.ItemNo == itemNo);

            //If the item is in the filtered list
            if (item != null)
            {
                //Set the new item
                NewItem = item;
                //Inform the view that the user needs to confirm the item and its properties
                RaiseNewItemAdded();
                return true;
            }

            //Didnt find any items that match the specified item number
            RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, textManager.ItemNotFound()));
            RaisePlaySound(SoundType.BeepNegative);
            //raise item search complete
            RaiseItemSearched();

            return false;
        }

        protected void RaiseItemSearched()
        {
            // A null item in the arguments signals that the search has finished without a result.
            ItemSearch?.Invoke(this, new ItemSearchEventArgs(null));
        }

        public void RaiseShowMessage(ShowMessageEventArgs args)
        {
            ShowMessage?.Invoke(this, args);
        }

        /// <summary>
        /// Raises the play sound.
        /// </summary>
        /// <param name="soundType">Sound type.</param>
        protected void RaisePlaySound(SoundType soundType)
        {
            PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        public void RaiseNewItemAdded()
        {
            NewItemAdded?.Invoke(this, new EventArgs());
        }
    }
}
