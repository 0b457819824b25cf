/*
 * Exposes the job header of a corporate workshop job as bindable properties, keeping the values in
 * a nested JobCreationViewModel rather than in fields of its own. Most setters write through to
 * that model and raise a property change. The index properties turn a spinner position into the
 * enum stored on the model, using the item's DatabaseId. This class never assigns viewModel, so a
 * derived class must set it, along with Statuses and JobTypes, before any bound property is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation
{
    public class JobCreationControllerBindingBase : ViewModelBase
    {
        /// <summary>
        /// Shared store for every header property below; replacing it changes all of them at once
        /// without raising change events.
        /// </summary>
        protected JobCreationViewModel viewModel;

        private bool lockJobHeaderAccountControls;
        public bool LockJobHeaderAccountControls
        {
            get
            {
                return lockJobHeaderAccountControls;
            }
            set
            {
                // Once any created item carries a customer code, the header account stays locked
                // and setting false has no effect. For example, with one created item whose
                // CustomerCode is "C1", assigning false still stores true.
                lockJobHeaderAccountControls = value || CreatedItemsList.Any(a => !string.IsNullOrWhiteSpace(a.CustomerCode));
                RaisePropertyChanged(() => LockJobHeaderAccountControls);
            }
        }

        /// <summary>
        /// Must be filled before StatusIndex or OriginalStatusIndex is set, and each entry's
        /// DatabaseId must hold a value.
        /// </summary>
        public List<SpinnerItem> Statuses { get; set; }

        private int statusIndex;
        public int StatusIndex
        {
            get
            {
                return statusIndex;
            }
            set
            {
                statusIndex = value;
                // An index outside Statuses throws, and a null DatabaseId throws on .Value. For
                // example, an entry at index 2 whose DatabaseId is 3 stores (StatusEnum)3 on the
                // model.
                var status = Statuses[value];
                viewModel.Status = (WorksOrder.StatusEnum)status.DatabaseId.Value;
                RaisePropertyChanged(() => StatusIndex);
            }
        }

        private int originalStatusIndex;
        public int OriginalStatusIndex
        {
            get
            {
                return originalStatusIndex;
            }
            set
            {
                originalStatusIndex = value;
                var originalStatus = Statuses[value];
                // Same mapping as StatusIndex, but written to OriginalStatus, leaving Status
                // untouched.
                viewModel.OriginalStatus = (WorksOrder.StatusEnum)originalStatus.DatabaseId.Value;
                RaisePropertyChanged(() => OriginalStatusIndex);
            }
        }

        public List<SpinnerItem> JobTypes { get; set; }

        private int typeIndex;
        public int TypeIndex
        {
            get
            {
                return typeIndex;
            }
            set
            {
                typeIndex = value;
                var type = JobTypes[value];
                // Maps JobTypes the same way. SelectedHeaderType reads the result back but raises
                // no change of its own when this runs.
                viewModel.Type = (WorksOrder.TypeEnum)type.DatabaseId.Value;
                RaisePropertyChanged(() => TypeIndex);
            }
        }

        public WorksOrder.TypeEnum SelectedHeaderType
        {
            get
            {
                return viewModel.Type;
            }
        }

        /// <summary>
        /// AccountCode and AccountName map to the model's AccountNumber and AccountName; unlike the
        /// item creation bindings, setting the code here does not clear the name.
        /// </summary>
        public string AccountCode
        {
            get
            {
                return viewModel.AccountNumber;
            }
            set
            {
                viewModel.AccountNumber = value;
                RaisePropertyChanged(() => AccountCode);
            }
        }

        public string AccountName
        {
            get
            {
                return viewModel.AccountName;
            }
            set
            {
                viewModel.AccountName = value;
                RaisePropertyChanged(() => AccountName);
            }
        }

        public string JobManagerCode
        {
            get
            {
                return viewModel.JobManagerCode;
            }
            set
            {
                viewModel.JobManagerCode = value;
                RaisePropertyChanged(() => JobManagerCode);
            }
        }

        public string JobManagerName
        {
            get
            {
                return viewModel.JobManagerName;
            }
            set
            {
                viewModel.JobManagerName = value;
                RaisePropertyChanged(() => JobManagerName);
            }
        }

        public string JobManagerUserName
        {
            get
            {
                return viewModel.JobManagerUserName;
            }
            set
            {
                viewModel.JobManagerUserName = value;
                RaisePropertyChanged(() => JobManagerUserName);
            }
        }

        /// <summary>
        /// Bound as ContractNumber but stored in the model's ContNo.
        /// </summary>
        public string ContractNumber
        {
            get
            {
                return viewModel.ContNo;
            }
            set
            {
                viewModel.ContNo = value;
                RaisePropertyChanged(() => ContractNumber);
            }
        }

        public string ContractDetails
        {
            get
            {
                return viewModel.ContractDetails;
            }
            set
            {
                viewModel.ContractDetails = value;
                RaisePropertyChanged(() => ContractDetails);
            }
        }

        public string ShortDesc
        {
            get
            {
                return viewModel.ShortDesc;
            }
            set
            {
                viewModel.ShortDesc = value;
                RaisePropertyChanged(() => ShortDesc);
            }
        }

        public DateTime EstimatedCompletionDate
        {
            get
            {
                return viewModel.EstimatedCompletionDate;
            }
            set
            {
                viewModel.EstimatedCompletionDate = value;
                RaisePropertyChanged(() => EstimatedCompletionDate);
            }
        }

        /// <summary>
        /// The three collection properties pass straight through to the model and raise no property
        /// change. JobItems and WorkshopJobDocuments still notify through their own collections,
        /// but CreatedItemsList is a plain List that is read only when LockJobHeaderAccountControls
        /// is set.
        /// </summary>
        public ObservableCollection<WorksOrderItem> JobItems
        {
            get { return viewModel.JobItems; }
            set { viewModel.JobItems = value; }
        }

        public List<StockItemCorporate> CreatedItemsList
        {
            get { return viewModel.CreatedItemsList; }
            set { viewModel.CreatedItemsList = value; }
        }

        public ObservableCollection<AttachedDocuments> WorkshopJobDocuments
        {
            get { return viewModel.WorkshopJobDocuments; }
            set { viewModel.WorkshopJobDocuments = value; }
        }

        /// <summary>
        /// Plain header state. JobTime and the three collections start non-null, so bound code can
        /// use them without a check; RecId and Jobdate have no bindable wrapper in this class.
        /// </summary>
        public class JobCreationViewModel
        {
            public string RecId { get; set; }
            public WorksOrder.TypeEnum Type { get; set; }
            public WorksOrder.StatusEnum Status { get; set; }
            public string AccountNumber { get; set; }
            public string AccountName { get; set; }
            public string JobManagerCode { get; set; }
            public string JobManagerName { get; set; }
            public string JobManagerUserName { get; set; }
            public DateTime Jobdate { get; set; }
            public DateTime EstimatedCompletionDate { get; set; }
            public string JobTime { get; set; } = string.Empty;
            public string ContNo { get; set; }
            public string ContractDetails { get; set; }
            public string ShortDesc { get; set; }
            public WorksOrder.StatusEnum OriginalStatus { get; set; }
            public ObservableCollection<WorksOrderItem> JobItems { get; set; } = new ObservableCollection<WorksOrderItem>();
            public List<StockItemCorporate> CreatedItemsList { get; set; } = new List<StockItemCorporate>();
            public ObservableCollection<AttachedDocuments> WorkshopJobDocuments { get; set; } = new ObservableCollection<AttachedDocuments>();
        }
    }
}
