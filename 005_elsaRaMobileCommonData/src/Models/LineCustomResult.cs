/*
 * Name and result pair of strings, both null until assigned.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class LineCustomResult
    {
        public string Name { get; set; }
        public string Result { get; set; }
    }
}
