/*
 * Stores an IAppServices session that must be given at construction, and throws
 * ArgumentNullException when it is null.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class FinalInspectionHelper
    {
        private readonly IAppServices session;
        public FinalInspectionHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }
    }
}
