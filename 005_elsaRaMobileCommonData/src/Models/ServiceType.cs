/*
 * Maps a service code to a description and a test code.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ServiceType : ModelBase
    {
        #region Properties

        public string Code { get; set; }
        public string Description { get; set; }
        public string TestCode { get; set; }

        #endregion Properties

    }
}
