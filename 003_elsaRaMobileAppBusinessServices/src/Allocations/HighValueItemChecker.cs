/*
 * Asks the server whether an item on a contract should be blocked as a high value item. The check
 * returns false without any call when the high value items option is off or the session is
 * offline. Otherwise it runs a transaction and reads a JSON boolean from the result's data string.
 * Any failure, including a null or unsuccessful result, reaches the caller as an exception
 * carrying the cause's message and stack trace.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations
{
    static class HighValueItemChecker
    {
        internal static bool BlockHighValueItem(IAppServices session, string contNo, string itemNo)
        {
            var bln = false;

            if (!session.SystemOptions.HighValueItems || !session.Online) return bln;

            var parameters = new BlockHighValueItemsParameters
            {
                ItemNo = itemNo,
                LoggedInDepot = session.Depot,
                ContNo = contNo
            };

            try
            {
                var result = session.ExecuteTransaction(TransactionType.BlockHighValueItems, parameters);
                if (result != null && result.Success && result.DataString != null)
                {
                    bln = JsonConvert.DeserializeObject<bool>(result.DataString);
                }
                else
                {
                    // The handler below catches this exception and wraps its message a second
                    // time.
                    throw result != null
                        ? new Exception("Error checking if item is a high value item " + result.Details)
                        : new Exception("Error checking if item is a high value item. Result is null.");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error checking if item is a high value item " + e.Message + " " + Environment.NewLine + " " + e.StackTrace);
            }

            return bln;
        }
    }
}
