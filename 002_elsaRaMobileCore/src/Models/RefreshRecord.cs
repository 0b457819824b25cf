/*
 * Stores one flag saying whether fitter bookings should be refreshed.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
	class RefreshRecord : elsaRa.Mobile.CommonData.Models.ModelBase
	{
		public bool RefreshFitterBookings { get; set; }
	}
}
