/*
 * Two enums numbered by position. Target types run 0 to 5 with None as the default, and message
 * types run 0 to 16 with HOP as the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
	public static class PushMessageEnum
	{
		public enum TargetTypeEnum
		{
			None,
			HireContract,
			SalesOrder,
			WorkshopJob,
			DepotTransferAllocation,
			DepotTransfer
		}

		public enum MessageTypeEnum
		{
			HOP,
			SOP,
			WOP,
			Delivery,
			Collection,
			Exchange,
			Stock,
			Chat,
			FitterBooking,
			Reassigned,
			All,
			Journey,
			Signature,
			SOPSignature,
			OHSignature,
			DepotTransfer,
			DepotTransferAllocation
		}
	}
}
