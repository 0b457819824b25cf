/*
 * Holds one contract item RecId that identifies whose photos to fetch.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetContractPhotosParameters
{
    public string ContractItemRecId { get; set; }
}
