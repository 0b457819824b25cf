// Stand-in for Android.App.ListActivity (Mono.Android): an activity showing a list, whose row
// clicks come to OnListItemClick.
using Android.Widget;

namespace Android.App
{
    public class ListActivity : Activity
    {
        private ListView listView;
        private IListAdapter adapter;

        /// <summary>The content's list (id Android.Resource.Id.List), or a plain list when no content view was set.</summary>
        public ListView ListView
        {
            get
            {
                if (listView == null)
                {
                    listView = FindViewById(Android.Resource.Id.List) as ListView;
                    if (listView == null)
                    {
                        // Content without a ListView of this id is replaced by a plain list;
                        // Android throws when the content has no such list.
                        listView = new ListView(this) { Id = Android.Resource.Id.List };
                        base.SetContentView(listView);
                    }

                    listView.ItemClick += (sender, e) => OnListItemClick(listView, e.View, e.Position, e.Id);
                    if (adapter != null)
                        listView.Adapter = adapter;
                }

                return listView;
            }
        }

        public IListAdapter ListAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                ListView.Adapter = value;
            }
        }

        public override void SetContentView(int layoutResId)
        {
            base.SetContentView(layoutResId);
            listView = null;
        }

        public override void SetContentView(Views.View view)
        {
            base.SetContentView(view);
            listView = null;
        }

        protected virtual void OnListItemClick(ListView l, Views.View v, int position, long id)
        {
        }
    }
}
