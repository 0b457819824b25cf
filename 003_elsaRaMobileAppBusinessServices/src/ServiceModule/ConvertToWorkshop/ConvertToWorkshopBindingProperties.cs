/*
 * Holds the bindable state for converting a stock item's service record into a workshop job:
 * quantity, notes, save flag and job-type picker, each raising MVVM Light change notifications so
 * bound controls refresh. Setting Quantity also re-raises the minus, plus and invalid flags, which
 * compare against ServiceRecord.Qty, so ServiceRecord must be set before those flags are read. The
 * type picker maps an index into JobTypes, which must be filled, through its protected setter,
 * before TypeNames or TypeIndex are used.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ConvertToWorkshop
{
    public class ConvertToWorkshopBindingProperties : ViewModelBase
    {
        private double quantity;
        private bool saveEnabled;
        private string notes;
        private List<string> typeNames;
        private int typeIndex;
        private WorkshopJobType selectedJobType;

        public StockItemServiceRecord ServiceRecord { get; set; }

        public string Description { get; set; }
        public string ItemNo { get; set; }

        /// <summary>
        /// With a description it gives "ItemNo - Description", e.g. "A1 - Drill"; a blank or
        /// whitespace description gives ItemNo alone.
        /// </summary>
        public string ItemDetails => !string.IsNullOrWhiteSpace(Description) ? $"{ItemNo} - {Description}" : ItemNo;

        public double Quantity
        {
            get => quantity;
            set
            {
                quantity = value;

                // The derived flags have no backing fields, so they are notified here; a new flag
                // based on Quantity needs its own line.
                RaisePropertyChanged(() => Quantity);
                RaisePropertyChanged(() => MinusEnabled);
                RaisePropertyChanged(() => InvalidQuantity);
                RaisePropertyChanged(() => PlusEnabled);
            }
        }

        /// <summary>
        /// Enabled only above 1, so stepping down stops at 1: a quantity of 2 enables it and 1
        /// disables it.
        /// </summary>
        public bool MinusEnabled => Quantity > 1;

        public bool PlusEnabled => Quantity < ServiceRecord.Qty;

        /// <summary>
        /// With ServiceRecord.Qty of 5, a quantity of 5 disables plus but is valid, while 6 is
        /// invalid.
        /// </summary>
        public bool InvalidQuantity => Quantity > ServiceRecord.Qty;

        public bool SaveEnabled
        {
            get => saveEnabled;
            set
            {
                saveEnabled = value;

                RaisePropertyChanged(() => SaveEnabled);
            }
        }

        public string Notes
        {
            get => notes;
            set
            {
                notes = value;

                RaisePropertyChanged(() => Notes);
            }
        }

        /// <summary>
        /// Built once from JobTypes on first read and then cached, so later changes to JobTypes do
        /// not show here.
        /// </summary>
        public List<string> TypeNames => typeNames ?? (typeNames = JobTypes.Select(a => a.Name).ToList());

        public List<WorkshopJobType> JobTypes { get; protected set; }

        public int TypeIndex
        {
            get => typeIndex;
            set
            {
                typeIndex = value;

                // The value must be a valid index into JobTypes, because it is used directly as
                // the list index.
                SelectedJobType = JobTypes[typeIndex];

                RaisePropertyChanged(() => SelectedJobType);
            }
        }

        public WorkshopJobType SelectedJobType
        {
            get => selectedJobType;
            set
            {
                // The selection is replaced only when nothing is selected yet or the Type differs;
                // a value with the same Type keeps the old instance and raises nothing.
                if (selectedJobType == null || value.Type != selectedJobType.Type)
                {
                    selectedJobType = value;

                    RaisePropertyChanged(() => SelectedJobType);
                }
            }
        }
    }
}
