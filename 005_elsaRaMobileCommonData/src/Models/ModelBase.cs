/*
 * Adds the SQLite auto-increment primary key Id to the keyed base.
 */
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{

    public abstract class ModelBase : KeyedModelBase
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
