/*
 * Drives an action-bar tab strip and a ViewPager from one ordered list of TabDetails, where each
 * entry may be shown or hidden. Pager positions and action-bar tab positions both count only
 * visible entries, while GetItemId uses the entry's index in the full list, so a tab keeps the
 * same fragment identity when others are hidden or shown. Selecting a tab moves the pager through
 * TabListener, and swiping the pager selects the matching tab through TabChangeListener. The hide
 * and show methods change Visible, add or remove action-bar tabs at the matching position, and
 * call NotifyDataSetChanged so the adapter rebuilds its pages. Fragment changes are passed to the
 * activity when it implements IMultiFragmentActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using AndroidX.ViewPager.Widget;
using AndroidX.Legacy.App;

using Android.Views;
using Android.Widget;

using elsaRa.Mobile.Interfaces;

using R = elsaRa.Mobile.UI.Droid.Resource;

namespace elsaRa.Mobile.UI.Droid.Support
{
    class TabManager
    {
        private Activity activity;
        private TabFragmentPagerAdapter pagerAdapter;
        private ViewPager viewPager;

        /// <summary>
        /// All tabs in the order they were added; the same list instance is shared with the
        /// adapter, so the adapter sees changes made here once NotifyDataSetChanged is called.
        /// </summary>
        private List<TabDetails> fragmentTabs =  new List<TabDetails>();

        /// <summary>
        /// Sets tab navigation and the tabs_page layout before looking up the pager. The pager and
        /// adapter must exist before AddFragment, because each new action-bar tab's listener holds
        /// the pager. offScreenPageLimit sets how many pages on each side the pager keeps alive.
        /// </summary>
        public TabManager(Activity activity, Func<string, Fragment> getFragment, int offScreenPageLimit)
        {
            this.activity = activity;
            this.activity.ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            this.activity.SetContentView(R.Layout.tabs_page);
            pagerAdapter = new TabFragmentPagerAdapter(this.activity.FragmentManager, this.fragmentTabs, getFragment, this);
            viewPager = this.activity.FindViewById<ViewPager>(R.Id.pager);
            viewPager.Adapter = this.pagerAdapter;
            viewPager.OffscreenPageLimit = offScreenPageLimit;
            viewPager.SetOnPageChangeListener(new TabChangeListener(this.activity));
        }

        private class TabFragmentPagerAdapter
            : FragmentPagerAdapter
        {
            private readonly List<TabDetails> fragmentTabs;
            private readonly Func<string, Fragment> getFragment;
            private readonly TabManager tabManager;
            private Fragment currentFragment;

            public TabFragmentPagerAdapter(FragmentManager fm, List<TabDetails> fragmentTabs, Func<string, Fragment> getFragment, TabManager tabManager)
                : base(fm)
            {
                this.fragmentTabs = fragmentTabs;
                this.getFragment = getFragment;
                this.tabManager = tabManager;
            }

            public override int Count
            {
                get
                {
                    // Only visible tabs are pages; a hidden tab has no position at all.
                    return fragmentTabs.Where(x => x.Visible).Count();
                }
            }

            public override Fragment GetItem(int position)
            {
                var fragmentTabs = this.fragmentTabs.Where(x => x.Visible).ToList();
                
                // getFragment receives the tag of the visible tab at this position. For example,
                // with tabs [A, B hidden, C], position 1 asks for C's fragment.
                currentFragment = getFragment(fragmentTabs[position].Tag);
                
                tabManager.UpdateSelectedFragment(currentFragment);

                return currentFragment;
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                // Recorded here, as a page may reuse a fragment the manager kept rather than call GetItem.
                var fragment = base.InstantiateItem(container, position);
                // GetItemPosition later matches pages against the fragment stored here.
                this.fragmentTabs.Where(x => x.Visible).ElementAt(position).Fragment = (Fragment)fragment;

                return fragment;
            }

            public override long GetItemId(int position)
            {
                // Returns the index in the full list, not the visible position. In [A, B hidden,
                // C], C has position 1 but id 2, so its fragment keeps the id it had while B was
                // visible.
                return this.fragmentTabs.IndexOf(this.fragmentTabs.Where(x => x.Visible).ElementAt(position));
            }

            public override int GetItemPosition(Java.Lang.Object objectValue)
            {
                // A page whose fragment belongs to no visible tab gets PositionNone, which makes
                // the pager destroy it after NotifyDataSetChanged; every other page moves to its
                // new visible index.
                var index = this.fragmentTabs.Where(x => x.Visible).ToList().FindIndex(x => x.Fragment == objectValue);

                return index < 0 ? PagerAdapter.PositionNone : index;
            }

            /// <summary>
            /// Both overloads forward to UpdateCurrentFragment, so the activity hears about the
            /// page the pager treats as current.
            /// </summary>
            public override void SetPrimaryItem(View container, int position, Java.Lang.Object objectValue)
            {
                base.SetPrimaryItem(container, position, objectValue);

                UpdateCurrentFragment(objectValue);
            }

            public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object objectValue)
            {
                base.SetPrimaryItem(container, position, objectValue);

                UpdateCurrentFragment(objectValue);
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
            {
                base.DestroyItem(container, position, objectValue);

                // After the base detach, the fragment is also removed in its own transaction, so a
                // later visit to that position creates a new fragment through GetItem instead of
                // reattaching the old one.
                var transaction = ((Fragment)objectValue).FragmentManager.BeginTransaction();
                transaction.Remove((Fragment)objectValue);
                transaction.Commit();
            }

            private void UpdateCurrentFragment(Java.Lang.Object objectValue)
            {
                var fragment = objectValue as Fragment;

                // Skips the notification when the pager reports the same fragment again, which it
                // does repeatedly for the current page.
                if (fragment != null && fragment != currentFragment)
                {
                    currentFragment = fragment;
                    tabManager.UpdateSelectedFragment(fragment);
                }
            }            
        }

        private class TabListener : global::Java.Lang.Object, global::Android.App.ActionBar.ITabListener
        {
            private ViewPager viewPager;

            public TabListener(ViewPager viewPager)
            {
                this.viewPager = viewPager;
            }

            public void OnTabReselected(ActionBar.Tab tab, FragmentTransaction ft)
            {
            }

            public void OnTabSelected(ActionBar.Tab tab, FragmentTransaction ft)
            {
                // Tab positions equal pager positions because both count only visible tabs.
                this.viewPager.CurrentItem = tab.Position;
            }

            public void OnTabUnselected(ActionBar.Tab tab, FragmentTransaction ft)
            {
            }
        }

        private class TabChangeListener
            : ViewPager.SimpleOnPageChangeListener
        {
            Activity activity;

            public TabChangeListener(Activity activity)
            {
                this.activity = activity;
            }

            public override void OnPageSelected(int position)
            { 
                base.OnPageSelected(position);

                // Keeps the action-bar tab in step with a page reached by swiping.
                this.activity.ActionBar.SetSelectedNavigationItem(position);
           
                // Starts from the parent of the content view, so the search covers the window
                // decor around the content.
                var root = this.activity.FindViewById(Android.Resource.Id.Content).Parent;

                this.FindAndUpdateSpinner(root, position);
            }

            /// <summary>
            /// Depth-first search for the first Spinner. It does not descend into the content view,
            /// so spinners inside the pages are left alone. It returns true once a spinner has been
            /// updated, which stops the search.
            /// </summary>
            private bool FindAndUpdateSpinner(object root, int position)
            {
                if (root is Spinner)
                {
                    ((Spinner)root).SetSelection(position);

                    return true;
                }
                else if (root is ViewGroup)
                {
                    var viewGroup = (ViewGroup)root;

                    if (viewGroup.Id != Android.Resource.Id.Content)
                    {
                        for (int i = 0; i < viewGroup.ChildCount; i++)
                        {
                            if (this.FindAndUpdateSpinner(viewGroup.GetChildAt(i), position))
                            { 
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public int SelectedTab
        {
            get
            {
                return this.viewPager.CurrentItem;
            }
        }

        public void AddFragment(int title, string tag)
        {
            this.AddFragment(activity.Resources.GetString(title), tag);
        }

        public void AddFragment(string title, string tag)
        {
            var tabDetails = new TabDetails(title, tag);

            this.fragmentTabs.Add(tabDetails);

            AddTab(tabDetails);
        }

        /// <summary>
        /// Returns true only when it moved the pager back to the first page, so the caller can fall
        /// back to its default back handling when the pager is already there.
        /// </summary>
        public bool GoBack()
        {
            var handled = false;

            if (this.viewPager.CurrentItem > 0)
            {
                this.viewPager.CurrentItem = 0;
                handled = true;
            }

            return handled;
        }

        internal void GoToFirst()
        {
            if (this.viewPager.CurrentItem > 0)
            {
                this.viewPager.CurrentItem = 0;
            }
        }

        /// <summary>
        /// Hides every tab except the first. Moving to the first page beforehand keeps the current
        /// page among those still shown. The loop walks the list from the end, and visibleIndex
        /// tracks the action-bar position of the current visible tab: with four visible tabs it
        /// removes action-bar tabs 3, 2 and 1 and leaves tab 0.
        /// </summary>
        internal void HideTabs()
        {
            this.GoToFirst();

            var tabIndex = this.fragmentTabs.Count() - 1;
            var visibleIndex = this.fragmentTabs.Count(x => x.Visible) - 1;

            for (int i = tabIndex; i > 0; i--)
            {
                if (this.fragmentTabs[i].Visible)
                {
                    this.activity.ActionBar.RemoveTabAt(visibleIndex);
                    visibleIndex--;

                    this.fragmentTabs[i].Visible = false;
                }
            }

            this.pagerAdapter.NotifyDataSetChanged();
        }

        internal void HideTab(string tag)
        {
            var tab = this.fragmentTabs.Where(x => x.Tag == tag).FirstOrDefault();

            if (tab != null
                && tab.Visible)
            {
                // The action-bar index must be taken from the visible list before Visible is
                // cleared.
                var index = this.fragmentTabs.Where(a => a.Visible).ToList().IndexOf(tab);
                
                tab.Visible = false;
                this.activity.ActionBar.RemoveTabAt(index);

                this.pagerAdapter.NotifyDataSetChanged();
            }
        }

        internal void ShowTabs()
        {
            for (int i = 0; i < this.fragmentTabs.Count; i++)
            {
                // Inserts each hidden tab at the position given by the visible tabs before it.
                if (!this.fragmentTabs[i].Visible)
                {
                    // AddTab marks the tab visible at once, so the count for each later hidden tab
                    // includes it.
                    this.AddTab(this.fragmentTabs[i], this.fragmentTabs.Take(i).Count(x => x.Visible));
                } 
            }
        }

        internal void ShowTabs(string[] tags)
        {
            var index = 0;

            foreach (var tab in this.fragmentTabs)
            {
                if (!tab.Visible
                    && tags.Contains(tab.Tag))
                {
                    // Uses the count of visible tabs before this one, which is the action bar
                    // position.
                    AddTab(tab, index);
                }

                // Checked after AddTab, so a tab that was just shown also advances index.
                if (tab.Visible)
                {
                    index++;
                }
            }
        }

        /// <summary>
        /// An unknown or hidden tag leaves the current page unchanged.
        /// </summary>
        internal void SelectTab(string tag)
        {
            var tab = this.fragmentTabs.FirstOrDefault(x => x.Tag == tag);

            if (tab != null && tab.Visible)
            {
                var index = this.fragmentTabs.FindIndex(x => x == tab);

                var visibleIndex = 0;
                var toHide = 0;

                while (visibleIndex < index)
                {
                    if (!fragmentTabs[visibleIndex].Visible)
                    {
                        toHide++;
                    }

                    visibleIndex++;
                }

                // Converts the full-list index to a pager position by subtracting the hidden tabs
                // before it. For example, [A, B hidden, C] selecting C gives 2 - 1 = 1.
                this.viewPager.CurrentItem = index - toHide;
            }

        }

        /// <summary>
        /// Called from GetItem and on primary-item changes; an activity without
        /// IMultiFragmentActivity is not notified.
        /// </summary>
        internal void UpdateSelectedFragment(Fragment fragment)
        {
            var multiFragmentActivity = this.activity as IMultiFragmentActivity;

            if (multiFragmentActivity != null)
            {
                multiFragmentActivity.ActiveFragmentChanged(fragment);
            }
        }

        private void AddTab(TabDetails values)
        {
            // A position of -1 appends the tab at the end of the action bar.
            this.AddTab(values, -1);
        }

        private void AddTab(TabDetails values, int position)
        {
            // Visible is set before NotifyDataSetChanged so the adapter counts the new page.
            values.Visible = true;

            if (position < 0)
            {
                this.activity.ActionBar.AddTab(this.activity.ActionBar.NewTab()
                    .SetText(values.Title)
                    .SetTabListener(new TabListener(this.viewPager)));
            }
            else
            {
                this.activity.ActionBar.AddTab(this.activity.ActionBar.NewTab()
                    .SetText(values.Title)
                    .SetTabListener(new TabListener(this.viewPager)),
                    position);
            }

            this.pagerAdapter.NotifyDataSetChanged();
        }

        class TabDetails
        {
            public TabDetails(string title, string tag)
            {
                Title = title;
                Tag = tag;
            }

            public string Title { get; set; }

            public string Tag { get; set; }

            public bool Visible { get; set; }

            /// <summary>
            /// The last fragment instance the pager produced for this tab; it stays null until the
            /// tab's page is first instantiated.
            /// </summary>
            public Fragment Fragment { get; set; }
        }
    }
}
