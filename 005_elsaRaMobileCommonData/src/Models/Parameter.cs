/*
 * Stores one typed string value against a transaction id and writes itself through the database
 * wrapper passed to Save.
 */
using System;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class Parameter : ModelBase
    {
        /// <summary>
        /// Indexed by sqlite-net, so queries filtering on the transaction id can use the index.
        /// </summary>
        [Indexed]
        public int TransactionId { get; set; }

        public ParameterType Type { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Virtual so subclasses can change how they persist; the base passes this instance to
        /// session.DBData.Save.
        /// </summary>
        public virtual void Save(IInternalDatabaseWrapper session)
        {
            session.DBData.Save(this);
        }
    }
}
