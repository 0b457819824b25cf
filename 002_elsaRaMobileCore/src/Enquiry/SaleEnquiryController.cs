/*
 * Handles sales order enquiries. SearchForOrder fetches an order through OrderHelper into
 * SaleEnquiryFormState and raises FormStateChanged. If no order comes back, it also asks listeners
 * to open an advanced search filtered to orders. Reset swaps in an empty state, which puts the
 * form back into Search.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.Helpers;

namespace elsaRa.Mobile.Core.Enquiry
{
    public class SaleEnquiryFormState
    {
        public Order Order { get; set; }

        public SaleEnquiryFormState()
        {
        }

        /// <summary>
        /// Reports OrderLoaded whenever an order is held. Otherwise it reports Search.
        /// </summary>
        public FormStateEnum State
        {
            get
            {
                if (this.Order == null)
                {
                    return FormStateEnum.Search;
                }
                else
                {
                    return FormStateEnum.OrderLoaded;
                }
            }
        }

        public enum FormStateEnum
        {
            Search,
            OrderLoaded,
        }
    }

    public class SaleEnquiryController : IOrderSearch
    {
        private Session session;
        private OrderHelper orderHelper;

        public SaleEnquiryController(Session session)
        {
            this.session = session;
            this.orderHelper = new OrderHelper(this.session);
            State = new SaleEnquiryFormState();
        }

        public event EventHandler FormStateChanged;
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchOrder;

        public SaleEnquiryFormState State { get; set; }

        public Order Order
        {
            get
            {
                return this.State.Order;
            }
        }

        public bool OrderLoaded
        {
            get
            {
                return State.Order != null;
            }
        }

        /// <summary>
        /// The order number goes to OrderHelper unchecked. The stored order is replaced even when
        /// the lookup returns null, so a miss clears the previous order.
        /// </summary>
        public bool SearchForOrder(string orderNo)
        {
            bool orderFound = false;

            State.Order = this.orderHelper.GetOrder(orderNo);
            if (State.Order != null)
            {
                orderFound = true;
            }

            // The state change is raised before the advanced search, so the form is already
            // cleared when the search screen opens.
            this.RaiseStateChanged();
            if (!orderFound)
            {
                this.RaiseShowAdvancedSearch(orderNo);
            }

            return orderFound;
        }

        public void Reset()
        {
            this.State = new SaleEnquiryFormState();
            RaiseStateChanged();
        }

        private void RaiseStateChanged()
        {
            if (FormStateChanged != null)
            {
                this.FormStateChanged(this, new EventArgs());
            }
        }

        private void RaiseShowAdvancedSearch(string searchText)
        {
            if (ShowAdvancedSearchOrder != null)
            {
                ShowAdvancedSearchEventArgs e = new ShowAdvancedSearchEventArgs();
                e.SearchText = searchText;
                // Marks the advanced search as an order search so that screen can apply the
                // matching filter.
                e.SearchFilter = (int)OrderSearchFilterEnum.OrderSearch;
                ShowAdvancedSearchOrder(this, e);
            }
        }
    }
}
