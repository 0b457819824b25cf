/*
 * Bindable view-model base that exposes a ComposedSubGroupDetails through properties that raise
 * change notifications.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public abstract class ComposedSubGroupDetailsBindingBase : ViewModelBase
    {
        /// <summary>
        /// A subclass must set this before Code, Name or ComposedItems is read or written;
        /// otherwise they throw NullReferenceException.
        /// </summary>
        protected ComposedSubGroupDetails details;
        private bool enableDisassembly;

        /// <summary>
        /// Setters write through to details, so the model and the binding stay the same object.
        /// </summary>
        public string Code { get => details.GroupCode; set { details.GroupCode = value; RaisePropertyChanged(() => Code); } }
        public string Name { get => details.Name; set { details.Name = value; RaisePropertyChanged(() => Name); } }
        public ObservableCollection<ComposedItem> ComposedItems { get => details.ComposedItems; set { details.ComposedItems = value; RaisePropertyChanged(() => ComposedItems); } }
        public bool EnableDisassembly { get => enableDisassembly; set { enableDisassembly = value; RaisePropertyChanged(() => EnableDisassembly); } }
    }
}
