/*
 * Task fragment that carries a meter reading controller and has a fixed tag for lookup.
 */
using Android.App;
using elsaRa.Mobile.Core.Stock.MeterReading;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.Meter
{
	class MeterReadingTaskFragment : TaskFragment
	{
		internal MeterReadingControllerBase Controller { get; set; }
		internal const string FragmentTag = "MeterReadingTaskFragment";
	}
}
