/*
 * Turns a JSON TestHistoryItem into data a dialog can bind to. The constructor checks both
 * strings, deserializes the item and builds TestName. It then stores the state key and raises
 * TestLoaded. Results exposes the item's result lines, and Initialise does nothing.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Enquiry
{
    /// <summary>
    /// Provides a view model for <see cref="TestHistoryItem"/> and converts the string to items and TestName.
    /// Used in <see cref="IViewTestHistoryDialog"/>.
    /// </summary>
    public class DisplayTestHistoryController : ViewModelBase, IMVVMController
    {
        private TestHistoryItem item;
        private string testName;

        public DisplayTestHistoryController(string serializedItem, string stateKey)
        {
            // Null, empty and whitespace-only strings are all rejected. Both checks throw
            // NullReferenceException with the parameter name as the message.
            if (string.IsNullOrWhiteSpace(serializedItem))
            {
                throw new NullReferenceException(nameof(serializedItem));
            }

            if (string.IsNullOrWhiteSpace(stateKey))
            {
                throw new NullReferenceException(nameof(stateKey));
            }

            item = JsonConvert.DeserializeObject<TestHistoryItem>(serializedItem);
            // ToShortDateString follows the current culture. For example, name "PAT" gives "PAT -
            // " followed by the short date in the device's format.
            TestName = item.TestName + " - " + item.TestDate.ToShortDateString();
            StateKey = stateKey;
            RaiseResultsLoaded();
        }

        public event EventHandler TestLoaded;

        public string StateKey { get; set; }

        /// <summary>
        /// Returns a fresh empty list when item or its Results is null, so bindings always get a
        /// list and never null.
        /// </summary>
        public List<TestHistoryItem.TestResLine> Results => item?.Results ?? new List<TestHistoryItem.TestResLine>();

        public string TestName
        {
            get => testName;
            set
            {
                testName = value;
                RaisePropertyChanged(() => TestName);
            }
        }

        public void Initialise()
        {
        }

        private void RaiseResultsLoaded()
        {
            TestLoaded?.Invoke(this, new EventArgs());
        }
    }
}
