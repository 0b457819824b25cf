/*
 * Fetches the user's sent emails for a date range from the server. When offline there is no local
 * fallback, and an empty collection is returned.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.AppBusinessServices.SentEmails
{
    public class SentEmailsHelper
    {
        private readonly IAppServices session;

        public SentEmailsHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public ObservableCollection<MobileEmailModel> GetSentEmailsByUser(DateTime start, DateTime end)
        {
            var result = new ObservableCollection<MobileEmailModel>();
            if (session.Online)
            {
                // Only the licensed username and the two dates are sent; SentEmailsController
                // passes dates with the time of day removed.
                var parameters = new GetSentEmailParameters
                {
                    Username = session.Userlicence.Username,
                    StartDate = start,
                    EndDate = end
                };
                result = ExecuteTransaction(parameters);
            }
            return result;
        }

        private ObservableCollection<MobileEmailModel> ExecuteTransaction(GetSentEmailParameters parameters)
        {
            var webResult = session.ExecuteTransaction(TransactionType.GetSentEmails, parameters);

            // A failed call or a blank payload gives a new empty collection, so callers receive an
            // empty list in these cases rather than an exception.
            return webResult.Success && !string.IsNullOrWhiteSpace(webResult.DataString)
                ? JsonConvert.DeserializeObject<ObservableCollection<MobileEmailModel>>(webResult.DataString) 
                : new ObservableCollection<MobileEmailModel>();
        }
    }
}
