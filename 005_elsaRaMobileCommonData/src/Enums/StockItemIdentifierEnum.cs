/*
 * Many names alias 0, 1 and 2, and later members count on from SerialNo 5 to ItemNoOrIdentifier
 * 10. Converting an aliased value to text may yield any of its names.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum StockItemIdentifierEnum
    {
        UseItemNumber = 0,
        UseBarcode = 1,
        UseBoth = 2,
        DontMind = UseBoth,
        ItemNo = UseItemNumber,
        SerialNo = 5,
        ItemNoAndSerial,
        None,
        ItemNoWithAlias,
        InspectionBarcode,
        ItemNoOrIdentifier,
        ItemNumber = UseItemNumber,
        itemnumber = UseItemNumber,
        Barcode = UseBarcode,
        Both = UseBoth
    }
}
