/*
 * Adds a file name, an item key and a memo to the Id and Key of IModelBase.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IFormStateImage : IModelBase
{
    string Filename { get; set; }
    string ItemKey { get; set; }
    string Memo { get; set; }
}
