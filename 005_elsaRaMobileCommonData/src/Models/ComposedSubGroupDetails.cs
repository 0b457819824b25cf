/*
 * Groups a sub-group's code, name and test code with its Template lines and its built
 * ComposedItems.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ComposedSubGroupDetails
    {
        public string GroupCode { get; set; }

        public string Name { get; set; }

        public string AssemblyTestCode { get; set; }

        /// <summary>
        /// Starts as null, unlike ComposedItems, which starts as an empty observable collection.
        /// </summary>
        public List<ComposedSubGroupCompositionItem> Template { get; set; }

        public ObservableCollection<ComposedItem> ComposedItems { get; set; } = new ObservableCollection<ComposedItem>();
    }
}
