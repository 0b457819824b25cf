/*
 * Stock transaction types: Sale is 1, Purchase 2 and Adjustment 4, with 0 and 3 unnamed.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class StkTransEnums
{
    public enum StkTransType
    {
        Sale = 1,
        Purchase = 2,
        Adjustment = 4
    }
}
}
