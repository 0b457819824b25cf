/*
 * Keeps the list of unconfirmed fuel items for the current depot and lets an item number select
 * one of them. The constructor fetches the list at once. When offline, or when the transaction
 * fails or returns no data, the list is empty. SearchForItem looks only in that cached list. A hit
 * sets SelectedItem and raises ItemSelected; a miss raises a warning message, a negative beep and
 * an ItemSearch event, in that order. Each event is raised only when it has subscribers.
 */
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.AppBusinessServices.Stock.Helpers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Stock.FuelManagement
{
    public class UnconfirmedFuelController : GalaSoft.MvvmLight.ViewModelBase, IMVVMController, IItemSearch
    {
        protected IOffHireTextManager textManager;

        public event System.EventHandler FormStateChanged;

        public event System.EventHandler<PlaySoundEventArgs> PlaySound;

        public event System.EventHandler<ItemSearchEventArgs> ItemSearch;

        public event System.EventHandler<ShowMessageEventArgs> ShowMessage;

        public event System.EventHandler ItemSelected;

        /// <summary>
        /// Starts empty and is replaced as a whole by GetAllUnconfirmedFuelItems.
        /// </summary>
        public List<StockFuelUnconfirmedItems> FuelItems { get; set; } = new List<StockFuelUnconfirmedItems>();

        /// <summary>
        /// Holds an empty item, not null, until a search succeeds.
        /// </summary>
        public StockFuelUnconfirmedItems SelectedItem { get; set; } = new StockFuelUnconfirmedItems();
        
        public IAppServices Session { get; set; }
        
        public UnconfirmedFuelController(IAppServices session, UnconfirmedFuelControllerParameters parameters)
        {
            this.Session = session ?? throw new NullReferenceException("session"); ;
            textManager = parameters.TextManager;

            // Runs during construction, before any handler can be attached, and relies on Session
            // being set just above.
            GetAllUnconfirmedFuelItems();
        }

        /// <summary>
        /// Empty; all loading happens in the constructor.
        /// </summary>
        public void Initialise()
        {

        }

        public void GetAllUnconfirmedFuelItems()
        {
            List<StockFuelUnconfirmedItems> fuelItems = new List<StockFuelUnconfirmedItems>();
            if (this.Session.Online)
            {
                var transactionParameters = new FuelManagementParameters()
                {
                    Depot = Session.Depot,
                    LangID = Session.Userlicence.LanguageId
                };

                // Sends the depot and the user's language ID. A null, failed or empty result
                // leaves fuelItems as the empty list created above.
                var transactionResult = this.Session.ExecuteTransaction(TransactionType.GetStockFuelUnconfirmedItems, transactionParameters);
                if (transactionResult != null)
                {
                    if (transactionResult.Success && !string.IsNullOrWhiteSpace(transactionResult.DataString))
                    {
                        //If the transaction succeded and has a datastring then try to deserialize the results into the fuel items list. 
                        fuelItems = JsonConvert.DeserializeObject<List<StockFuelUnconfirmedItems>>(transactionResult.DataString);
                    }
                }
            }
            // Assigned whatever the outcome, so an offline or failed refresh replaces any earlier
            // list with an empty one.
            FuelItems = fuelItems;
        }

        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // Exact, case-sensitive match on ItemNo; Find returns the first match in list order.
            StockFuelUnconfirmedItems item = FuelItems.Find(x => x.ItemNo == itemNo);
            if (item != null)
            {
                SelectedItem = item;
                this.RaiseItemSelected();
                return true;
            }
            else
            {
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, textManager.ItemNotFound()));
                RaisePlaySound(SoundType.BeepNegative);
                // The ItemSearch event is built with null passed to ItemSearchEventArgs.
                RaiseItemSearched();
                return false;
            }
        }

        protected void RaiseItemSearched()
        {
            this.ItemSearch?.Invoke(this, new ItemSearchEventArgs(null));
        }

        public void RaiseShowMessage(ShowMessageEventArgs args)
        {
            this.ShowMessage?.Invoke(this, args);
        }

        protected void RaisePlaySound(SoundType soundType)
        {
            this.PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        public void RaiseItemSelected()
        {
            this.ItemSelected?.Invoke(this, new System.EventArgs());
        }
    }
}
