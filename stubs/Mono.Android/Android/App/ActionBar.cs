// Stand-in for Android.App.ActionBar (Mono.Android): the title bar's up button and its tabs.
using System.Collections.Generic;

namespace Android.App
{
    public enum ActionBarNavigationMode
    {
        Standard = 0,
        List = 1,
        Tabs = 2,
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Activity activity;
        private readonly List<Tab> tabs = new List<Tab>();

        internal ActionBar(Activity activity)
        {
            this.activity = activity;
        }

        public bool HomeAsUp { get; private set; }

        public ActionBarNavigationMode NavigationMode { get; set; }

        public int TabCount => tabs.Count;

        public IList<Tab> Tabs => tabs;

        public Tab SelectedTab { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab) => AddTab(tab, tabs.Count);

        public void AddTab(Tab tab, int position)
        {
            tabs.Insert(position, tab);
            if (SelectedTab == null)
                SelectTab(tab);
        }

        public void RemoveTabAt(int position)
        {
            var tab = tabs[position];
            tabs.RemoveAt(position);
            if (tab == SelectedTab)
            {
                SelectedTab = null;
                if (tabs.Count > 0)
                    SelectTab(tabs[System.Math.Min(position, tabs.Count - 1)]);
            }
        }

        public void SetSelectedNavigationItem(int position) => SelectTab(tabs[position]);

        /// <summary>Selecting a tab tells the old tab's listener, then the new one's, inside one fragment transaction.</summary>
        public void SelectTab(Tab tab)
        {
            // Listeners run in every navigation mode here; Android skips them unless
            // NavigationMode is Tabs.
            var transaction = activity.FragmentManager.BeginTransaction();
            if (tab == SelectedTab)
            {
                tab?.Listener?.OnTabReselected(tab, transaction);
            }
            else
            {
                SelectedTab?.Listener?.OnTabUnselected(SelectedTab, transaction);
                SelectedTab = tab;
                tab?.Listener?.OnTabSelected(tab, transaction);
            }

            transaction.Commit();
        }

        public interface ITabListener : Runtime.IJavaObject
        {
            void OnTabReselected(Tab tab, FragmentTransaction ft);
            void OnTabSelected(Tab tab, FragmentTransaction ft);
            void OnTabUnselected(Tab tab, FragmentTransaction ft);
        }

        public class Tab : Java.Lang.Object
        {
            private readonly ActionBar bar;

            internal Tab(ActionBar bar)
            {
                this.bar = bar;
            }

            public string Text { get; private set; }

            public Java.Lang.Object Tag { get; set; }

            public int Position => bar.tabs.IndexOf(this);

            internal ITabListener Listener { get; private set; }

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public Tab SetTabListener(ITabListener listener)
            {
                Listener = listener;
                return this;
            }

            public Tab SetTag(Java.Lang.Object tag)
            {
                Tag = tag;
                return this;
            }

            public void Select() => bar.SelectTab(this);
        }
    }
}
