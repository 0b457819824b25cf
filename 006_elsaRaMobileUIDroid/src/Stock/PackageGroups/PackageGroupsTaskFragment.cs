using elsaRa.Mobile.Core.Stock;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.PackageGroups
{
	/// <summary>
	/// Keeps the package groups controller across activity recreation.
	/// </summary>
	class PackageGroupsTaskFragment : TaskFragment
	{
		internal PackageGroupsController Controller { get; set; }
	}
}
