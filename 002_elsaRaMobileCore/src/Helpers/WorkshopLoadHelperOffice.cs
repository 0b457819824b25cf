/*
 * Supplies the office-specific steps of workshop job loading to WorkshopLoadHelper. It builds a
 * delivery address from four address columns and the postcode, casts the item type number
 * directly, and converts the ToFollow column to a double.
 */
using System;
using System.Data;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.Helpers
{
    /// <summary>
    /// Workshop job loading for office sessions: four delivery address lines plus the postcode.
    /// </summary>
    public class WorkshopLoadHelperOffice : WorkshopLoadHelper
    {
        public WorkshopLoadHelperOffice(ISession session) : base(session) { }

        protected override string GetDeliveryAddress(DataRow dr)
        {
            // Unlike the corporate loader, this uses no fifth line and no address layout option.
            return AddressBuilder.BuildOfficeAddress(dr["DelAddr#1"].ToString(), dr["DelAddr#2"].ToString(),
                dr["DelAddr#3"].ToString(), dr["DelAddr#4"].ToString(), dr["DelPCode"].ToString());
        }

        protected override WorksOrderItem.TypeEnum GetItemType(int type)
        {
            // The cast does not check the number against defined members, so an unknown number
            // passes through unchanged.
            return (WorksOrderItem.TypeEnum)type;
        }

        protected override double GetToFollow(DataRow dr)
        {
            return Convert.ToDouble(dr["ToFollow"]);
        }
    }
}
