namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

/// <summary>
/// Fuel charge save for a contract item. MobileRecID defaults to empty.
/// </summary>
public class SaveFuelManagementChargesParameters
{
    public string MobileRecID { get; set; } = string.Empty;
    public string FuelItemNo { get; set; }
    public string FuelItemGrpCode { get; set; }
    public string FuelItemDescription { get; set; }
    public string LinkedGroupCode { get; set; }
    public bool Confirmed { get; set; }
    public bool DefaultItem { get; set; }
    /// <summary>
    /// Nullable, so a missing quantity can be told apart from zero.
    /// </summary>
    public decimal? Qty { get; set; }
    public string CIRecId { get; set; }
    public string OHInfoMobileRecId { get; set; }
    public string ContNo { get; set; }
    public string Depot { get; set; }
    public string UserName { get; set; }
    public bool EmailReport { get; set; }
    /// <summary>
    /// A decimal code for the origin of the charge.
    /// </summary>
    public decimal Source { get; set; }

    /// <summary>
    ///     At the time of creation, some offhirerequestnumbers are released to read only status.
    ///     During such the user in most instances has the option to delvier to such an offhire request (ohr) by returning to the page where the current calculations where initiated and ignoring there href.
    ///     The href is by default the deliver functionality to an ohr.
    ///     Since the ohr is in read only mode, This has to be taken into account since scanning now would result into an incongruency beween the related entities of the target system and the calculations.
    ///     Consequently, such a flag is being passed through in order to have the non-riciprocity and supporting fuel management is properly rendered in the page.
    /// </summary>
    public bool GoodsInOHRSupport { get; set; }
}
