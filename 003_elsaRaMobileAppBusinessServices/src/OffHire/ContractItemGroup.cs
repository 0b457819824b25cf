/*
 * Keeps contract item groups as database rows with a Selected flag and turns them into a filter
 * string. GetFilter appends each selected group's Code followed by "|", so selected A and C with B
 * unselected give "A|C|"; ClearFilter passes an empty list to Flush for this type.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.OffHire
{
    public class ContractItemGroup : ModelBase
    {
        [SQLite.Collation("nocase")]
        public string Code { get; set; }
        [SQLite.Collation("nocase")]
        public string Name { get; set; }
        public bool Selected { get; set; }

        public static string GetFilter(IInternalDatabase db)
        {
            var result = string.Empty;
            var allSelected = true;

            foreach (var cig in db.LoadAll<ContractItemGroup>())
            {
                if (!cig.Selected)
                {
                    allSelected = false;
                    continue;
                }

                result += cig.Code;
                result += "|";
            }

            // The result is also empty when the table holds no rows, since allSelected then stays
            // true.
            if (allSelected)
            {
                result = string.Empty;
            }

            return result;
        }

        public static void ClearFilter(IInternalDatabase db)
        {
            db.Flush<ContractItemGroup>(new List<ContractItemGroup>());
        }
    }
}
