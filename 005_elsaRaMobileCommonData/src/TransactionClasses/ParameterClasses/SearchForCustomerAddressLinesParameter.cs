/*
 * Adds a code, five address lines and a post code to TextSearchParameter; each address field and
 * PostCode start empty, while Code starts null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SearchForCustomerAddressLinesParameter : TextSearchParameter
{
    public string Code { get; set; }
    public string Addr1 { get; set; } = string.Empty;
    public string Addr2 { get; set; } = string.Empty;
    public string Addr3 { get; set; } = string.Empty;
    public string Addr4 { get; set; } = string.Empty;
    public string Addr5 { get; set; } = string.Empty;
    public string PostCode { get; set; } = string.Empty;
}
