/*
 * Holds the single InspUserRecID used to look up corporate user options.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetElsaRaUserOptionsCorporateParameter
{
    public string InspUserRecID { get; set; }
}
