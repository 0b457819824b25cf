/*
 * Binds a job item edit screen to a JobItemViewModel held in the protected jobItemViewModel field,
 * which a derived class must assign before any forwarding property is read or set. Each spinner
 * index setter looks up the chosen entry in its matching list and writes that entry's id or code
 * into the view model, so the list must be filled before its index is set. Other properties either
 * keep a local value and raise a change notification, or pass straight through to the view model.
 * Change notifications come from the MvvmLight ViewModelBase through RaisePropertyChanged.
 */
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Models;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem.JobItemViewModel;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem
{
    public class JobItemControllerBindingBase : ViewModelBase
    {
        #region Protected Fields

        /// <summary>
        /// Shared target of every forwarding getter and setter below; while it is null, those
        /// members throw a NullReferenceException.
        /// </summary>
        protected JobItemViewModel jobItemViewModel;

        #endregion Protected Fields

        #region Private Fields

        /// <summary>
        /// The final inspection values live only in these fields and nothing here copies them to
        /// the view model; nothing here keeps the two visibility flags opposite either.
        /// </summary>
        private string finalInspectionTestCode;
        private string finalInspectionTestName;
        private bool finalInspectionVisible;
        private bool finalInspectionNotVisible;

        private int typeIndex;
        private int manualStatusIndex;
        private bool showServiceDetails;
        private int serviceTypeIndex;
        private int chargeCodesIndex;
        private string testCode;
        private string jobItemMemo;

        #endregion

        #region Public Constructors

        public JobItemControllerBindingBase()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public string ItemDetails { get; protected set; }

        public WorksOrder.TypeEnum JobHeaderType { get; protected set; }

        public List<SpinnerItem> JobItemTypes { get; set; }

        public string FinalInspectionTestCode
        {
            get { return finalInspectionTestCode; }
            set
            {
                finalInspectionTestCode = value;
                RaisePropertyChanged(() => FinalInspectionTestCode);
            }
        }

        public string FinalInspectionTestName
        {
            get { return finalInspectionTestName; }
            set
            {
                finalInspectionTestName = value;
                RaisePropertyChanged(() => FinalInspectionTestName);
            }
        }

        public bool FinalInspectionVisible
        {
            get => finalInspectionVisible;
            set
            {
                finalInspectionVisible = value;
                RaisePropertyChanged(() => FinalInspectionVisible);
            }
        }

        public bool FinalInspectionNotVisible
        {
            get => finalInspectionNotVisible;
            set
            {
                finalInspectionNotVisible = value;
                RaisePropertyChanged(() => FinalInspectionNotVisible);
            }
        }

        public int TypeIndex
        {
            get => typeIndex;
            // The index is stored even when it equals the unselected sentinel, but then the view
            // model is left as it was and no change is raised. Otherwise the chosen entry's
            // DatabaseId must hold a value, which is cast to the item type.
            set
            {
                typeIndex = value;
                if (value == Constants.Constants.UnselectedSpinnerIndex)
                {
                    return;
                }

                var spinnerItem = JobItemTypes[value];
                
                jobItemViewModel.JobItemType = (WorksOrderItem.TypeEnum)spinnerItem.DatabaseId.Value;
                // Only the Service type turns this on: picking a Service entry sets it true, any
                // other type sets it false. It is raised before TypeIndex itself.
                ShowServiceDetails = jobItemViewModel.JobItemType == WorksOrderItem.TypeEnum.Service;
                RaisePropertyChanged(() => TypeIndex);
            }
        }

        public List<SpinnerItem> ManualStatuses { get; set; }

        public int ManualStatusIndex
        {
            get => manualStatusIndex;
            // Follows the same sentinel rule as TypeIndex; the chosen entry's DatabaseId becomes
            // the manual status.
            set
            {
                manualStatusIndex = value;
                if (value == Constants.Constants.UnselectedSpinnerIndex)
                {
                    return;
                }

                var spinnerItem = ManualStatuses[value];
                jobItemViewModel.ManualStatus = (WorksOrderItem.ManualStatusEnum)spinnerItem.DatabaseId.Value;
                RaisePropertyChanged(() => ManualStatusIndex);
            }
        }

        public bool ShowServiceDetails
        {
            get => showServiceDetails;
            set
            {
                showServiceDetails = value;
                RaisePropertyChanged(() => ShowServiceDetails);
            }
        }

        public List<ServiceType> ServiceTypes { get; set; }

        public int ServiceTypeIndex
        {
            get => serviceTypeIndex;
            set
            {
                serviceTypeIndex = value;
                if (value == Constants.Constants.UnselectedSpinnerIndex)
                {
                    return;
                }

                // The view model receives the chosen service type's code, not the list position.
                var serviceType = ServiceTypes[value];
                jobItemViewModel.ServiceTypeCode = serviceType.Code;
                RaisePropertyChanged(() => ServiceTypeIndex);
            }
        }

        public List<ChargeCode> ChargeCodes { get; set; }

        public int ChargeCodesIndex
        {
            get => chargeCodesIndex;
            set
            {
                chargeCodesIndex = value;
                if (value == Constants.Constants.UnselectedSpinnerIndex)
                {
                    return;
                }

                // Code and description are written together, so the charge code name stays in step
                // with the chosen code.
                var chargeCode = ChargeCodes[value];
                jobItemViewModel.ChargeCode = chargeCode.Code;
                jobItemViewModel.ChargeCodeName = chargeCode.Description;
                RaisePropertyChanged(() => ChargeCodesIndex);
            }
        }

        public bool UpdateLastService
        {
            // Reads and writes the view model directly, so there is no local copy to fall out of
            // step.
            get => jobItemViewModel.UpdateLastService;
            set
            {
                jobItemViewModel.UpdateLastService = value;
                RaisePropertyChanged(() => UpdateLastService);
            }
        }

        public decimal Quantity
        {
            get => jobItemViewModel.Quantity;
            set
            {
                // The quantity has been entered manually so do not override the stock check
                if (jobItemViewModel.Quantity != value)
                {
                    jobItemViewModel.OverrideStockCheck = false;
                }
                // The comparison above must run before this assignment, or the two values would
                // always match. Going from quantity 2 to 3 clears OverrideStockCheck, while
                // entering 3 again leaves the flag as it was.
                jobItemViewModel.Quantity = value;
                RaisePropertyChanged(() => Quantity);
            }
        }

        public string TestCode
        {
            get => testCode;
            set
            {
                testCode = value;
                RaisePropertyChanged(() => TestCode);
            }
        }

        public ObservableCollection<TestDetails> Tests
        {
            // Passes the view model's collection through; replacing the collection raises no
            // property change here.
            get { return jobItemViewModel.Tests; }
            set { jobItemViewModel.Tests = value; }
        }

        public ObservableCollection<JobWizardFormStateAllocation> JobItemParts
        {
            // Same pass-through as Tests, over the view model's Parts.
            get { return jobItemViewModel.Parts ; }
            set { jobItemViewModel.Parts = value; }
        }

        public string JobItemMemo
        {
            // The getter returns the local field, not the view model's Memo, so a memo already on
            // the view model shows here only after this setter has run; the setter writes both.
            get { return jobItemMemo; }
            set
            {
                jobItemMemo = value;
                jobItemViewModel.Memo = jobItemMemo;
                RaisePropertyChanged(() => JobItemMemo);
            }
        }

        /// <summary>
        /// These keep their own values and are not forwarded to the view model's properties of the
        /// same name, unlike Quantity.
        /// </summary>
        public bool OverrideStockCheck { get; set; }
        public bool Unique { get; set; }

        #endregion Public Properties

    }
}
