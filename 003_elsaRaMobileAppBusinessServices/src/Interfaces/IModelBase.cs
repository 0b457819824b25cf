/*
 * Declares the settable integer Id and string Key that models share.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IModelBase
{
    int Id { get; set; }
    string Key { get; set; }
}
