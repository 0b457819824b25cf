/*
 * Pairs a parameter-set code with a name.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ParameterSetDTO
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
