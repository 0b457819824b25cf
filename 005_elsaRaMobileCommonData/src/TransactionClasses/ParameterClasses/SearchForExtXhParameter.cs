/*
 * Extends TextSearchParameter with a decimal ExtXh value.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SearchForExtXhParameter : TextSearchParameter
{
    public decimal ExtXh { get; set; }
}
