/*
 * Holds depot, item, language and contract for a services due query. Flags mark a contract, sale
 * or depot transfer origin and whether contract start and end dates apply, and DTDirection gives
 * the depot transfer direction.
 */
using elsaRa.Mobile.CommonData.Enums;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetServicesDueParameters
{
    public string Depot { get; set; }
    public string ItemNo { get; set; }
    public string UserLang { get; set; }
    public bool UseContStartEndDates { get; set; }
    public bool FromContract { get; set; }
    public bool FromSale { get; set; }
    public bool FromDepotTransfer { get; set; }
    public string ContNo { get; set; }

    /// <summary>
    ///     The RecID of the group from FindSubGroup
    /// </summary>
    public string GroupRecID { get; set; }
    public ServiceDueEnums.ServiceDueDepotTransferDirection DTDirection { get; set; }
}
