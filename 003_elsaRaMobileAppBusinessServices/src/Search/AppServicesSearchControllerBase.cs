/*
 * Base for search controllers that need the app session: it rejects a null session when
 * constructed and starts each instance with an empty result list.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public abstract class AppServicesSearchControllerBase<TResult> : SearchControllerBase<TResult>
    {
        protected IAppServices session;

        protected AppServicesSearchControllerBase(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            Results = new List<TResult>();
        }
    }
}
