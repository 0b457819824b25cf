/*
 * Searches damage codes by code or name. Online searches go to the server with item and language
 * details, and offline searches use the local DamageCodes table. The helper can also download
 * damage codes into that table. Searches return an empty list instead of null when nothing comes
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.AppBusinessServices.Extensions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;


namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class DamageCodeSearchHelper
    {
        private readonly IAppServices session;

        public DamageCodeSearchHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// itemNo is optional and only reaches the online search; the offline search ignores it.
        /// </summary>
        public List<DamageCodeResult> Search(string searchText, string itemNo = null)
        {
            if (!session.Online)
            {
                return this.SearchOffline(searchText);
            }

            return this.SearchOnline(searchText, itemNo);
        }

        /// <summary>
        /// The user's language id and the multi-language description option are sent with the
        /// query. Only Success is checked before deserialising, and a null result becomes an empty
        /// list.
        /// </summary>
        private List<DamageCodeResult> SearchOnline(string searchText,string itemNo)
        {
            List<DamageCodeResult> data = null;
            var transParams = new GetDamageCodeParameters
            {
                SearchText = searchText,
                ItemNo = itemNo,
                LanguageId = session.Userlicence.LanguageId,
                UseMultiLanguageItemDescription = session.SystemOptions.UseMultiLanguageItemDescriptions
            };

            var tranResult = this.session.ExecuteTransaction(TransactionType.TRANS_GET_DAMAGE_CODES, transParams);

            if (tranResult.Success)
            {
                data = JsonConvert.DeserializeObject<List<DamageCodeResult>>(tranResult.DataString);
            }

            return data ?? new List<DamageCodeResult>();
        }

        /// <summary>
        /// Substring match on Code or Name, projected to Code and Name only.
        /// </summary>
        private List<DamageCodeResult> SearchOffline(string searchText)
        {
            return session.DBData.GetTable<DamageCodes>()
                .Where(damageCodes => damageCodes.Code.Contains(searchText) || damageCodes.Name.Contains(searchText))
                .Select(damageCodes => new DamageCodeResult
                { 
                    Code = damageCodes.Code,
                    Name = damageCodes.Name
                })
                .ToList();
        }

        /// <summary>
        /// Uses the separate TRANS_GET_DAMAGE_CODES_ASYNC transaction with only the language
        /// settings, no search text or item number. Like the customer download, it does not check
        /// the online flag. The reply is deserialised straight into DamageCodes rows and flushed
        /// without any mapping. A failed transaction writes nothing.
        /// </summary>
        public void DownloadDamageCodes()
        {
            List<CommonData.Models.DamageCodes> data = null;
            var transParams = new GetDamageCodeParameters { LanguageId = session.Userlicence.LanguageId, UseMultiLanguageItemDescription = session.SystemOptions.UseMultiLanguageItemDescriptions };
            var tranResult = session.ExecuteTransaction(TransactionType.TRANS_GET_DAMAGE_CODES_ASYNC, transParams);
            
            if (tranResult.Success)
            {
                data = JsonConvert.DeserializeObject<List<CommonData.Models.DamageCodes>>(tranResult.DataString);
                session.DBData.Flush(data);
            }
        }
    }
}
