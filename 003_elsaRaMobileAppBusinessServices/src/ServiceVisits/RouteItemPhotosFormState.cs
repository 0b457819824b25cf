/*
 * Form state that the route-item photo controller loads and flushes as a single record; both image
 * fields use case-insensitive collation.
 */
using SQLite;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
	public class RouteItemPhotosFormState : ModelBase, IPhotoDisplayFragmentControllerState
	{
		[Collation("nocase")]
		public string NewImage { get; set; }

		[Collation("nocase")]
		public string AddedImage { get; set; }
	}
}
