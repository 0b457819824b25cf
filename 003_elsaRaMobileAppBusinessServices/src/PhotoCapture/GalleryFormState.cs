/*
 * Holds a single persisted gallery state value.
 */
using System.Runtime.CompilerServices;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.PhotoCapture
{
	public partial class GalleryFormState : ModelBase
	{
		public StateEnum State { get; set; }
	}
}
