using System;

using Android.Views;

namespace elsaRa.Mobile.UI.Droid.Utilities
{
    /// <summary>
    /// Method extensions on the View class to enable checked finding of view items
    /// e.g. This.NullCheckFindViewByID(testingID);
    /// </summary>
    static class NullCheckViewFinder
    {
        /// <summary>
        /// Check that there is a valid view
        /// </summary>
        /// <param name="view">View item to "extend"</param>
        /// <param name="id">View ID to find</param>
        /// <returns>Returns the view found</returns>
        /// <exception cref="System.NullReferenceException"></exception>
        internal static T NullCheckFindViewByID<T>(this View view, int id) 
            where T : View
        {
            // A null view or a missing id raises an exception naming the cause, instead of
            // returning null to the caller.
            if (view == null)
                throw new NullReferenceException("view");
            else
            {
                T ret = view.FindViewById<T>(id);
                // The message uses the resource name, which is easier to read than the numeric id.
                if (ret == null)
                    throw new NullReferenceException("Failed to find id: " + view.Context.Resources.GetResourceName(id));
                else
                    return ret;
            }
        }
    }
}
