/*
 * Bindable state behind the job-creation screen, built on MVVM Light. Subclasses fill stockItem,
 * the template, job-type and service-period lists, and visibilityManager. Index setters pick
 * entries from those lists and route them into the Selected* setters, which call the subclass's
 * update hooks. Each validity setter asks visibilityManager whether Start can be enabled, so that
 * manager must be assigned before any such setter runs.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using System;
using System.Linq;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers
{
	public abstract class JobCreationControllerBindingProperties : ViewModelBase
	{
		/// <summary>
		/// Must be set before ItemDetails is read.
		/// </summary>
		protected IWorkshopJobCreationStock stockItem;
		/// <summary>
		/// Used by the TypeIndex setter and by every validity setter. It is null until a subclass
		/// assigns it.
		/// </summary>
		protected VisibilityManagerBase visibilityManager;

		private double quantity;
		private int templateIndex;
		/// <summary>
		/// Filled once on first read and then reused, so later changes to Templates do not show
		/// here.
		/// </summary>
		private List<string> templateDescriptions;
		private WorkshopTemplate selectedTemplate;
		private string templateSearchText;
		private string templateCode;

		private int typeIndex;
		private List<string> typeNames;
		private WorkshopJobType selectedJobType;
		private int periodIndex;
		private List<string> periodNames;
		private ServicePeriodDetails selectedPeriod;
		private string accountNumber;
		private string accountName;
		private string contractNumber;
		private string testCode;
		private string testName;
		private string jobDescription;

		private string delname;
		private string delAddress1;
		private string delAddress2;
		private string delAddress3;
		private string delAddress4;
		private string postCode;
		private string deliveryEmail;
		private string deliveryContact;
		private string deliveryPhone;
		private string theirRef;

		private bool quantityEnabled;
		/// <summary>
		/// The validity flags start true through their fields, so no StartEnabled recomputation
		/// happens until a setter runs.
		/// </summary>
		private bool isAccountValid = true;
		private bool isContractValid = true;
		private bool isTestCodeValid = true;
		private bool isServicePeriodValid = true;

		private bool servicePeriodVisible;
		private bool testVisible;
		private bool accountEnable;
		private bool contractVisible;
		private bool contractEnabled;
		private bool startEnabled;

		/// <summary>
		/// Called from the SelectedTemplate setter before SelectedTemplate raises its change
		/// notification.
		/// </summary>
		abstract protected void HandleTemplateUpdate();

		/// <summary>
		/// Shows the item number alone when the description is blank. Otherwise it shows, for
		/// example, "P100 - Pump".
		/// </summary>
		public string ItemDetails
		{
			get
			{
				return string.IsNullOrWhiteSpace(stockItem.Description) ?
					stockItem.ItemNo :
					$"{stockItem.ItemNo} - {stockItem.Description}";
			}
		}

		public double Quantity 
		{
			get
			{
				return quantity;
			}
			
			set
			{
				quantity = value;
				RaisePropertyChanged(() => Quantity);
				// MinusEnabled depends on Quantity, so both notify.
				RaisePropertyChanged(() => MinusEnabled);
			}
		}

		public int TemplateIndex
		{
			get
			{
				return templateIndex;
			}

			set
			{
				templateIndex = value;
				// The index must fall within Templates. The notification comes from
				// SelectedTemplate; TemplateIndex raises none itself.
				SelectedTemplate = Templates[templateIndex];
			}
		}

		public List<WorkshopTemplate> Templates { get; protected set; }

		/// <summary>
		/// The list follows the order of Templates, so a picked position maps straight back through
		/// TemplateIndex. A blank description falls back to the template code.
		/// </summary>
		public List<string> TemplateDescriptions =>
			templateDescriptions ?? (templateDescriptions =
				Templates
				.Select(a => !string.IsNullOrWhiteSpace(a.Description) ?
					a.Description :
					a.TemplateCode)
				.ToList());

		public WorkshopTemplate SelectedTemplate
		{
			get
			{
				return selectedTemplate;
			}

			set
			{
				selectedTemplate = value;
				HandleTemplateUpdate();
				RaisePropertyChanged(() => SelectedTemplate);
			}
		}

		public string TemplateSearchText
		{
			get
			{
				return templateSearchText;
			}

			set
			{
				templateSearchText = value;
				RaisePropertyChanged(() => TemplateSearchText);
			}
		}

		public string TemplateCode
		{
			get
			{
				return templateCode;
			}

			set
			{
				templateCode = value;
				RaisePropertyChanged(() => TemplateCode);
			}
		}

		public int TypeIndex 
		{
			get
			{
				return typeIndex;
			}

			set
			{
				typeIndex = value;
				// The type is stored first so the visibility manager sees the new selection.
				// SelectedJobType notifies again here even when the setter below ignored an
				// unchanged type.
				SelectedJobType = JobTypes[typeIndex];
				visibilityManager.SetVisibilityOnTypeChange(SelectedJobType);
				RaisePropertyChanged(() => SelectedJobType);
			}
		}

		public List<WorkshopJobType> JobTypes { get; protected set; }

		/// <summary>
		/// Cached on first read and kept parallel to JobTypes for TypeIndex.
		/// </summary>
		public List<string> TypeNames =>
			typeNames ?? (typeNames = JobTypes.Select(a => a.Name).ToList());

		public WorkshopJobType SelectedJobType 
		{
			get
			{
				return selectedJobType;
			}

			set 
			{
				// Compares the Type values, not the references. The first assignment always goes
				// through, and re-selecting a type with the same Type skips HandleJobTypeUpdate
				// and the notification.
				if (selectedJobType == null || value.Type != selectedJobType.Type)
				{
					selectedJobType = value;
					HandleJobTypeUpdate();
					RaisePropertyChanged(() => SelectedJobType);
				}
			}
		}

		abstract protected void HandleJobTypeUpdate();

		public int PeriodIndex
		{
			get
			{
				return periodIndex;
			}

			set
			{
				periodIndex = value;
				// The index must fall within ServicePeriods.
				SelectedServicePeriod = ServicePeriods[periodIndex];
			}
		}

		public List<ServicePeriodDetails> ServicePeriods { get; protected set; }

		public List<string> PeriodNames
		{
			get
			{
				return periodNames ?? (periodNames = ServicePeriods.Select(a => a.Name).ToList());
			}

			// A subclass can set this to null to make the getter rebuild the list from
			// ServicePeriods.
			protected set
			{
				periodNames = value;
			}
		}

		public ServicePeriodDetails SelectedServicePeriod 
		{ 
			get 
			{
				return selectedPeriod;
			}

			set 
			{
				selectedPeriod = value;

				IsServicePeriodValid = true;
				
				// The TestCode setter clears TestName and marks a non-empty code invalid, so
				// validity is reset to true afterwards. TestName must be set after TestCode, or it
				// would be wiped. A null period yields empty strings.
				TestCode = SelectedServicePeriod?.TestCode ?? string.Empty;
				IsTestCodeValid = true;

				TestName = SelectedServicePeriod?.TestTitle ?? string.Empty;

				RaisePropertyChanged(() => SelectedServicePeriod);
			}
		}

		public string AccountNumber 
		{
			get
			{
				return accountNumber;
			}

			set
			{
				accountNumber = value;

				// Any change clears the looked-up name. A non-empty or null number counts as
				// invalid until IsAccountValid is set to true again, while an empty number counts
				// as valid.
				AccountName = string.Empty;

				IsAccountValid = value == string.Empty;

				RaisePropertyChanged(() => AccountNumber);
			}
		}

		public string AccountName 
		{
			get
			{
				return accountName;
			}

			set
			{
				accountName = value;
				RaisePropertyChanged(() => AccountName);
			}
		}

		public string ContractNumber 
		{
			get
			{
				return contractNumber;
			}

			set
			{
				contractNumber = value;
				RaisePropertyChanged(() => ContractNumber);
			}
		}

		public string TestCode 
		{
			get
			{
				return testCode;
			}

			set
			{
				testCode = value;

				// Same rule as AccountNumber: the name is cleared, and only an empty code counts
				// as valid.
				TestName = string.Empty;

				IsTestCodeValid = value == string.Empty;

				RaisePropertyChanged(() => TestCode);
			}
		}

		public string TestName 
		{
			get
			{
				return testName;
			}

			set
			{
				testName = value;
				RaisePropertyChanged(() => TestName);
			}
		}

		/// <summary>
		/// Plain property that raises no change notification.
		/// </summary>
		public bool InspectionTest { get; set; }

		public string JobDescription 
		{
			get 
			{
				return jobDescription;
			}
		
			set 
			{
				jobDescription = value;
				RaisePropertyChanged(() => JobDescription);
			}
		}

		public string DelName 
		{
			get
			{
				return delname;
			}

			set
			{
				delname = value;
				RaisePropertyChanged(() => DelName);
			}
		}

		public string DelAddress1 
		{
			get 
			{
				return delAddress1;
			}
		
			set 
			{
				delAddress1 = value;
				RaisePropertyChanged(() => DelAddress1);
			}
		}

		public string DelAddress2 
		{
			get 
			{
				return delAddress2;
			}
		
			set 
			{
				delAddress2 = value;
				RaisePropertyChanged(() => DelAddress2);
			}
		}

		public string DelAddress3 
		{
			get 
			{
				return delAddress3;
			}
		
			set 
			{
				delAddress3 = value;
				RaisePropertyChanged(() => DelAddress3);
			}
		}

		public string DelAddress4 
		{
			get 
			{
				return delAddress4;
			}
		
			set 
			{
				delAddress4 = value;
				RaisePropertyChanged(() => DelAddress4);
			}
		}

		public string PostCode 
		{
			get 
			{
				return postCode;
			}
		
			set 
			{
				postCode = value;
				RaisePropertyChanged(() => PostCode);
			}
		}

		public string DeliveryEmail 
		{
			get 
			{
				return deliveryEmail;
			}
		
			set 
			{
				deliveryEmail = value;
				RaisePropertyChanged(() => DeliveryEmail);
			}
		}

		public string DeliveryContact 
		{
			get 
			{
				return deliveryContact;
			}
		
			set 
			{
				deliveryContact = value;
				RaisePropertyChanged(() => DeliveryContact);
			}
		}

		public string DeliveryPhone 
		{
			get 
			{
				return deliveryPhone;
			}
		
			set 
			{
				deliveryPhone = value;
				RaisePropertyChanged(() => DeliveryPhone);
			}
		}

		public string TheirRef 
		{
			get 
			{
				return theirRef;
			}
		
			set 
			{
				theirRef = value;
				RaisePropertyChanged(() => TheirRef);
			}
		}

		public bool QuantityEnabled 
		{
			get
			{
				return quantityEnabled;
			}
		
			set 
			{
				quantityEnabled = value;
				RaisePropertyChanged(() => QuantityEnabled);
				RaisePropertyChanged(() => MinusEnabled);
			}
		}

		public bool MinusEnabled
		{
			get
			{
				// The minus button is active only while quantity editing is on and the quantity is
				// above zero.
				return QuantityEnabled && Quantity > 0;
			}
		}

		public bool ServicePeriodVisible 
		{
			get 
			{
				return servicePeriodVisible;
			}
		
			set 
			{
				servicePeriodVisible = value;
				RaisePropertyChanged(() => ServicePeriodVisible);
			}
		}

		public bool TestVisible 
		{
			get 
			{
				return testVisible;
			}
		
			set 
			{
				testVisible = value;
				RaisePropertyChanged(() => TestVisible);
			}
		}

		public bool AccountEnable 
		{
			get 
			{
				return accountEnable;
			}
		
			set 
			{
				accountEnable = value;
				RaisePropertyChanged(() => AccountEnable);
			}
		}

		public bool ContractVisible 
		{
			get 
			{
				return contractVisible;
			}
		
			set 
			{
				contractVisible = value;
				RaisePropertyChanged(() => ContractVisible);
			}
		}

		public bool ContractEnabled 
		{
			get 
			{
				return contractEnabled;
			}
		
			set 
			{
				contractEnabled = value;
				RaisePropertyChanged(() => ContractEnabled);
			}
		}

		public bool IsAccountValid
		{
			get
			{
				return isAccountValid;
			}

			set
			{
				isAccountValid = value;
				// The field is assigned before the manager is asked, because IsStartEnabled reads
				// the validity properties back through the controller. The same pattern repeats in
				// the other validity setters.
				StartEnabled = visibilityManager.IsStartEnabled();
				RaisePropertyChanged(() => IsAccountValid);
			}
		}

		public bool IsContractValid
		{
			get
			{
				return isContractValid;
			}

			set
			{
				isContractValid = value;
				StartEnabled = visibilityManager.IsStartEnabled();
				RaisePropertyChanged(() => IsContractValid);
			}
		}

		public bool IsTestCodeValid
		{
			get
			{
				return isTestCodeValid;
			}

			set
			{
				isTestCodeValid = value;
				StartEnabled = visibilityManager.IsStartEnabled();
				RaisePropertyChanged(() => IsTestCodeValid);
			}
		}

		public bool IsServicePeriodValid
		{
			get
			{
				return isServicePeriodValid;
			}

			set
			{
				isServicePeriodValid = value;
				StartEnabled = visibilityManager.IsStartEnabled();
				RaisePropertyChanged(() => IsServicePeriodValid);
			}
		}

		public bool StartEnabled
		{
			get
			{
				return startEnabled;
			}

			set
			{
				startEnabled = value;
				RaisePropertyChanged(() => StartEnabled);
			}
		}
	}
}
