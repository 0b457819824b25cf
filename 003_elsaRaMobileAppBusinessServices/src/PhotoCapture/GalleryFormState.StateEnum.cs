namespace elsaRa.Mobile.AppBusinessServices.PhotoCapture
{
	public partial class GalleryFormState
	{
		/// <summary>
		/// The gallery keeps one state; it is stored as a number.
		/// </summary>
		public enum StateEnum
		{
			Initial
		}
	}
}
