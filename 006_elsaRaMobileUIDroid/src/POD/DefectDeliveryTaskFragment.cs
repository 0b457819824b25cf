/*
 * Holds a DefectDeliveryController on a TaskFragment so DefectDeliveryActivity can take it back in
 * OnCreate instead of creating one.
 */
using Android.App;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;

namespace elsaRa.Mobile.UI.Droid.POD
{
	class DefectDeliveryTaskFragment : TaskFragment
	{
		internal const string FragmentTag = "DefectDeliveryTaskFragment";

		internal DefectDeliveryController Controller { get; set; }
	}
}
