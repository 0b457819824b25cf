/*
 * Holds a JrnNo and a ChecksOnly flag, which is false unless set.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class OffHireOHRItemsParameters
{
    public string JrnNo { get; set; }

    public bool ChecksOnly { get; set; }
}
