namespace elsaRa.Mobile.CommonData.Enums
{
    public abstract class MobileOptions
    {
        /// <summary>
        /// Office takes 1 implicitly after Corporate = 0.
        /// </summary>
        public enum ElsaRaProductVersionEnum
        {
            Corporate = 0,
            Office
        }
    }
}
