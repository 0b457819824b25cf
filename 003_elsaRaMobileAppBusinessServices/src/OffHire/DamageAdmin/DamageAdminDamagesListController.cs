/*
 * Keeps an editable list of damage records for one off-hire item, fed by JSON strings from
 * callers. New damages are deserialised, given their photos through the image helper and appended.
 * Amendments are matched by InternalID and copied field by field into the existing entry. State
 * must first be set by ReloadFromState or Reset, since the list methods use it without a null
 * check. SaveState stores the whole state as JSON inside its own TemporaryState field before
 * flushing it, and ReloadFromState rebuilds the state from that JSON.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin
{
    /// <summary>
    /// Controls a list of damages.
    /// </summary>
    public class DamageAdminDamagesListController : IMVVMController
    {
        private IAppServices session;
        protected readonly IImageLoader imageLoader;

        /// <summary>
        /// Initialises a new instance of the <see cref="DamageAdminDamagesListController"/> class.
        /// </summary>
        /// <param name="session">The current session.</param>
        public DamageAdminDamagesListController(IAppServices session, string itemNumber, string itemDescription, string acctNo, string acctName, string contract, IImageLoader imageLoader, decimal quantity)
        {
            // Every string except itemDescription is required and throws ArgumentNullException
            // when null; quantity is stored unchanged.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.imageLoader = imageLoader ?? throw new ArgumentNullException(nameof(imageLoader));
            this.ItemNumber = itemNumber ?? throw new ArgumentNullException(nameof(itemNumber));
            this.AcctNo = acctNo ?? throw new ArgumentNullException(nameof(acctNo));
            this.Quantity = quantity;
            this.AcctName = acctName ?? throw new ArgumentNullException(nameof(acctName));
            this.Contract = contract ?? throw new ArgumentNullException(nameof(contract));
            this.ItemDescription = itemDescription;
        }

        /// <summary>
        /// The current Damage list model state.
        /// </summary>
        public DamageAdminDamageListState State { get; set; }

        [Ignore]
        public string ItemNumber { get; set; }

        [Ignore]
        public string ItemDescription { get; set; }

        [Ignore]
        public string AcctNo { get; set; }

        [Ignore]
        public string AcctName { get; set; }

        [Ignore]
        public string Contract { get; set; }

        [Ignore]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Initialise the controller.
        /// </summary>
        public void Initialise()
        {
            
        }

        /// <summary>
        /// Amends the specified damage.
        /// </summary>
        /// <param name="serializedDamage">The serialised damage.</param>
        /// <exception>Thrown if the damage cannot be deserialised.</exception>
        public void AmendDamage(string serializedDamage)
        {
            // A JSON null literal deserialises to null, and the call then does nothing; malformed
            // JSON throws from the deserialiser.
            var damage = JsonConvert.DeserializeObject<InsertDamageChargesParameters>(serializedDamage);

            if (damage != null)
            {
                // If several entries share the InternalID, only the first is updated; when none
                // matches, the amendment is dropped without error.
                var damageFromList = State.Damages
                    .Where(a => a.InternalID == damage.InternalID)
                    .FirstOrDefault();

                if (damageFromList != null)
                {
                    // Fields are copied onto the existing object rather than replacing it, so its
                    // place in the list is kept; InternalID and any property not listed here keep
                    // their old values.
                    damageFromList.IntMemo = damage.IntMemo;
                    damageFromList.Misc = damage.Misc;
                    damageFromList.Code = damage.Code;
                    damageFromList.Acct = damage.Acct;
                    damageFromList.AcctName = damage.AcctName;
                    damageFromList.ContNo = damage.ContNo;
                    damageFromList.Date = damage.Date;
                    damageFromList.Depot = damage.Depot;
                    damageFromList.Images = damage.Images;
                    damageFromList.ItemNumber = damage.ItemNumber;
                    damageFromList.Memo = damage.Memo;
                    damageFromList.Name = damage.Name;
                    damageFromList.ParId = damage.ParId;
                    damageFromList.Quantity = damage.Quantity;
                    damageFromList.ReadyForInv = damage.ReadyForInv;
                }
            }
        }

        /// <summary>
        /// Adds the new damage to list.
        /// </summary>
        /// <param name="serializedDamage">The serialised damage.</param>
        /// <exception>Thrown if the damage cannot be deserialised.</exception>
        public void AddNewDamageToList(string serializedDamage)
        {
            var damage = JsonConvert.DeserializeObject<InsertDamageChargesParameters>(serializedDamage);

            if (damage != null)
            {
                // The object returned by the helper, not the deserialised one, is what goes into
                // the list.
                damage = DamageRegistrationImageHelper.GetPhotos(damage, session, imageLoader);

                this.State.Damages.Add(damage);
            }
        }

        /// <summary>
        /// Saves the state.
        /// </summary>
        public void SaveState()
        {
            // Clearing TemporaryState first keeps the previous snapshot out of the new JSON. The
            // snapshot is then stored on the same object, so the database row carries the Damages
            // list, which SQLite does not map.
            this.State.TemporaryState = null;
            var stateToSave = JsonConvert.SerializeObject(State);
            this.State.TemporaryState = stateToSave;
            this.session.DBApp.FlushSingle(State);
        }

        /// <summary>
        /// Resets the state.
        /// </summary>
        public void Reset()
        {
            // Reset persists at once, so the stored row no longer holds the old damages.
            State = new DamageAdminDamageListState();
            SaveState();
        }

        /// <summary>
        /// Reloads from state.
        /// </summary>
        public void ReloadFromState()
        {
            var state = this.session.DBApp.LoadSingle<DamageAdminDamageListState>();

            // A stored snapshot takes priority because only it holds the Damages list;
            // TemporaryState is cleared on the rebuilt copy so a later SaveState starts from an
            // empty field.
            if (state?.TemporaryState != null)
            {
                State = JsonConvert.DeserializeObject<DamageAdminDamageListState>(state.TemporaryState);
                State.TemporaryState = null;
                return;
            }

            // Reached when no row is stored, which leaves State null, or when the row has no
            // snapshot and is used as loaded.
            State = state;
        }

        /// <summary>
        /// Removes the damage.
        /// </summary>
        /// <param name="damage">The damage.</param>
        public void RemoveDamage(InsertDamageChargesParameters damage)
        {
            // Removes only the first matching entry; a damage not in the list leaves it unchanged.
            this.State.Damages.Remove(damage);
        }
    }
}
