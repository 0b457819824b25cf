/*
 * Holds one incomplete test result line with its photos. Notes and Images have no initializer and
 * start null, while the other strings start empty.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class IncompleteTDTestResLineDTO
    {
        public string IncompleteTDTestResRecid { get; set; } = string.Empty;
        public string Result { get; set; } = string.Empty;
        public string Notes { get; set; }
        public string TestDefId { get; set; } = string.Empty;
        public List<PhotoDTO> Images { get; set; }
    }
}
