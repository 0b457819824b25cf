// Stand-in for MvvmLight's Android list adapter (GalaSoft.MvvmLight.Helpers.ObservableAdapter<T>
// and ExtensionsAndroid.GetAdapter): rows from a list, refreshed when an observable list changes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.Views;
using Android.Widget;

namespace GalaSoft.MvvmLight.Helpers
{
    public class ObservableAdapter<T> : BaseAdapter<T>
    {
        private IList<T> dataSource;
        private INotifyCollectionChanged notifier;

        public IList<T> DataSource
        {
            get => dataSource;
            set
            {
                if (notifier != null)
                    notifier.CollectionChanged -= OnCollectionChanged;
                dataSource = value;
                notifier = value as INotifyCollectionChanged;
                if (notifier != null)
                    notifier.CollectionChanged += OnCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        public Func<int, T, View, View> GetTemplateDelegate { get; set; }

        public override int Count => dataSource?.Count ?? 0;

        public override T this[int position] => dataSource[position];

        public override long GetItemId(int position) => position;

        /// <summary>
        /// With no GetTemplateDelegate set, this stub throws a NullReferenceException; MvvmLight
        /// returns convertView instead.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) =>
            GetTemplateDelegate(position, dataSource[position], convertView);

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
    }

    public static class ExtensionsAndroid
    {
        public static ObservableAdapter<T> GetAdapter<T>(this IList<T> list, Func<int, T, View, View> getTemplateDelegate) =>
            new ObservableAdapter<T> { DataSource = list, GetTemplateDelegate = getTemplateDelegate };
    }
}
