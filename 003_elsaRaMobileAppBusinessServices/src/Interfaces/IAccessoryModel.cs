/*
 * Links an accessory record to its parent record and item number.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces
{
    public interface IAccessoryModel
    {
        string ContItemRecId { get; set; }
        string ParentContItemRecId { get; set; }
        string ItemNo { get; set; }
    }
}
