/*
 * Persisted state of the item off-hire form; ContractNo compares case-insensitively in SQLite, and
 * the Items list is not stored as a column.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire
{
    public class ItemOffHireFormState : ModelBase
    {
        /// <summary>
        /// The parameterless constructor leaves Items null; the dated one starts with an empty
        /// list.
        /// </summary>
        public ItemOffHireFormState()
        {

        }
        public ItemOffHireFormState(DateTime date)
        {
            this.Items = new List<ItemOffHireItem>();
            this.Date = date;
        }

        [Collation("nocase")]
        public string ContractNo { get; set; }

        public string MobileRecId { get; set; }

        public bool DamageItem { get; set; }

        public bool DamageBatch { get; set; }

        public DateTime Date { get; set; }


        [Ignore]
        public List<ItemOffHireItem> Items { get; set; }
    }
}
