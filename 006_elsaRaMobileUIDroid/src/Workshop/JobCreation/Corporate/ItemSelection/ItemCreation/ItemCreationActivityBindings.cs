using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;


namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
    /// <summary>
    /// Typed access to the views of the item creation layout, each looked up once and then cached.
    /// </summary>
    internal abstract class ItemCreationActivityBindings : SimpleTypedActivityBase<ItemCreationController>
    {
        /// <summary>
        /// Gets the widget with the R identifier 2131231783.
        /// </summary>
        public TextView CustomerCode { get { return	txtCustomerCode	??= FindViewById<TextView>(2131231783);	} } private TextView txtCustomerCode;

        /// <summary>
        /// Gets the widget with the R identifier 2131231284.
        /// </summary>
        public TextView CustomerName { get { return	lblCustomerName	??= FindViewById<TextView>(2131231284);	} } private TextView lblCustomerName;

        /// <summary>
        /// Gets the widget with the R identifier 2131230833.
        /// </summary>
        public ImageButton AccountSearch { get { return	btnAccountSearch	??= FindViewById<ImageButton>(2131230833);	} } private ImageButton btnAccountSearch;

        /// <summary>
        /// Gets the widget with the R identifier 2131231961.
        /// </summary>
        public TextView SerialNumber { get { return	txtSerialNo	??= FindViewById<TextView>(2131231961);	} } private TextView txtSerialNo;

        /// <summary>
        /// Gets the widget with the R identifier 2131231349.
        /// </summary>
        public TextView ItemNumberPrefix { get { return	lblItemNumberPrefix	??= FindViewById<TextView>(2131231349);	} } private TextView lblItemNumberPrefix;

        /// <summary>
        /// Gets the widget with the R identifier 2131231856.
        /// </summary>
        public TextView ItemNumber { get { return	txtItemNo	??= FindViewById<TextView>(2131231856);	} } private TextView txtItemNo;

        /// <summary>
        /// Gets the widget with the R identifier 2131231983.
        /// </summary>
        public TextView SubGroupCode { get { return	txtSubGroupCode	??= FindViewById<TextView>(2131231983);	} } private TextView txtSubGroupCode;

        /// <summary>
        /// Gets the widget with the R identifier 2131231418.
        /// </summary>
        public TextView SubGroupName { get { return	lblSubGroupName	??= FindViewById<TextView>(2131231418);	} } private TextView lblSubGroupName;

        /// <summary>
        /// Gets the widget with the R identifier 2131230961.
        /// </summary>
        public ImageButton SubGroupSearch { get { return	btnSubGroupSearch	??= FindViewById<ImageButton>(2131230961);	} } private ImageButton btnSubGroupSearch;

        /// <summary>
        /// Gets the widget with the R identifier 2131230907.
        /// </summary>
        public ImageButton NextItemNo { get { return	btnNextItemNo	??= FindViewById<ImageButton>(2131230907);	} } private ImageButton btnNextItemNo;

        /// <summary>
        /// Gets the widget with the R identifier 2131231810.
        /// </summary>
        public TextView Description { get { return	txtDescription	??= FindViewById<TextView>(2131231810);	} } private TextView txtDescription;

        /// <summary>
        /// Gets the widget with the R identifier 2131230944.
        /// </summary>
        public Button Save { get { return	btnSave	??= FindViewById<Button>(2131230944);	} } private Button btnSave;

        /// <summary>
        /// Gets the widget with the R identifier 2131231159.
        /// </summary>
        public LinearLayout LayCustomerItemNo { get { return	layCustomerItemNo	??= FindViewById<LinearLayout>(2131231159);	} } private LinearLayout layCustomerItemNo;

        /// <summary>
        /// Gets the widget with the R identifier 2131231784.
        /// </summary>
        public EditText TxtCustomerItemNo { get { return	txtCustomerItemNo	??= FindViewById<EditText>(2131231784);	} } private EditText txtCustomerItemNo;

    }
}
