/*
 * Stored app-wide settings: the product version, the menu favourites text, the last timesheet item
 * number and description, and a workshop sort choice held as a plain int. The text columns compare
 * case-insensitively.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class AppSettings : ModelBase
    {
        public MobileOptions.ElsaRaProductVersionEnum ProductType { get; set; }

        [Collation("nocase")]
        public string MenuFavourites { get; set; }

        [Collation("nocase")]
        public string LastTimesheetItemNumber { get; set; }

        [Collation("nocase")]
        public string LastTimesheetItemDesc { get; set; }
        public int WorkshopMyJobsSortBy { get; set; }
    }
}
