using System;
using System.Data;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.Helpers
{
    /// <summary>
    /// Workshop job loading for corporate sessions: five delivery address lines plus the postcode,
    /// laid out by the GP address option.
    /// </summary>
    public class WorkshopLoadHelperCorporate : WorkshopLoadHelper
    {
        public WorkshopLoadHelperCorporate(ISession session) : base(session) { }

        protected override string GetDeliveryAddress(DataRow dr)
        {
            return AddressBuilder.BuildCorporateAddress(dr["DelAddr#1"].ToString(), dr["DelAddr#2"].ToString(),
                dr["DelAddr#3"].ToString(), dr["DelAddr#4"].ToString(), dr["DelAddr#5"].ToString(),
                dr["DelPCode"].ToString(), session.SystemOptions.GPAddresses);
        }

        protected override WorksOrderItem.TypeEnum GetItemType(int type)
        {
            return (WorksOrderItem.TypeEnum)type;
        }

        protected override double GetToFollow(DataRow dr)
        {
            return Convert.ToDouble(dr["ToFollow"]);
        }
    }
}
