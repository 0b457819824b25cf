/*
 * CostMethod has None 0, FIFO 1, Standard 3 and Average 4, while LinkTo counts 0 and 1.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
	public static class StaticEnums
	{
		public enum CostMethod
		{
			None,
			Standard = 3,
			FIFO = 1,
			Average = 4
		}

		public enum LinkTo
		{
			SageLine50,
			Sageline100
		}
	}
}
