/*
 * Hides or shows the serTest control and its txtTestLabel label depending on whether the
 * controller came from login. Everything else is inherited from ServiceTestHeaderFragment.
 */
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceTests;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection
{
    class MandatoryInspectionHeaderFragment : ServiceTestHeaderFragment
    {	
		/// <summary>
		/// The `new` hides the base class FragmentTag, so code that reads the tag through this type
		/// gets this class's name.
		/// </summary>
		public new const string FragmentTag = "MandatoryInspectionHeaderFragment";

		protected override void SetupControllersWithController()
		{
			// With no controller, both controls keep whatever visibility they already had.
			if (controller != null)
			{
				if (controller.FromLogin)
				{
					serTest.Visibility = global::Android.Views.ViewStates.Gone;
					txtTestLabel.Visibility = global::Android.Views.ViewStates.Gone;
				}
				else
				{
					serTest.Visibility = global::Android.Views.ViewStates.Visible;
					txtTestLabel.Visibility = global::Android.Views.ViewStates.Visible;
				}
			}
		}
    }
}
