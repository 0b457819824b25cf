/*
 * Exposes the workshop WIP status as a property returning 10, the value of
 * OfficeConstants.WrkMastWIPStatus.
 */
namespace elsaRa.Mobile.CommonData.Constants
{
    public class WorkshopConstants
    {

        #region Static Constants

        public static int OfficeWrkMastWIPStatus
        {
            get
            {
                return 10;
            }
        }

        #endregion
    }
}
