/*
 * SQLite-mapped record pairing a mobile record id with test result and signature parameter
 * objects.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class TestActivityResults : ModelBase
  {
    public string MobileRecId { get; set; }
    public SaveTestResultsParameters TestResults { get; set; }
    public SignatureParameters SignatureDetails { get; set; }
  }
}
