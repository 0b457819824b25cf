/*
 * Holds a bin code and a description, both initialised to empty strings.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetBinLocationParameter
{
    public string BinCode { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
}
