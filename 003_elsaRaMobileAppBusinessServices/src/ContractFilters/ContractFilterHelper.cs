/*
 * Reads and deletes the saved ContractFilter for a menu source, where each source may have at most
 * one row because SingleOrDefault throws if it finds two.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Interfaces;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.ContractFilters
{
    public class ContractFilterHelper
    {
        public static string GetFilterForParameters(IInternalDatabase db, MenuSource source)
        {
            ContractFilter filter = db.LoadAll<ContractFilter>().SingleOrDefault(a => a.MenuSource == source);
            if (filter == null)
            {
                // No saved filter means no restriction, returned as an empty string.
                return string.Empty;
            }

            // GroupFilter holds a JSON array of codes that are joined with a trailing separator,
            // so ["A","B"] gives "A|B|" and an empty array gives an empty string.
            var deserializedFilter = JsonConvert.DeserializeObject<List<string>>(filter.GroupFilter);
            string fullGroupFilter = string.Empty;

            foreach (string groupFilter in deserializedFilter)
            {
                fullGroupFilter += groupFilter;
                fullGroupFilter += "|";
            }

            return fullGroupFilter;
        }

        public static void ClearFilter(IInternalDatabase db, MenuSource source)
        {
            ContractFilter filter = db.LoadAll<ContractFilter>().SingleOrDefault(a => a.MenuSource == source);
            if (filter != null)
            {
                // Once the row is deleted, the next GetFilterForParameters call for this source
                // returns an empty string.
                db.Delete(filter);
            }
        }
    }
}
