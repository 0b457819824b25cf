/*
 * Base class for helpers that hold a session; a null session throws ArgumentNullException at
 * construction.
 */
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.Helpers
{
    public abstract class HelperBase
    {
        protected ISession session;

        protected HelperBase(ISession session)
        {
            this.session = session ?? throw new System.ArgumentNullException(nameof(session));
        }
    }
}
