/*
 * Base class whose Key, if never set or set to null, becomes a new GUID string on first read.
 */
using System;
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public abstract class KeyedModelBase
    {
        private string key;

        public string Key
        {
            set { key = value; }
            get { return key ?? (key = Guid.NewGuid().ToString()); }
        }

    }
}
