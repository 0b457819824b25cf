/*
 * Base for event-driven search controllers: subclasses fill Results in Search and then call
 * RaiseSearchComplete to tell subscribers.
 */
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public abstract class SearchControllerBase<TResult>
    {
        public event EventHandler SearchComplete;

        protected SearchControllerBase()
        {
            Results = new List<TResult>();
        }

        public List<TResult> Results { get; protected set; }

        public abstract void Search(string searchText);

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void Search(string searchText, string itemNo)
        {
        }

        protected void RaiseSearchComplete()
        {
            // The null check lets this run when there are no subscribers.
            SearchComplete?.Invoke(this, new EventArgs());
        }
    }
}
