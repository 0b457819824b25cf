/*
 * Carries three strings: a constant name, its value and a parameter-set code.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class OptionSystemDTO
    {
        public string ConstName { get; set; }
        public string Value { get; set; }
        public string ParmSet { get; set; }
    }
}
