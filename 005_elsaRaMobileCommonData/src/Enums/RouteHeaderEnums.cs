namespace elsaRa.Mobile.CommonData.Enums
{
    public class RouteHeaderEnums
    {
        /// <summary>
        /// Values are stored explicitly as 0 and 1.
        /// </summary>
        public enum RouteHeaderStatus
        {
            Saved = 0,
            Despatched = 1
        }

    }

}
