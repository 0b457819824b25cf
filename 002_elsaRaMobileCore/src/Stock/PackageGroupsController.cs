/*
 * Drives the package group form as a small state machine held in State. SetMode chooses between
 * creating a group (NewGroup) and finding one (SearchForGroup); SaveNewGroup or
 * SearchForPackageGroup then move to SearchForItem, a found item moves to EditItem, and SaveItem
 * or RevertState steps back. Each add or remove is written to the local DBData table and also
 * passed to session.SaveTransaction as a transaction. Every change ends by raising
 * FormStateChanged so the form re-reads State. Initialize must run before any method that reads
 * State, and SaveState persists it for the next Initialize.
 */
namespace elsaRa.Mobile.Core.Stock
{
    using System;
    using System.Linq;
    using elsaRa.Mobile.Common.Resources;
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.AppBusinessServices.Models;
    using elsaRa.Mobile.Core.Helpers;
    using elsaRa.Mobile.CommonData.Enums;
    using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
    using elsaRa.Mobile.CommonData.Utilities;
    using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

    /// <summary>
    /// Controller for PackageGroup Forms.
    /// </summary>
    public class PackageGroupsController : IItemSearch
    {
        #region Properties
        /// <summary>
        /// Gets the state.
        /// </summary>
        public PackageGroupsFormState State { get; private set; }
        #endregion
        #region Fields
        /// <summary>
        /// These values are the indexes of the array from GetModeDescriptions: 0 is Strings.New and
        /// 1 is Strings.Existing. SetMode treats any value other than ModeNew as existing.
        /// </summary>
        private const int ModeNew = 0;
        private const int ModeExisting = 1;
        private Session session;
        private PackageGroupHelper packageGroupHelper;
        private ItemHelper itemHelper;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageGroupsController"/> class.
        /// </summary>
        /// <param name="session">Session.</param>
        public PackageGroupsController(Session session)
        {
            this.session = session;
            this.packageGroupHelper = new PackageGroupHelper(this.session);
            this.itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
        }
        #endregion
        #region Events
        /// <summary>
        /// Form state changed event
        /// </summary>
        public event EventHandler FormStateChanged;

        /// <summary>
        /// Event raised when an item search is performed, and the item is not found.  This should raise the adcanced search dialog.
        /// </summary>
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
               
        /// <summary>
        /// Event raised when a warning needs to be displayed.
        /// </summary>
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        #endregion

        /// <summary>
        /// Initialize form.
        /// </summary>
        public void Initialize()
        {
            // State stays null until this runs or Reset is called. Group and Item are marked
            // [Ignore] in the form state, so they are not stored with it and are rebuilt below
            // from the saved GroupCode and ItemNo.
            this.State = this.session.DBApp.LoadSingle<PackageGroupsFormState>();
            if (!string.IsNullOrEmpty(this.State.GroupCode))
            {
                this.State.Group = this.packageGroupHelper.GetPackageGroup(this.State.GroupCode, true);
            }

            if (!string.IsNullOrEmpty(this.State.ItemNo))
            {
                // Restores the item from the local database by its stored number. An empty ItemNo
                // leaves Item null, and CheckChangeGroup treats that as no group change.
                this.State.Item = this.itemHelper.LoadItemFromDb(
                    this.State.ItemNo,
                    StockItemEnums.SearchActive.NoSearch,
                    StockItemEnums.SearchUnique.NoSearch,
                    string.Empty,
                    StockItemEnums.SearchType.None,
                    string.Empty,
                    StockItemIdentifierEnum.ItemNo,
                    string.Empty,
                    false,
                    false,
                    false);
            }
        }

        /// <summary>
        /// Save the form state.
        /// </summary>
        public void SaveState()
        {
            this.session.DBApp.FlushSingle(this.State);
        }

        /// <summary>
        /// Search for item.
        /// </summary>
        /// <param name="itemNo">Item Number.</param>
        /// <param name="overrideConfiguredSearch">Override search settings.</param>
        /// <returns>Always false.</returns>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // Nothing sets this to true, so callers always receive false; the outcome is read from
            // State after FormStateChanged.
            bool result = false;

            var item = this.itemHelper.GetItem(itemNo, StockItemIdentifierEnum.ItemNo, false);
            // State.Group must already be set by SearchForPackageGroup, SaveNewGroup or
            // Initialize, because the duplicate check reads Group.Items.
            if (item != null)
            {
                // Check if the item search string already exists in group
                var groupItemExists = this.State.Group.Items.Where(x => x.ItemNo == itemNo).Any();

                // The duplicate check compares the typed text with each group item's ItemNo. A
                // match shows the ItemAlreadyInGroup warning and clears the search box without
                // changing the state.
                if (!groupItemExists)
                {
                    // Search was ok. Go to EditItem state.
                    this.State.ItemSearchText = item.ItemNo;
                    this.State.State = PackageGroupsFormState.StateEnum.EditItem;
                    // Quantity is kept as text; SaveItem converts it with ConvertToDouble, so
                    // "1.00" becomes 1.0.
                    this.State.Quantity = "1.00";
                    this.State.ItemNo = item.ItemNo;
                    this.State.Item = item;
                }
                else
                {
                    this.RaiseShowMessage(Strings.ItemAlreadyInGroup);
                    this.State.ItemSearchText = string.Empty;
                }
            }
            else
            {
                // An unknown item raises the advanced search with the typed text and clears the
                // box, so the form can offer a list instead.
                this.RaiseShowAdvancedSearch(itemNo);
                this.State.ItemSearchText = string.Empty;
            }

