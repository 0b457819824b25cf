/*
 * SQLite row naming a workshop job type by a decimal Type value, with the name compared
 * case-insensitively.
 */
using System;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Common;
using Newtonsoft.Json.Linq;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class WorkshopJobType : ModelBase
  {
    public decimal Type { get; set; }

    [Collation("nocase")] public string Name { get; set; }
    
  }
}
