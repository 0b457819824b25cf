/*
 * Pairs a name with a result; both are plain strings.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class OverallCustomResult
    {
        public string Name { get; set; }
        public string Result { get; set; }
    }
}
