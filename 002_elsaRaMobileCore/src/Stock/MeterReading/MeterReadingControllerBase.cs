namespace elsaRa.Mobile.Core.Stock.MeterReading
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.Common.Constants;
    using elsaRa.Mobile.Common.Resources;
    using elsaRa.Mobile.Core.Models;
    using elsaRa.Mobile.CommonData.Enums;
    using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
    using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

    /// <summary>
    /// Controller for the MeterReading option from the main menu.
    /// </summary>
    public abstract class MeterReadingControllerBase : IItemSearch
    {
        #region Properties
        /// <summary>
        /// Gets the Form State.  This allows form state marshalling.
        /// </summary>
        public MeterReadingFormState State { get; private set; }
        #endregion

        #region Fields
        /// <summary>
        /// The session object.
        /// </summary>
        protected Session session;
        /// <summary>
        /// The item lookup is specific to the product, chosen from the session settings.
        /// </summary>
        private readonly ItemHelper itemHelper;
        #endregion

        #region Events
        /// <summary>
        /// FormStateChanged Event. Raised when there is a change to the form.
        /// The form should remarshall the state to the controls.
        /// </summary>
        public event EventHandler FormStateChanged;
        
        /// <summary>
        /// Event raised when an item search is performed, and the item is not found.  This should raise the adcanced search dialog.
        /// </summary>
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        /// <summary>
        /// Event raised when a confirmation message needs to be displayed.
        /// </summary>
        public event EventHandler<ShowMessageEventArgs> ShowConfirmationMessage;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MeterReadingControllerBase"/> class.
        /// </summary>
        /// <param name="session">Session object.</param>
        public MeterReadingControllerBase(Session session)
        {
            this.session = session;
            this.itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the controller and form state.
        /// </summary>
        public void Initialize()
        {
            this.State = this.session.DBApp.LoadSingle<MeterReadingFormState>();
            // History is reloaded from the local table only. An empty ItemNo gives an empty list.
            this.State.History = this.LoadHistory(this.State.ItemNo);
        }

        /// <summary>
        /// Save the form state.
        /// </summary>
        public void SaveState()
        {
            // Save the cached form state data.
            this.session.DBApp.FlushSingle(this.State);
        }

        /// <summary>
        /// Init the load of an item, when the user clicks the GO button
        /// </summary>
        /// <param name="itemNo">Item Number (Search Text)</param>
        /// <param name="overrideConfiguredSearch">Override the configured search.</param>
        /// <returns>True if the item is found.</returns>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // Only active items at the session depot are found, unless overrideConfiguredSearch
            // lets the helper use other settings.
            var item = this.itemHelper.GetItem(
                itemNo,
                this.session.Depot,
                StockItemEnums.SearchActive.Active,
                StockItemEnums.SearchUnique.NoSearch,
                string.Empty, // Group
                StockItemEnums.SearchType.None,
                string.Empty,
                StockItemIdentifierEnum.ItemNo,
                string.Empty,
                false,
                overrideConfiguredSearch,
                false,
                false);
            bool result = false;
            if (item != null)
            {
                result = true;
                this.State.State = MeterReadingFormState.StateEnum.ItemLoaded;
                this.State.ItemNo = item.ItemNo;
                this.State.ItemDesc = item.Description;
                this.State.MeterOld = (double)item.Meter;
                // The new reading starts equal to the current reading, so a save with no edit
                // passes the check in the base ConfirmSave.
                this.State.MeterNew = (double)item.Meter;
                // This assumes MeterTotal is the usage since the last service. For example, a
                // meter of 1500 with a total of 200 gives 1300.
                this.State.MeterAtLastService = (double)item.Meter - item.MeterTotal;
                // Must run after ItemNo is set. It refreshes History before the form is redrawn.
                this.GetMeterReadingHistory(item.ItemNo);
                this.RaiseFormStateChanged();
            }
            else
            {
                this.RaiseShowAdvancedSearchItem(itemNo);
            }

            return result;
        }

        /// <summary>
        /// Raise the FormStateChanged Event
        /// </summary>
        public void RaiseFormStateChanged()
        {
            if (this.FormStateChanged != null)
            {
                this.FormStateChanged(this, new EventArgs());
            }
        }
        
        /// <summary>
        /// Reset the form state.
        /// </summary>
        public void Reset()
        {
            this.State = new MeterReadingFormState();
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Save the meter reading.  If not confirmed display a popup to confirm the save.
        /// </summary>
        /// <param name="confirmed">True if the user has confirmed the save.</param>
        public abstract void SaveMeterReading(bool confirmed);
        #endregion

        #region Protected Methods
        /// <summary>
        /// Display message to confirm if the user wishes to save.
        /// </summary>
        protected virtual void ConfirmSave()
        {
            // A lower reading raises an error message instead of a confirmation. Equal readings
            // are allowed.
            if (this.State.MeterNew < this.State.MeterOld)
            {
                string message = Strings.MeterReadingMustBeGreaterThanCurrentValue;
                this.RaiseShowConfirmationMessage(ShowMessageEventArgs.MessageType.Error, message);
            }
            else
            {
                string message = string.Format(Strings.MeterReadingConfirmation, this.State.MeterNew);
                this.RaiseShowConfirmationMessage(ShowMessageEventArgs.MessageType.Confirm, message);
            }
        }

        /// <summary>
        /// Raise the show confirmation message event.
        /// </summary>
        /// <param name="messageType">The message type.</param>
        /// <param name="message">Message to display.</param>
        protected void RaiseShowConfirmationMessage(ShowMessageEventArgs.MessageType messageType, string message)
        {
            if (this.ShowConfirmationMessage != null)
            {
                this.ShowConfirmationMessage(this, new ShowMessageEventArgs(messageType, string.Empty, message));
            }
        }

        /// <summary>
        /// Raise the advanced selection popup. Used when the item lookup fails.
        /// </summary>
        /// <param name="searchText">The text to search.</param>
        protected void RaiseShowAdvancedSearchItem(string searchText)
        {
            if (this.ShowAdvancedSearchItem != null)
            {
                // SearchFilter is always 1 for meter reading searches.
                this.ShowAdvancedSearchItem(this, new ShowAdvancedStockItemSearchEventArgs { SearchText = searchText, SearchFilter = 1 });
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Get the meter reading history from webservice call when device is online, delete existing history, recreate online version.
        /// </summary>
        /// <param name="itemNo">Item Number.</param>
        private void GetMeterReadingHistory(string itemNo)
        {
            // When offline, the history cached on the device is shown unchanged.
            if (this.session.Online)
            {
                var request = new Transaction(TransactionType.GetMeterReadingHistory);
                request.Parameters.Add(ParameterType.ItemNo, itemNo);
                var response = this.session.ExecuteTransaction(request);
                if (response.Success)
                {
                    // Delete the existing record.
                    this.DeleteMeterReadingHistory(itemNo);

                    // Add the new history records.
                    foreach (DataRow row in response.Data.Tables[TableNames.MeterReadingHistory].Rows)
                    {
                        var history = new MeterReadingHistory();
                        history.ItemNo = row["ItemNo"].ToString();
                        history.ReadingDate = Convert.ToDateTime(row["ReadDate"]);
                        history.MeterReading = row["Meter"].ConvertToDouble();
                        history.ContNo = row["ContNo"].ToString();
                        history.AccountNumber = row["Acct"].ToString();
                        history.AccountName = row["AccountName"].ToString();
                        if (this.session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.corporate)
                        {
                            // The source codes mean different things for each product, so the
                            // matching name lookup must be used.
                            history.Source = history.GetSourceNameCorporate(Convert.ToInt16(row["Source"]));
                        }
                        else
                        {
                            history.Source = history.GetSourceNameOffice(Convert.ToInt16(row["Source"]));
                        }

                        this.session.DBData.Save(history);
                    }
                }
            }

            // Reloads the history from the database, newest reading first.
            this.State.History = this.LoadHistory(itemNo);
        }

        private void DeleteMeterReadingHistory(string itemNo)
        {
            string sql = "Delete From MeterReadingHistory Where ItemNo = ?";
            this.session.DBData.ExecuteNonQuery(sql, itemNo);
        }

        private List<MeterReadingHistory> LoadHistory(string itemNo)
        {
            var history = new List<MeterReadingHistory>();
            if (!string.IsNullOrEmpty(itemNo))
            {
                // The history is sorted newest first by reading date.
                history = this.session.DBData.GetTable<MeterReadingHistory>().Where(m => m.ItemNo == itemNo).OrderByDescending(m => m.ReadingDate).ToList();
            }

            return history;
        }
        #endregion
    }
}
