namespace elsaRa.Mobile.UI.Droid.ErrorManagement
{
    using System;
    using System.Collections.Generic;

    using Android.App;
    using Android.Views;
    using Android.Widget;

    using elsaRa.Mobile.AppBusinessServices.Models;
    using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

    /// <summary>
    /// A item adapter for showing error log items
    /// </summary>
    internal class ErrorItemAdapter : ModelAdapter<Error>
    {
        /// <summary>
        /// The status descriptions
        /// </summary>
        public Dictionary<Error.ErrorStatus, String> statusDescriptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorItemAdapter"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="items">The items.</param>
        public ErrorItemAdapter(Activity context, List<Error> items)
            : base(context, items)
        {
            // Every ErrorStatus shown must have an entry here, or GetView throws
            // KeyNotFoundException.
            statusDescriptions = new Dictionary<Error.ErrorStatus, string>
                {
                    { Error.ErrorStatus.NoAction, context.GetString (Resource.String.ErrorStatusNoAction) },
                    { Error.ErrorStatus.Pending, context.GetString (Resource.String.ErrorStatusPending) },
                    { Error.ErrorStatus.Sent, context.GetString (Resource.String.ErrorStatusSent) }
                };
        }

        /// <summary>
        /// Creates the view for the item.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="convertView">The convert view.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>A populated view</returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            // Rows are recycled; a new row is inflated only when no view is given.
            if (view == null) view = cdt.LayoutInflater.Inflate(Resource.Layout.ErrorItem, null);

            var item = this[position];

            // An empty or whitespace type is shown as the unknown-error label.
            view.FindViewById<TextView>(Resource.Id.errorOccurrenceText).Text = !String.IsNullOrWhiteSpace(item.Type) ? item.Type : cdt.GetString (Resource.String.ErrorUnknown);
            view.FindViewById<TextView>(Resource.Id.errorMessage).Text = item.Message;
            // Formatted with the device's current culture.
            view.FindViewById<TextView>(Resource.Id.errorTimeStampText).Text = item.TimeStamp.ToString();
            view.FindViewById<TextView>(Resource.Id.errorStatusText).Text = statusDescriptions[item.Status];

            return view;
        }
    }
}
