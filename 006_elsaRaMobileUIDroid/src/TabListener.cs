using System;

using Android.App;

namespace elsaRa.Mobile.UI.Droid
{
    /// <summary>
    /// Shows one fragment per action-bar tab, inside the activity's content area. The fragment is
    /// created once and reused across selections, so its state persists while the tab is off
    /// screen.
    /// </summary>
    class TabListener<T> : Java.Lang.Object, ActionBar.ITabListener where T : Fragment
    {
        private T fragment;
        private Activity activity;
        private string tag;
        private bool added;

        public TabListener(Activity activity, string tag, T fragment)
        {
            this.activity = activity;
            this.tag = tag;
            this.fragment = fragment;
        }

        public void OnTabReselected(ActionBar.Tab tab, FragmentTransaction ft)
        {
        }

        public void OnTabSelected(ActionBar.Tab tab, FragmentTransaction ft)
        {
            // Check if the fragment has already been added
            if (!added)
            {
                // If not, add it to the activity 
                ft.Replace(Android.Resource.Id.Content, fragment, tag);
                // From here on the fragment is only attached or detached, so it is never put in
                // twice and never rebuilt.
                added = true;
            }
            else
            {
                // If it exists, simply attach it in order to show it
                ft.Attach(fragment);
            }
        }

        public void OnTabUnselected(ActionBar.Tab tab, FragmentTransaction ft)
        {
            // A tab that was never selected has nothing to detach.
            if (added)
            {
                // Detach the fragment, because another one is being attached 
                ft.Detach(fragment);
            }
        }
    }
}