            // Raised on every outcome, including failures, so the cleared search text is shown
            // too.
            this.RaiseFormStateChanged();
            return result;
        }

        /// <summary>
        /// Raise form the state changed.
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
            this.State = new PackageGroupsFormState();
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Search for package group item.
        /// </summary>
        /// <param name="searchText">Search string.</param>
        /// <returns>Always false.</returns>
        public bool SearchForPackageGroup(string searchText)
        {
            bool result = false;
            var group = this.packageGroupHelper.GetPackageGroup(searchText, false);
            if (group != null)
            {
                // Search was ok, populate the group values.
                this.State.State = PackageGroupsFormState.StateEnum.SearchForItem;
                // The box is overwritten with the group's own code, so it shows the stored code
                // rather than the user's typing.
                this.State.GroupSearchText = group.Code;
                this.State.Group = group;
                this.State.GroupCode = group.Code;
            }
            else
            {
                this.State.GroupSearchText = string.Empty;
                this.RaiseShowMessage(Strings.GroupNotFound);
            }

            this.RaiseFormStateChanged();
            return result;
        }

        /// <summary>
        /// Return the items in the group.
        /// </summary>
        /// <returns>List of package group items.</returns>
        public System.Collections.Generic.List<PackageGroupItem> GetItems()
        {
            // This relies on the order of StateEnum. NewGroup (0) and SearchForGroup (1) sort
            // below SearchForItem (2) and get an empty list. SearchForItem and EditItem return the
            // live Group.Items list, so changes the caller makes to it change the state.
            // Reordering the enum would change this check.
            if (this.State.State < PackageGroupsFormState.StateEnum.SearchForItem)
            {
                return new System.Collections.Generic.List<PackageGroupItem>();
            }

            return this.State.Group.Items;
        }

