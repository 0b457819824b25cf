namespace elsaRa.Mobile.Core.Helpers
{
    using ElsaRaProductVersionEnum = CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum;

    /// <summary>
    /// A helper class to abstract the Mandatory Inspection Process
    /// </summary>
    public class MandatoryInspectionHelper
    {
        /// <summary>
        /// A reference to the current session.
        /// </summary>
        private Session session;

        /// <summary>
        /// Initializes a new instance of the MandatoryInspectionHelper class.
        /// </summary>
        /// <param name="session">A reference to the current session.</param>
        public MandatoryInspectionHelper(Session session)
        {
            this.session = session;
        }

        /// <summary>
        /// Determines whether or not a Mandatory Inspection is needed
        /// </summary>
        /// <returns>true if mandatory inspection required, otherwise false</returns>
        public bool MandatoryInspectionNeeded()
        {
            // Determines if a Mandatory Inspection is OK.
            bool mandatoryInspectionNeeded = false;
            // An inspection is only ever needed when the licence demands one and the app runs as
            // the full (Corporate) version; an Office session returns false whatever the last
            // inspection date.
            if (session.Userlicence.MandatoryInspection && session.AppSettings.ProductType == ElsaRaProductVersionEnum.FullVersion)
            {
                // If the last Inspect Date is not Today then we need a mandatory inspection.
                if (session.Userlicence.LastInspectionDate.Date != System.DateTime.Now.Date)
                {
                    mandatoryInspectionNeeded = true;
                }
            }

            return mandatoryInspectionNeeded;
        }
    }
}
