/*
 * Pairs a TemplateGroupCode with a Depot so both travel as one parameter object.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CheckComposingItemsForTemplateParameters
    {
        public string TemplateGroupCode { get; set; }
        public string Depot { get; set; }
    }
}
