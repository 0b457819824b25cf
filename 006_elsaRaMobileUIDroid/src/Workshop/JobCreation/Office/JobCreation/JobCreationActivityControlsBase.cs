/*
 * Supplies the job creation screen with typed, lazily found widgets. Each property reads its
 * backing field and, on first use, calls FindViewById with a fixed resource id and stores the
 * result. A null lookup is not stored, so reads before the content view is set give null and retry
 * later. Subclasses bind these views to a JobCreationControllerBase. The class holds no logic
 * beyond the lookups, so changing an id in the layout means changing the matching id here.
 */
using System;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers;


namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation
{
	internal abstract class JobCreationActivityControlsBase : SimpleTypedActivityBase<JobCreationControllerBase>
	{
		/// <summary>
		/// Exposed as ItemDetails but looked up under the txtItemNo id, so the layout must give
		/// this widget that id.
		/// </summary>
		public TextView ItemDetails
		{
			get { return txtItemDetails ?? (txtItemDetails = FindViewById<TextView>(Resource.Id.txtItemNo)); }
		}
		private TextView txtItemDetails;

		public TextView Quantity
		{
			get { return txtQuantity ?? (txtQuantity = FindViewById<TextView>(Resource.Id.txtQuantity)); }
		}
		private TextView txtQuantity;

		/// <summary>
		/// Minus and Plus are typed as TextView, so any TextView subclass, a Button included,
		/// satisfies the generic lookup for these ids.
		/// </summary>
		public TextView Minus
		{
			get { return btnMinus ?? (btnMinus = FindViewById<TextView>(Resource.Id.btnMinus)); }
		}
		private TextView btnMinus;

		public TextView Plus
		{
			get { return btnPlus ?? (btnPlus = FindViewById<TextView>(Resource.Id.btnPlus)); }
		}
		private TextView btnPlus;

		/// <summary>
		/// Template, Type and ServicePeriod are Spinners, so their choices come through an adapter
		/// rather than typed text.
		/// </summary>
		public Spinner Template
		{
			get { return spiTemplate ?? (spiTemplate = FindViewById<Spinner>(Resource.Id.spiTemplate)); }
		}
		private Spinner spiTemplate;

		public TextView TxtTemplateCode
		{
			get { return txtTemplateCode ?? (txtTemplateCode = FindViewById<TextView>(Resource.Id.txtTemplateCode)); }
		}
		private TextView txtTemplateCode;

		public Spinner Type
		{
			get { return spiJobType ?? (spiJobType = FindViewById<Spinner>(Resource.Id.spiJobType)); }
		}
		private Spinner spiJobType;

		public Spinner ServicePeriod
		{
			get { return spiServicePeriod ?? (spiServicePeriod = FindViewById<Spinner>(Resource.Id.spiServicePeriod)); }
		}
		private Spinner spiServicePeriod;

		/// <summary>
		/// The test, customer and contract groups each pair a text view with an ImageButton.
		/// TestName and CustomerName are found under label ids with the lbl prefix, not under
		/// text-field ids.
		/// </summary>
		public TextView TestCode
		{
			get { return txtTestCode ?? (txtTestCode = FindViewById<TextView>(Resource.Id.txtTestCode)); }
		}
		private TextView txtTestCode;

		public TextView TestName
		{
			get { return lblTestName ?? (lblTestName = FindViewById<TextView>(Resource.Id.lblTestName)); }
		}
		private TextView lblTestName;

		public ImageButton TestSearch
		{
			get { return btnTestSearch ?? (btnTestSearch = FindViewById<ImageButton>(Resource.Id.btnTestSearch)); }
		}
		private ImageButton btnTestSearch;

		public TextView CustomerCode
		{
			get { return txtCustomerCode ?? (txtCustomerCode = FindViewById<TextView>(Resource.Id.txtCustomerCode)); }
		}
		private TextView txtCustomerCode;

		public TextView CustomerName
		{
			get { return lblCustomerName ?? (lblCustomerName = FindViewById<TextView>(Resource.Id.lblCustomerName)); }
		}
		private TextView lblCustomerName;

		public ImageButton AccountSearch
		{
			get { return btnAccountSearch ?? (btnAccountSearch = FindViewById<ImageButton>(Resource.Id.btnAccountSearch)); }
		}
		private ImageButton btnAccountSearch;

		/// <summary>
		/// Named ContractNumber, but backed by a field called txtContract and looked up under the
		/// txtContractNo id.
		/// </summary>
		public TextView ContractNumber
		{
			get { return txtContract ?? (txtContract = FindViewById<TextView>(Resource.Id.txtContractNo)); }
		}
		private TextView txtContract;

		public ImageButton ContractSearch
		{
			get { return btnContractSearch ?? (btnContractSearch = FindViewById<ImageButton>(Resource.Id.btnContractSearch)); }
		}
		private ImageButton btnContractSearch;

		public TextView Description
		{
			get { return txtDescription ?? (txtDescription = FindViewById<TextView>(Resource.Id.txtDescription)); }
		}
		private TextView txtDescription;

		public TextView ContactName
		{
			get { return txtContactName ?? (txtContactName = FindViewById<TextView>(Resource.Id.txtContactName)); }
		}
		private TextView txtContactName;

		public TextView Telephone
		{
			get { return txtTelephone ?? (txtTelephone = FindViewById<TextView>(Resource.Id.txtTelephone)); }
		}
		private TextView txtTelephone;

		public TextView DelName
		{
			get { return txtDelName ?? (txtDelName = FindViewById<TextView>(Resource.Id.txtDelName)); }
		}
		private TextView txtDelName;

		public TextView Address1
		{
			get { return txtAddress1 ?? (txtAddress1 = FindViewById<TextView>(Resource.Id.txtAddress1)); }
		}
		private TextView txtAddress1;

		public TextView Address2
		{
			get { return txtAddress2 ?? (txtAddress2 = FindViewById<TextView>(Resource.Id.txtAddress2)); }
		}
		private TextView txtAddress2;

		public TextView Address3
		{
			get { return txtAddress3 ?? (txtAddress3 = FindViewById<TextView>(Resource.Id.txtAddress3)); }
		}
		private TextView txtAddress3;

		public TextView Address4
		{
			get { return txtAddress4 ?? (txtAddress4 = FindViewById<TextView>(Resource.Id.txtAddress4)); }
		}
		private TextView txtAddress4;

		public TextView PostCode
		{
			get { return txtPostCode ?? (txtPostCode = FindViewById<TextView>(Resource.Id.txtPostCode)); }
		}
		private TextView txtPostCode;

		public TextView TxtTheirRef
		{
			get { return txtTheirRef ?? (txtTheirRef = FindViewById<TextView>(Resource.Id.txtTheirRef)); }
		}
		private TextView txtTheirRef;

		/// <summary>
		/// SetAddress and Start are the only properties typed as Button. The search controls are
		/// ImageButtons and the rest are text views, spinners or layouts.
		/// </summary>
		public Button SetAddress
		{
			get { return btnSetAddress ?? (btnSetAddress = FindViewById<Button>(Resource.Id.btnSetAddress)); }
		}
		private Button btnSetAddress;

		public Button Start
		{
			get { return btnStart ?? (btnStart = FindViewById<Button>(Resource.Id.btnStart)); }
		}
		private Button btnStart;

		/// <summary>
		/// The Lay properties return LinearLayout containers rather than single fields, so a whole
		/// section, such as the service period or customer block, can be reached through one view.
		/// </summary>
		public LinearLayout LayServicePeriod
		{
			get { return layServicePeriod ?? (layServicePeriod = FindViewById<LinearLayout>(Resource.Id.layServicePeriod)); }
		}
		private LinearLayout layServicePeriod;

		public LinearLayout LayCustomer
		{
			get { return layCustomer ?? (layCustomer = FindViewById<LinearLayout>(Resource.Id.layCustomer)); }
		}
		private LinearLayout layCustomer;

		public LinearLayout LayContract
		{
			get { return layContract ?? (layContract = FindViewById<LinearLayout>(Resource.Id.layContract)); }
		}
		private LinearLayout layContract;

		public LinearLayout LayTemplate
		{
			get { return layTemplate ?? (layTemplate = FindViewById<LinearLayout>(Resource.Id.layTemplate)); }
		}
		private LinearLayout layTemplate;

		public LinearLayout LayTheirRef
		{
			get { return layTheirRef ?? (layTheirRef = FindViewById<LinearLayout>(Resource.Id.layTheirRef)); }
		}
		private LinearLayout layTheirRef;

		public LinearLayout LayTemplateManualSearch
		{
			get { return layTemplateManualSearch ?? (layTemplateManualSearch = FindViewById<LinearLayout>(Resource.Id.layTemplateManualSearch)); }
		}
		private LinearLayout layTemplateManualSearch;

		public TextView TemplateSearchText
		{
			// Looked up as EditText but stored and exposed as TextView. EditText derives from
			// TextView, so the assignment is valid, and callers see only the TextView type.
			get { return txtTemplateSearch ?? (txtTemplateSearch = FindViewById<EditText>(Resource.Id.txtTemplateSearch)); }
		}
		private TextView txtTemplateSearch;

		public ImageButton TemplateSearch
		{
			get { return btnTemplateSearch ?? (btnTemplateSearch = FindViewById<ImageButton>(Resource.Id.btnTemplateSearch)); }
		}
		private ImageButton btnTemplateSearch;

		public TextView TemplateDescription
		{
			get { return txtTemplateDescription ?? (txtTemplateDescription = FindViewById<TextView>(Resource.Id.txtTemplateDescription)); }
		}
		private TextView txtTemplateDescription;
	}
}
