/*
 * Result types for server transactions. A base type holds success and detail text, a derived type
 * adds a data string and flags, and JSONResult turns that data string into a typed object with
 * Json.NET.
 */
using Newtonsoft.Json;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses
{
    public class ElsaRaTranResultBase
    {
        public ElsaRaTranResultBase()
        {
            // Results count as successful unless something sets Success to false. The detail
            // strings start empty, not null.
            Success = true;
            Details = string.Empty;
            Details2 = string.Empty;
        }

        public bool Success { get; set; }

        public string Details { get; set; }

        public string Details2 { get; set; }
    }

    public class ElsaRaTranResultGetBase : ElsaRaTranResultBase
    {
        public ElsaRaTranResultGetBase()
        {
            DataString = string.Empty;
            DataFlag = false;
        }

        public string DataString { get; set; }

        public bool DataFlag { get; set; }

        public bool RemoveUser { get; set; }
    }

    public class JSONResult : ElsaRaTranResultGetBase
    {
        public int Result { get; set; }

        public T GetData<T>()
        {
            // A failed result or blank data gives default(T), meaning null for classes and zero
            // for value types. Otherwise malformed JSON makes Json.NET throw.
            if (!Success || string.IsNullOrWhiteSpace(DataString))
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(DataString);
        }
    }
}
