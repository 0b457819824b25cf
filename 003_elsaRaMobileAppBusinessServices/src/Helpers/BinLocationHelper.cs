/*
 * Looks up a bin location by code. It asks the server first and falls back to the local database.
 * When the session is online and the TRANS_GET_BIN transaction returns data, the subclass's
 * SaveResultToDatabase stores the returned row locally, so a later offline lookup of the same code
 * can find it. Subclasses supply storage and deletion through the shared session, and the static
 * factory hands back the office variant.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using JsonConvert = Newtonsoft.Json.JsonConvert;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public abstract class BinLocationHelper : IBinLocationHelper
    {
        protected IAppServices session;

        protected BinLocationHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        protected abstract BinLocation SaveResultToDatabase(JSONResult tranResult);

        protected abstract void DeleteBinLocation(string recId);

        /// <summary>
        /// Returns a BinLocationOffice for any session.
        /// </summary>
        public static BinLocationHelper GetProductSpecificInstance(IAppServices session)
        {
            return new BinLocationOffice(session);
        }

        public BinLocation GetBinLocation(string binCode)
        {
            return GetBinLocation(binCode, null);
        }

        /// <summary>
        /// A null, empty or whitespace code returns null without touching the server or the
        /// database. Otherwise any null from CallWebService falls back to the local table. That
        /// null can come from being offline, a failed call, a missing DataString or JSON that
        /// deserialises to null.
        /// </summary>
        public BinLocation GetBinLocation(string binCode, string description)
        {
            if (string.IsNullOrWhiteSpace(binCode))
            {
                return null;
            }

            return CallWebService(binCode, description) ?? LoadBinLocationFromDb(binCode, description);
        }

        /// <summary>
        /// When online, a successful reply is also written to the local database before it is
        /// returned.
        /// </summary>
        protected BinLocation CallWebService(string binCode, string description)
        {
            if (!session.Online)
            {
                return null;
            }

            var transParams = new GetBinLocationParameter { BinCode = binCode, Description = description };
            var tranResult = session.ExecuteTransaction(CommonData.Enums.TransactionType.TRANS_GET_BIN, transParams);

            if (tranResult.Success && tranResult.DataString != null)
            {
                return SaveResultToDatabase(tranResult);
            }

            return null;
        }

        /// <summary>
        /// Matches on BinCode alone and returns the first row, or null when none matches.
        /// </summary>
        public BinLocation LoadBinLocationFromDb(string binCode, string description)
        {
            return session.DBData.GetTable<BinLocation>().Where(a => a.BinCode == binCode).FirstOrDefault();
        }

        public static SaveBinLocationParameters BuildBinLocationParameters(string itemNo, string binLocation, string currentDepot, string username)
        {
            return new SaveBinLocationParameters { ItemNo = itemNo, BinCode = binLocation, CurrentDepot = currentDepot, Username = username };
        }
    }
}