        /// <summary>
        /// Remove an item from database and query stack.
        /// </summary>
        /// <param name="item">PackageGroupItem to remove.</param>
        public void RemoveItem(PackageGroupItem item)
        {
            // The item is removed from the in-memory list and the local table. The transaction
            // carries the record id given in SaveItem, plus the user, item number and group code.
            this.State.Group.Items.Remove(item);
            this.session.DBData.Delete(item);
            var request = new Transaction(TransactionType.RemoveFromPackageGroup);
            request.Parameters.Add(ParameterType.ElsaRaRecId, item.InspRecId);
            request.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
            request.Parameters.Add(ParameterType.ItemNo, item.ItemNo);
            request.Parameters.Add(ParameterType.GroupCode, item.Code);
            this.session.SaveTransaction(request);
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Revert back the form state.
        /// </summary>
        /// <returns>True if called on SearchForGroup.</returns>
        public bool RevertState()
        {
            // Returns true only from NewGroup or SearchForGroup, the first screen, telling the
            // caller the form can close.
            bool result = false;

            // EditItem steps back to SearchForItem and keeps the group. SearchForItem goes back to
            // a fresh state whose State defaults to NewGroup and whose Mode defaults to 0.
            if (this.State.State == PackageGroupsFormState.StateEnum.EditItem)
            {
                this.State.ItemSearchText = string.Empty;
                this.State.NewGroup = string.Empty;
                this.State.State = PackageGroupsFormState.StateEnum.SearchForItem;
            }
            else if (this.State.State == PackageGroupsFormState.StateEnum.SearchForItem)
            {
                this.Reset();
            }
            else
            {
                result = true;
                this.Reset();
            }

            // After Reset this is the second FormStateChanged, because Reset already raised one.
            this.RaiseFormStateChanged();
            return result;
        }

        /// <summary>
        /// Save the item in the form state.
        /// </summary>
        public void SaveItem()
        {
            var item = new PackageGroupItem();
            // The record id comes from Support.GetDummyRecId for the product type. It is sent with
            // AddToPackageGroup and stored on the item, so RemoveItem can send the same id.
            item.InspRecId = Support.GetDummyRecId(this.session.AppSettings.ProductType);
            item.Code = this.State.Group.Code;
            item.ItemNo = this.State.Item.ItemNo;
            item.ItemDesc = this.State.Item.Description;
            item.GrpCode = this.State.Item.GrpCode;
            item.Quantity = this.State.Quantity.ConvertToDouble();
            item.Unique = this.State.Item.Unique;
            item.GrpCode = this.State.Item.GrpCode;

            // The item is saved locally and added to the open group before the transaction is
            // built, so GetItems lists it at once.
            this.session.DBData.Save(item);
            this.State.Group.Items.Add(item);

            var request = new Transaction(TransactionType.AddToPackageGroup);
            request.Parameters.Add(ParameterType.ElsaRaRecId, item.InspRecId);
            request.Parameters.Add(ParameterType.GroupCode, item.Code);
            request.Parameters.Add(ParameterType.ItemNo, item.ItemNo);
            request.Parameters.Add(ParameterType.Qty, item.Quantity);
            request.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
            request.Parameters.Add(ParameterType.Depot, this.session.Depot);
            this.session.SaveTransaction(request);

            // Returns to SearchForItem with an empty box, so the next item can be added to the
            // same group.
            this.State.State = PackageGroupsFormState.StateEnum.SearchForItem;
            this.State.ItemSearchText = string.Empty;
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Save the new group.
        /// </summary>
        public void SaveNewGroup()
        {
            // ValidateNewGroup has already shown its warning, so a failed check just returns and
            // leaves the state as it was.
            if (!this.ValidateNewGroup())
            {
                return;
            }

            var group = new PackageGroup();
            group.Code = this.State.NewGroup;
            this.session.DBData.Save(group);
            var request = new Transaction(TransactionType.CreatePackageGroup);
            request.Parameters.Add(ParameterType.GroupCode, group.Code);
            // Permanent and Location go only into the CreatePackageGroup transaction; the local
            // PackageGroup keeps just the code.
            request.Parameters.Add(ParameterType.Permanent, this.State.Permanent);
            request.Parameters.Add(ParameterType.Location, this.State.Location);
            this.session.SaveTransaction(request);

            // This ends in the same state as a successful SearchForPackageGroup, so item search
            // can start straight away.
            this.State.State = PackageGroupsFormState.StateEnum.SearchForItem;
            this.State.GroupSearchText = group.Code;
            this.State.Group = group;
            this.State.GroupCode = group.Code;
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Check if item has a group change.
        /// </summary>
        /// <returns>True if item is unique and has an existing package group.</returns>
        public bool CheckChangeGroup()
        {
            bool result = false;
            // True only when an item is loaded, is unique and already names a package group.
            // Non-unique items never report a group change.
            if (this.State.Item != null && this.State.Item.Unique && !string.IsNullOrEmpty(this.State.Item.PackageGroup))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Return the Mode descriptions.
        /// </summary>
        /// <returns>mode descriptons string array.</returns>
        public string[] GetModeDescriptions()
        {
            return new string[] { Strings.New, Strings.Existing };
        }

        /// <summary>
        /// Set the controller mode.
        /// </summary>
        /// <param name="mode">Set the mode.</param>
        public void SetMode(int mode)
        {
            // 0 maps to NewGroup; 1, or any other number, maps to SearchForGroup.
            this.State.Mode = mode;
            if (this.State.Mode == ModeNew)
            {
                this.State.State = PackageGroupsFormState.StateEnum.NewGroup;
            }
            else
            {
                this.State.State = PackageGroupsFormState.StateEnum.SearchForGroup;
            }

            this.RaiseFormStateChanged();
        }
        #region Private Methods
        private void RaiseShowAdvancedSearch(string searchText)
        {
            if (this.ShowAdvancedSearchItem != null)
            {
                // Unlike some other item searches, no SearchFilter is set here, so it keeps its
                // default.
                var e = new ShowAdvancedStockItemSearchEventArgs { SearchText = searchText };
                this.ShowAdvancedSearchItem(this, e);
            }
        }

        private bool ValidateNewGroup()
        {
            // A null or empty code is rejected first, so GetPackageGroup is never called with
            // empty text. A code that already exists is rejected next with EntityAlreadyExists.
            if (string.IsNullOrEmpty(this.State.NewGroup))
            {
                var message = string.Format(Strings.EntityRequired, Strings.Group);
                this.RaiseShowMessage(message);
                return false;
            }

            var checkGroup = this.packageGroupHelper.GetPackageGroup(this.State.NewGroup, false);
            if (checkGroup != null)
            {
                var message = string.Format(Strings.EntityAlreadyExists, Strings.Group);
                this.RaiseShowMessage(message);
                return false;
            }

            return true;
        }

        private void RaiseShowMessage(string message)
        {
            if (this.ShowMessage != null)
            {
                // Every message this controller raises, errors included, is sent as a Warning.
                this.ShowMessage(this, new ShowMessageEventArgs(ShowMessageEventArgs.MessageType.Warning, string.Empty, message));
            }
        }
        #endregion
    }
}
