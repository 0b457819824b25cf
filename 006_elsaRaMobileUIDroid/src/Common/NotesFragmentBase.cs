using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Common
{
    /// <summary>
    /// A list of notes (subject, then who wrote it and when, then the text). A subclass supplies
    /// the notes through GetNotes and calls Init once its controller is set; the list fills as
    /// soon as both Init has run and the fragment has its activity.
    /// </summary>
    internal abstract class NotesFragmentBase : ListFragment
    {
        private bool initialised;

        protected NotesAdapter Adapter { get; private set; }

        protected abstract List<Note> GetNotes();

        protected void Init()
        {
            initialised = true;
            ShowNotes();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            ShowNotes();
        }

        private void ShowNotes()
        {
            if (!initialised || Activity == null)
            {
                return;
            }

            if (Adapter == null)
            {
                Adapter = new NotesAdapter(Activity, GetNotes());
                ListAdapter = Adapter;
            }
            else
            {
                Adapter.UpdateItems(GetNotes());
            }
        }

        internal class NotesAdapter : AdapterBase<Note>
        {
            public NotesAdapter(Activity context, List<Note> items) : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = GetLayout(convertView, Resource.Layout.list_item_two_lines);
                var note = items[position];

                view.FindViewById<TextView>(Resource.Id.txtItemTitle).Text = note.Subject;
                view.FindViewById<TextView>(Resource.Id.txtItemSubHeading).Text = $"{note.UserName} {note.TimeStamp:g}";
                view.FindViewById<TextView>(Resource.Id.txtItemSubHeading2).Text = note.Details;

                return view;
            }
        }
    }
}
