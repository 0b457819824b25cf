/*
 * Handles hire contract enquiries. SearchForContract looks up a contract by number through
 * ContractHelper and stores it in HireEnquiryFormState, whose State reports Search or
 * ContractLoaded depending on whether a contract is held. After every search, FormStateChanged is
 * raised, and the advanced contract search is also raised when nothing was found. Two SortItems
 * overloads, one for prep-list items and one for contract items, reorder lines only when the
 * session's system options supply a filter keyword and the session is not corporate.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.Helpers;
using Newtonsoft.Json;

namespace elsaRa.Mobile.Core.Enquiry
{
    public class HireEnquiryFormState
    {
        public Contract Contract { get; set; }

        public HireEnquiryFormState()
        {
        }

        public FormStateEnum State
        {
            get
            {
                if (this.Contract == null)
                {
                    return FormStateEnum.Search;
                }
                else
                {
                    return FormStateEnum.ContractLoaded;
                }
            }
        }

        public enum FormStateEnum
        {
            Search,
            ContractLoaded,
        }
    }

    /// <summary>
    /// Implements the non-generic contract-search interface and both generic ones, so one
    /// controller serves contract lookups and the sorting of both item types.
    /// </summary>
    public class HireEnquiryController : IContractSearch<ContractPrepListItem>, IContractSearch, IContractSearch<ContractItem>
    {
        private Session session;
        private ContractHelper contractHelper;

        public HireEnquiryController(Session session)
        {
            this.session = session;
            this.contractHelper = new ContractHelper(this.session);
            State = new HireEnquiryFormState();
        }

        public event EventHandler FormStateChanged;
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchContract;

        public HireEnquiryFormState State { get; set; }

        public CommonData.Models.Contract Contract
        {
            get
            {
                return this.State.Contract;
            }
        }
        public bool ContractLoaded
        {
            get
            {
                return this.State.Contract != null;
            }
        }

        /// <summary>
        /// The explicit interface member simply forwards to the public method, so both paths behave
        /// the same.
        /// </summary>
        bool IContractSearch.SearchForContract(string contNo)
        {
            return SearchForContract(contNo);
        }

        public bool SearchForContract(string contNo)
        {
            bool contractFound = false;

            // Cleared first, so a failed or empty search never leaves the previous contract in
            // place.
            State.Contract = null;
            // A null or empty number skips the lookup but still raises the state change and the
            // advanced search, passing the empty text along.
            if (!string.IsNullOrEmpty(contNo))
            {
                State.Contract = this.contractHelper.GetContract(contNo);
                if (State.Contract != null)
                {
                    contractFound = true;
                }
            }

            this.FormStateChanged?.Invoke(this, new EventArgs());
            if (!contractFound)
            {
                ShowAdvancedSearchContract?.Invoke(this, new ShowAdvancedSearchEventArgs() { SearchText = contNo });
            }

            return contractFound;
        }

        public List<ContractPrepListItem> SortItems(List<ContractPrepListItem> items)
        {
            // Keys are matched case-insensitively, so a keyword of "itemnumber" selects the ItemNo
            // sort.
            var sortMapping = new Dictionary<string, Func<ContractPrepListItem, object>>(StringComparer.OrdinalIgnoreCase)
            {
                { "ItemDescription", x => x.Description },
                { "ItemNumber", x => x.ItemNo },
                { "SubGroup", x => x.Description }
            };

            var filterKeyword = this.session.MobileSystemOptions?.FilterKeyword;

            // Returns the same list instance unchanged when there is no keyword or the session is
            // corporate.
            if (string.IsNullOrEmpty(filterKeyword) || this.session.IsCorporate)
            {
                return items;
            }
            else
            {
                // The keyword chooses a column from sortMapping. Each item's Parent and InspRecId
                // are also passed to SortingHelper.SortByProperty.
                return SortingHelper.SortByProperty(
                    items,
                    sortMapping,
                    filterKeyword,
                    x => x.Parent,
                    x => x.InspRecId);
            }

        }

        public void Reset()
        {
            State = new HireEnquiryFormState();
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Uses the same mapping and conditions as the prep-list overload, but reads the parent and
        /// record id from InspPARITEM and InspRECID.
        /// </summary>
        public List<ContractItem> SortItems(List<ContractItem> items)
        {
            var sortMapping = new Dictionary<string, Func<ContractItem, object>>(StringComparer.OrdinalIgnoreCase)
            {
                { "ItemDescription", x => x.Description },
                { "ItemNumber", x => x.ItemNo },
                { "SubGroup", x => x.Description }
            };

            var filterKeyword = this.session.MobileSystemOptions?.FilterKeyword;

            if (string.IsNullOrEmpty(filterKeyword) || this.session.IsCorporate)
            {
                return items;
            }
            else
            {
                return SortingHelper.SortByProperty(
                    items,
                    sortMapping,
                    filterKeyword,
                    x => x.InspPARITEM,
                    x => x.InspRECID);
            }
        }
    }
}
