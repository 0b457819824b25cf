/*
 * Supplies display text for contract statuses: the constructor fills the inherited
 * validationMessage dictionary so each of six Contract.StatusEnum values maps to a string from the
 * shared Strings resources.
 */
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Support;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Helpers
{
    public class ContractStatusToStringHelper : EnumToStringHelperBase<Contract.StatusEnum>
    {
        public ContractStatusToStringHelper()
        {
            // Any status not listed here has no entry, so this table gives it no text.
            validationMessage = new Dictionary<Contract.StatusEnum, string>
            {                
                {Contract.StatusEnum.Abandoned, Strings.Abandoned},               
                {Contract.StatusEnum.Entered, Strings.Entered},
                {Contract.StatusEnum.Completed, Strings.Completed},
                {Contract.StatusEnum.OffHired, Strings.OffHired},
                {Contract.StatusEnum.OnHire, Strings.OnHire},
                {Contract.StatusEnum.Quote, Strings.Quote},
            };
        }
    }
}
