/*
 * Builds the parameters for the extra fuel type controller. Each call wraps a new
 * OffHireTextManager as the only constructor argument, so every controller gets its own
 * text-manager instance.
 */
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.Core.OffHire.TextManagers;

namespace elsaRa.Mobile.Core.OffHire
{
	public static class ExtraFuelTypeParametersBuilder
	{
		public static ExtraFuelTypeControllerParameters BuildExtraFuelTypeParameters(Session session)
		{
			var textManager = new OffHireTextManager();
			return new ExtraFuelTypeControllerParameters(textManager
			                                             );
		}
	}
}
