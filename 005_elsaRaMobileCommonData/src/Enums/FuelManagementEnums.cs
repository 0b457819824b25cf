/*
 * Names the screen a fuel entry is started from, numbered 0 to 2 in declaration order.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class FuelManagementEnums
    {
        public enum ScreenFuelFrom
        {
            OffHireScreens,
            StockFuelScreen,
            AddFuelCharge
        }
    }
}
