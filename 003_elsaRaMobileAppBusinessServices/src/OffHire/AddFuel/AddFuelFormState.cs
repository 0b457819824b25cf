/*
 * Saved form state for the fuel screen: contract, item number and description, the screen it came
 * from, a record id, and a state value whose only member is Initial. FuelItems is not part of the
 * table and starts as an empty list rather than null.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel
{
    public class AddFuelFormState : ModelBase
    {
        public enum StateEnum { Initial = 0 }

        public AddFuelFormState() : base()
        {
            FuelItems = new List<StockFuelComponentItems>();
        }

        public StateEnum State { get; set; }

        public string ContNo { get; set; }

        public string ItemNo { get; set; }

        public string ItemDesc { get; set; }

        [Ignore]
        public List<StockFuelComponentItems> FuelItems { get; set; }

        public FuelManagementEnums.ScreenFuelFrom ScreenFrom { get; set; }

        public string CIRecID { get; set; }
    }
}
