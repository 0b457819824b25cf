/*
 * A transaction parameter that also carries a list of strings.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData
{
    public class ElsaRaTranStringListParameter : ElsaRaTranParameter
    {
        public List<string> ListValue { get; set; }
    }
}
