/*
 * Maps one route header to a SQLite row; SequenceGroups is marked Ignore, so the table holds only
 * the header fields and the group list has to be filled separately.
 */
using System.Collections.Generic;
using SQLite;
using elsaRa.Mobile.CommonData.Enums;
using System;

namespace elsaRa.Mobile.CommonData.Models.RouteModels
{
    public class RouteHeaderModel : ModelBase
    {
        public RouteHeaderModel() : base()
        {
        }

        [Collation("nocase")]
        public string RouteHeaderRecId { get; set; }

        [Collation("nocase")]
        public string AreaCode { get; set; }

        public DateTime Date { get; set; }

        public decimal? DocumentNumber { get; set; }

        [Ignore]
        public List<SequenceGroupModel> SequenceGroups { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Kept in the row as the enum's numeric value.
        /// </summary>
        public RouteHeaderEnums.RouteHeaderStatus Status { get; set; }
    }
}
