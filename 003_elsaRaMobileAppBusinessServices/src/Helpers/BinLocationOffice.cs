/*
 * Turns a bin location reply from the server into a BinLocation and replaces any local copies of
 * it before saving.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using JsonConvert = Newtonsoft.Json.JsonConvert;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// Business Layer for Office
    /// </summary>
    public class BinLocationOffice : BinLocationHelper
    {
        public BinLocationOffice(IAppServices session) 
            : base(session)
        { }

        /// <summary>
        /// The stored record is replaced, not updated. The row with the same RecId is removed
        /// first, then any BinCodes row with the same code, and then the new row is saved. A reply
        /// that deserialises to null saves nothing and returns null. A reply with a blank RecId
        /// makes DeleteBinLocation throw before anything is saved.
        /// </summary>
        protected override BinLocation SaveResultToDatabase(JSONResult tranResult)
        {
            BinLocation binLocation = null;
            binLocation = JsonConvert.DeserializeObject<BinLocation>(tranResult.DataString);

            if (binLocation == null)
            {
                return null;
            }
            DeleteBinLocation(binLocation.RecId);
            session.DBData.ExecuteNonQuery("Delete From BinCodes Where Code = ?", new object[] { binLocation.BinCode });
            session.DBData.Save(binLocation);

            return binLocation;
        }

        protected override void DeleteBinLocation(string recId)
        {
            if (string.IsNullOrWhiteSpace(recId))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(recId));
            }

            var alreadyPresentBinLocation = session.DBData.GetTable<BinLocation>().Where(a => a.RecId == recId).FirstOrDefault();
            session.DBData.Delete(alreadyPresentBinLocation);
        }
    }
}
