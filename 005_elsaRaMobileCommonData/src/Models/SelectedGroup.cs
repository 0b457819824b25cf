/*
 * Stores one selected group RecId on a ModelBase-derived record.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class SelectedGroup : ModelBase
    {
        public string SelectedGroupRecid { get; set; }
    }
}
