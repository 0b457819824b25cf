/*
 * Runs the editing session for one off-hire item's quantities, meter reading, notes and damage
 * records. State is an OffHireQuantitiesFormState. Initialize restores it from the local database
 * and SaveState writes it back, so a form can be left and reopened; LoadItem replaces it with
 * fresh values from an item that a subclass loads. SaveItem copies the state back onto the item,
 * validates it, saves it, lets the subclass off-hire its accessories, rewrites the item's damage
 * rows and resets the state. Damage is kept either as a list of described entries with photos or
 * as one free-text description and image, depending on whether damage descriptions are configured.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Quantities
{
    public abstract class OffHireQuantitiesControllerBase
    {
        /// <summary>
        /// Supplies the local database (DBApp) and the system and mobile options; every
        /// settings-derived property reads them again on each access.
        /// </summary>
        public IAppServices session;
        protected OffHireItemHelper offHireItemHelper;
        protected IOffHireTextManager textManager;
        protected IImageLoader imageLoader;
        public event EventHandler FormStateChanged;
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        /// <summary>
        /// Initialize, Reset and LoadItem replace this object, so a reference held across those
        /// calls points at a discarded state.
        /// </summary>
        public OffHireQuantitiesFormState State { get; private set; }
        public string ParentStateKey { get; set; }

        /// <summary>
        /// Derived from settings
        /// </summary>
        public bool LiveOffHire => this.session.MobileSystemOptions.LiveOffHire;

        /// <summary>
        /// Derived from settings
        /// </summary>
        public bool DisableLostDamaged => this.session.IsCorporate && this.session.SystemOptions.DisableLostAndDamagedAtOffHire;

        /// <summary>
        /// When no item is loaded, the right side is null and the lifted comparison yields false.
        /// </summary>
        public bool IsItemMeterLessThanInitial => this.State.Meter < this.State?.Item?.InitialMeterReading;

        /// <summary>
        /// Derived from settings
        /// </summary>
        public bool SalesQuantityAsSold => this.session.SystemOptions.OHSaleItemsAsSoldNotReturned && (this.State?.Item?.Type == ContractItem.TypeEnum.Sales || (this.State?.Item?.IsSale ?? false));

        public bool HasMeterReadingChanged()
        {
            // With no item loaded, this reports no change.
            if (State.Item == null)
                return false;
            // Returns true only when the meter differs from the initial reading on a metered item.
            return State.Meter != State.Item.InitialMeterReading && State.Item.Metered;
        }

        /// <summary>
        /// A missing helper throws at once; session and parentStateKey are stored without a check.
        /// </summary>
        public OffHireQuantitiesControllerBase(IAppServices session, OffHireItemHelper offHireItemHelper, IOffHireTextManager textManager, IImageLoader imageLoader, string parentStateKey)
        {
            this.session = session;
            this.offHireItemHelper = offHireItemHelper ?? throw new NullReferenceException(nameof(offHireItemHelper));
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            this.imageLoader = imageLoader ?? throw new NullReferenceException(nameof(imageLoader));

            ParentStateKey = parentStateKey;
        }

        /// <summary>
        /// These restrictions apply only to corporate sessions; for any other session they are
        /// false whatever the options say.
        /// </summary>
        public bool DisableLost => this.session.IsCorporate && this.session.SystemOptions.DisableLostAtOffHire;
        public bool DisableDamaged => this.session.IsCorporate && this.session.SystemOptions.DisableDamagedAtOffHire;
        public bool OverrideDamageAdmin => this.session.IsCorporate && this.session.MobileSystemOptions.OverrideDamageAdmin;

        /// <summary>
        /// Any exception while restoring, such as a stored ItemKey whose item no longer loads,
        /// leaves an empty state instead of propagating.
        /// </summary>
        public void Initialize()
        {
            try
            {
                State = session.DBApp.LoadSingle<OffHireQuantitiesFormState>();
                // Damage is marked [Ignore] on the state row, so it is loaded from its own table.
                State.Damage = session.DBApp.LoadAll<OffHireQuantitiesFormStateDamage>();
                if (State.ItemKey != null)
                {
                    State.Item = LoadItemModel(State.ItemKey);
                }
            }
            catch
            {
                State = new OffHireQuantitiesFormState();
            }
        }

        protected abstract OffHireItem LoadItemModel(string itemKey);
        /// <summary>
        /// Writes the state row and the damage list separately, mirroring Initialize; Item is not
        /// stored, and Initialize reloads it from ItemKey.
        /// </summary>
        public void SaveState()
        {
            session.DBApp.FlushSingle(State);
            session.DBApp.Flush(State.Damage);
        }

        public void Reset()
        {
            State = new OffHireQuantitiesFormState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Starts from a fresh state so nothing from a previous item carries over, and returns
        /// false when LoadItemModel yields null.
        /// </summary>
        public bool LoadItem(string itemKey)
        {
            State = new OffHireQuantitiesFormState();

            OffHireItem itemOffHire = this.LoadItemModel(itemKey);
            if (itemOffHire == null) return false;

            State.Item = itemOffHire;
            State.ItemKey = itemKey;
            State.Unchecked = itemOffHire.Unchecked;
            State.BeyondRepair = itemOffHire.BeyondRepair;
            State.QuantityOK = itemOffHire.QuantityOK;
            State.QuantityDamaged = itemOffHire.QuantityDamaged;
            State.QuantityLost = itemOffHire.QuantityLost;
            State.Meter = itemOffHire.Meter;
            State.Metered = itemOffHire.Metered;
            State.DaysUnavail = itemOffHire.DaysUnavail;
            // Subclass accessory lookups read State.Item, so this must follow the assignment of
            // Item.
            State.Accessories = this.LoadItemAccessories();
            // Keeps a snapshot that SaveItem uses to put the on-site quantity back.
            State.Item.OriginalQuantityOnSite = State.Item.QuantityOnSite;
            // Example: with 10 on site and 7 OK, and both the option and the item's sold flag set,
            // QuantitySold is 3; otherwise it is 0.
            State.QuantitySold = this.SalesQuantityAsSold && itemOffHire.SalesItemsSold ? (State.Item.QuantityOnSite - State.QuantityOK) : 0.0D;

            // In description mode every stored damage row for the item becomes a list entry;
            // otherwise only one text and image are kept.
            if (this.CheckDamageDescriptionsInUse())
            {
                foreach (OffhireItemDamage itemDamage in this.session.DBApp.GetTable<OffhireItemDamage>().Where(x => x.ItemKey == State.ItemKey))
                {
                    State.Damage.Add(new OffHireQuantitiesFormStateDamage(itemDamage));
                }
            }
            else
            {
                // Only the first matching row is used; without one, the item's own Damage text
                // fills the field.
                OffhireItemDamage itemDamage = this.session.DBApp.GetTable<OffhireItemDamage>().FirstOrDefault(x => x.ItemKey == State.ItemKey);
                if (itemDamage != null)
                {
                    State.DamageText = itemDamage.Description;
                    State.DamageImage = itemDamage.Filename;
                }
                else
                {
                    State.DamageText = itemOffHire.Damage;
                }
            }

            return true;
        }

        /// <summary>
        /// Derived from settings
        /// </summary>
        public bool CheckDamageDescriptionsInUse()
        {
            return !string.IsNullOrEmpty(this.session.MobileSystemOptions.DamageDescriptions);
        }

        /// <summary>
        /// Splits on CR and LF as separate characters and drops empty entries, so "A\r\nB\n\nC"
        /// gives A, B and C.
        /// </summary>
        public string[] GetDamageDescriptions()
        {
            List<string> damageDescriptions = new List<string>();
            string damageDescriptionsCsv = this.session.MobileSystemOptions.DamageDescriptions;
            if (!string.IsNullOrEmpty(damageDescriptionsCsv))
            {
                damageDescriptions.AddRange(damageDescriptionsCsv.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            }

            return damageDescriptions.ToArray();
        }

        public void AddDamage(string damage)
        {
            // An empty description only raises a warning; the state and listeners are left
            // untouched.
            if (string.IsNullOrEmpty(damage))
            {
                this.RaiseShowMessage(string.Format(this.textManager.EntityRequired(), this.textManager.Damage()));
                return;
            }

            this.State.Damage.Add(new OffHireQuantitiesFormStateDamage(damage));
            RaiseFormStateChanged();
        }

        public void AddDamageImage(string key, string filename)
        {
            // A key with no matching entry is ignored and no change event is raised.
            OffHireQuantitiesFormStateDamage damage = this.State.Damage.FirstOrDefault(x => x.Key == key);
            if (damage != null)
            {
                damage.Filename = filename;
                this.RaiseFormStateChanged();
            }
        }

        public void DeleteDamage(OffHireQuantitiesFormStateDamage damage)
        {
            // The change event is raised even when the entry was not in the list.
            this.State.Damage.Remove(damage);
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Writes straight onto State.Item, so the item object is already changed when validation
        /// fails and null is returned, but nothing is saved to the database.
        /// </summary>
        public OffHireItem SaveItem()
        {
            OffHireItem itemOffHire = State.Item;
            itemOffHire.Unchecked = State.Unchecked;
            itemOffHire.QuantityOK = State.QuantityOK;
            itemOffHire.QuantityDamaged = State.QuantityDamaged;
            itemOffHire.QuantityLost = State.QuantityLost;
            itemOffHire.DaysUnavail = State.DaysUnavail;
            itemOffHire.Notes = State.Notes;
            itemOffHire.BeyondRepair = State.BeyondRepair;

            // The meter goes through the helper rather than a direct assignment.
            this.offHireItemHelper.SetMeterReading(itemOffHire, false, State.Meter);

            itemOffHire.TransactionQuantityOK = itemOffHire.QuantityOK;
            itemOffHire.TransactionQuantityDamaged = itemOffHire.QuantityDamaged;
            itemOffHire.TransactionQuantityLost = itemOffHire.QuantityLost;

            // Runs after the copy so the helper checks the edited values, not the loaded ones.
            string result = Validate();
            if (result != string.Empty)
            {
                RaiseShowMessage(result);
                return null;
            }

            // Restores the on-site quantity captured in LoadItem when it has changed since, unless
            // that snapshot is 0 or less; for example, snapshot 5 and current 3 gives 5.
            if (itemOffHire.QuantityOnSite != itemOffHire.OriginalQuantityOnSite && itemOffHire.OriginalQuantityOnSite > 0.0D)
            {
                itemOffHire.QuantityOnSite = itemOffHire.OriginalQuantityOnSite;
            }

            itemOffHire.QuantitySold = State.QuantitySold;
            itemOffHire.SalesItemsSold = State.SalesItemSold;

            // Must run before the save so the rebuilt damage charges are stored with the item.
            RestoreDamageImages();

            session.DBApp.Save(State.Item);

            // Accessories are processed only after the parent row is saved.
            OffhireAccessories(State.Item);

            SaveDamageItems();

            // Clears the form and notifies listeners; the returned item object stays usable by the
            // caller.
            Reset();

            return itemOffHire;
        }

        /// <summary>
        /// Passes each serialized damage charge through DamageRegistrationImageHelper.GetPhotos and
        /// stores the results; when nothing was serialized, the item ends up with an empty JSON
        /// array "[]".
        /// </summary>
        private void RestoreDamageImages()
        {
            List<InsertDamageChargesParameters> damageCharges = new List<InsertDamageChargesParameters>();

            if (!string.IsNullOrEmpty(State.Item.SerializedDamageAdminDamages))
            {
                damageCharges = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InsertDamageChargesParameters>>(State.Item.SerializedDamageAdminDamages);
            }

            List<InsertDamageChargesParameters> updatedDamageCharges = new List<InsertDamageChargesParameters>();

            foreach (InsertDamageChargesParameters damageCharge in damageCharges)
            {
                InsertDamageChargesParameters updatedDamageCharge = DamageRegistrationImageHelper.GetPhotos(damageCharge, session, imageLoader);
                updatedDamageCharges.Add(updatedDamageCharge);
            }

            State.Item.SerializedDamageAdminDamages = Newtonsoft.Json.JsonConvert.SerializeObject(updatedDamageCharges);
        }

        /// <summary>
        /// Returns an empty string on success. The item helper's message wins first; in description
        /// mode the first damage entry without a photo produces a message naming its description.
        /// </summary>
        private string Validate()
        {
            string result = offHireItemHelper.Validate(State.Item, session);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            if (CheckDamageDescriptionsInUse())
            {
                OffHireQuantitiesFormStateDamage damage = State.Damage.FirstOrDefault(x => string.IsNullOrEmpty(x.Filename));
                if (damage != null)
                {
                    return string.Format(textManager.PhotosRequired(), damage.Description);
                }
            }

            return string.Empty;
        }

        protected abstract List<AccessoryListItem> LoadItemAccessories();
        protected abstract void OffhireAccessories(OffHireItem parent);

        /// <summary>
        /// Deletes every stored damage row for the item, then inserts the current ones. In
        /// single-text mode exactly one row is written, even when both text and image are empty.
        /// </summary>
        private void SaveDamageItems()
        {
            TableQuery<OffhireItemDamage> table = this.session.DBApp.GetTable<OffhireItemDamage>().Where(x => x.ItemKey == State.ItemKey);
            this.session.DBApp.DeleteCollection(table);

            if (CheckDamageDescriptionsInUse())
            {
                foreach (OffHireQuantitiesFormStateDamage damage in State.Damage)
                {
                    OffhireItemDamage itemDamage = new OffhireItemDamage(State.ItemKey, damage);
                    this.session.DBApp.Save(itemDamage);
                }
            }
            else
            {
                OffhireItemDamage itemDamage = new OffhireItemDamage();
                itemDamage.ItemKey = State.ItemKey;
                itemDamage.Description = State.DamageText;
                itemDamage.Filename = State.DamageImage;
                session.DBApp.Save(itemDamage);
            }
        }

        /// <summary>
        /// Every message goes out as a warning with an empty string as its second argument.
        /// </summary>
        private void RaiseShowMessage(string message)
        {
            ShowMessage?.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message));
        }

        /// <summary>
        /// Public so callers can announce state edits they made directly on State.
        /// </summary>
        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }
    }
}
