/*
 * Groups a default and a secondary mobile action with a list of action images. Images starts empty
 * and both actions start null.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class SignatureParameters
    {
        public CreateMobileActionParameters Default { get; set; }
        public CreateMobileActionParameters Secondary { get; set; }
        public List<CreateMobileActionImageParameters> Images { get; set; } = new List<CreateMobileActionImageParameters>();
    }
}
