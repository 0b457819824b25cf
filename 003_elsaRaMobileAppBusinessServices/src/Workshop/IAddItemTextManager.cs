/*
 * Declares workshop add-item texts as read-only properties. They cover the item, text and part
 * request labels, quantity and stock validation, and messages for part requests, back orders and
 * supplier lookup.
 */
namespace elsaRa.Mobile.AppBusinessServices.Workshop;

public interface IAddItemTextManager
{
    string Item { get; }
    string Text { get; }
    string PartRequest { get; }
    string QuantityMustBeNumeric { get; }
    string QuantityMustBeAboveZero { get; }
    string EntityRequired { get; }
    string InsufficientStock { get; }
    string MustPopulateAllFieldsForPartRequest { get; }
    string New { get; }
    string MarkAsBackOrder { get; }
    string CannotFindSupplierInfo { get; }
}
