/*
 * Implements IAppServices for the business rule tests without databases or network.
 * ExecuteTransaction records every call in Executed and answers from Answers, and
 * TryGetJSonResults goes through it, so its calls are recorded as well. SaveTransaction only
 * appends to Saved. Tests register answers with Answer before calling the code under test, and
 * they flip properties such as IsCorporate, Online or AppSettings between calls.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.Tests.Business
{
    /// <summary>
    /// A session for the business rules: settings held in memory, server answers given per
    /// transaction type, queued transactions kept in a list. No databases.
    /// </summary>
    internal class FakeAppServices : IAppServices
    {
        /// <summary>
        /// Holds one answer per transaction type; Answer overwrites an earlier one, so every call
        /// of that type gets the same result.
        /// </summary>
        public Dictionary<TransactionType, JSONResult> Answers { get; } = new Dictionary<TransactionType, JSONResult>();
        /// <summary>
        /// Every ExecuteTransaction call in order, with its type and parameters.
        /// </summary>
        public List<(TransactionType Type, object Input)> Executed { get; } = new List<(TransactionType, object)>();
        public List<object> Saved { get; } = new List<object>();

        /// <summary>
        /// data is serialised with Json.NET into DataString and null gives an empty string, so
        /// Answer(type, null, false) makes a failed call with no data.
        /// </summary>
        public void Answer(TransactionType type, object data, bool success = true)
        {
            Answers[type] = new JSONResult { Success = success, DataString = data == null ? string.Empty : JsonConvert.SerializeObject(data) };
        }

        /// <summary>
        /// Code that reaches DBApp or DBData gets null.
        /// </summary>
        public IInternalDatabase DBApp => null;
        public IInternalDatabase DBData => null;

        public void SaveTransaction(Transaction transaction) => Saved.Add(transaction);
        /// <summary>
        /// This overload keeps only the input and drops the transaction type.
        /// </summary>
        public void SaveTransaction<T>(TransactionType type, T input) => Saved.Add(input);

        public JSONResult ExecuteTransaction<TParam>(TransactionType type, TParam parameters)
        {
            Executed.Add((type, parameters));
            // A type with no registered answer gives a result with Success false and no DataString
            // set.
            return Answers.TryGetValue(type, out var result) ? result : new JSONResult { Success = false };
        }

        public bool CheckTransactionExists(TransactionType transactionType, ParameterType parameterType, string value) => false;
        public bool IsTransactionPending(TransactionType transactionType, ParameterType parameterType, string value) => false;

        /// <summary>
        /// results is whatever GetData returns for the answer, and the method reports true only
        /// when that is not null.
        /// </summary>
        public bool TryGetJSonResults<TResult, TInput>(TransactionType type, TInput parameters, out TResult results) where TResult : class
        {
            results = ExecuteTransaction(type, parameters).GetData<TResult>();
            return results != null;
        }

        public AppSettings AppSettings { get; set; } = new AppSettings();
        public UserLicence Userlicence { get; set; } = new UserLicence();
        public SystemOptions SystemOptions { get; set; } = new SystemOptions();
        public MobileSystemOptions MobileSystemOptions { get; set; } = new MobileSystemOptions();
        public ElsaRaUserOptionsCorporate ElsaRaUserOptionsCorporate { get; set; } = new ElsaRaUserOptionsCorporate();
        public string Depot { get; set; } = "D1";
        /// <summary>
        /// IsOffice is simply the opposite of IsCorporate, which starts false, so a new session
        /// counts as Office; AppSettings.ProductType is set separately.
        /// </summary>
        public bool IsCorporate { get; set; }
        public bool IsOffice => !IsCorporate;
        public string ServerCulture => "en-GB";

        public string DeviceId { get; set; } = "device";
        /// <summary>
        /// Starts offline; the printer test sets it to true before the default-printer lookup.
        /// </summary>
        public bool Online { get; set; }
        public Location Location => null;
        public string CXKey { get; set; }
        public string CXBaseURL { get; set; }
        public string UsernameForLogon { get; set; }

        /// <summary>
        /// Always fails, with null lines, to match the null Location.
        /// </summary>
        public bool TryGetLocationAsAddress(out List<string> addressLines)
        {
            addressLines = null;
            return false;
        }
    }
}
