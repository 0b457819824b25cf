/*
 * Carries the off-hire text manager for the extra fuel type controller; a null manager throws
 * NullReferenceException named after the parameter.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Helpers
{
    public class ExtraFuelTypeControllerParameters
    {
        public ExtraFuelTypeControllerParameters(IOffHireTextManager textManager)
        {
            TextManager = textManager ?? throw new NullReferenceException(nameof(textManager));
        }

        public IOffHireTextManager TextManager { get; set; }
    }
}
