/*
 * Carries the text manager that UnconfirmedFuelController uses for its item-not-found message. The
 * constructor rejects null, but the setter does not.
 */
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Helpers
{
    public class UnconfirmedFuelControllerParameters
    {
        public UnconfirmedFuelControllerParameters(IOffHireTextManager textManager)
        {
            this.TextManager = textManager ?? throw new System.NullReferenceException("textManager");
        }

        public IOffHireTextManager TextManager { get; set; }
    }
}
