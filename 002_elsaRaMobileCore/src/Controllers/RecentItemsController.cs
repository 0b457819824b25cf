/*
 * Lists recent items newest first from the session's database table and, for a chosen item, builds
 * the context menu options that fit its type. The session passed to the constructor is kept and
 * used both for the table read and for the off-hire settings that decide whether hire items get an
 * off-hire entry. GetContextOptions builds a fresh list on every call, and each option supplies
 * its own display title through GetTitle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Controllers
{
    public class RecentItemsController
    {
        /// <summary>
        /// Set once by the constructor. GetItems reads the table through it, and the off-hire
        /// helpers take it to read their settings.
        /// </summary>
        private Session session;

        public RecentItemsController(Session session)
        {
            this.session = session;
        }

        public List<RecentItem> GetItems()
        {
            // Sorts on CreationDate descending so the newest item comes first. ToList hands the
            // caller its own list rather than a live query.
            return session.DBData.GetTable<RecentItem>().OrderByDescending(x => x.CreationDate).ToList();    
        }

        public List<ContextOption> GetContextOptions(RecentItem item)
        {
            List<ContextOption> result = new List<ContextOption>();

            // An item type with no case below adds nothing, so the caller gets an empty list
            // rather than null.
            switch (item.Type)
            {
                // Hire is the only type whose options depend on settings, so its list is built in
                // a separate method.
                case RecentItem.TypeEnum.Hire:
                    GetHireContextOptions(result);
                    break;
                case RecentItem.TypeEnum.Sale:
                    result.Add(new ContextOption(ContextOption.TypeEnum.SaleEnquiry));
                    result.Add(new ContextOption(ContextOption.TypeEnum.SaleAllocation));
                    break;
                case RecentItem.TypeEnum.Stock:
                    result.Add(new ContextOption(ContextOption.TypeEnum.StockEnquiry));
                    break;
                case RecentItem.TypeEnum.Delivery:
                    result.Add(new ContextOption(ContextOption.TypeEnum.Delivery));
                    break;
                case RecentItem.TypeEnum.Collection:
                    result.Add(new ContextOption(ContextOption.TypeEnum.Collection));
                    break;
                case RecentItem.TypeEnum.Exchange:
                    result.Add(new ContextOption(ContextOption.TypeEnum.Exchange));
                    break;
                case RecentItem.TypeEnum.WorkshopWizard:
                    result.Add(new ContextOption(ContextOption.TypeEnum.WorkshopWizard));
                    break;
            }

            return result;
        }

        /// <summary>
        /// Appends to the caller's list instead of returning one. Enquiry and allocation are always
        /// added. Off-hire is added only when both helper checks return false. For example, if
        /// UseCollectionOffhire is true, the hire menu ends with just HireEnquiry and
        /// HireAllocation.
        /// </summary>
        private void GetHireContextOptions(List<ContextOption> result)
        {
            result.Add(new ContextOption(ContextOption.TypeEnum.HireEnquiry));
            result.Add(new ContextOption(ContextOption.TypeEnum.HireAllocation));

            if (!OffHireOptionsHelper.UseCollectionOffhire(session) && !OffHireOptionsHelper.UseOHNCOffhire(session))
            {
                result.Add(new ContextOption(ContextOption.TypeEnum.HireOffhire));
            }
        }
        
        /// <summary>
        /// An immutable menu entry. The type is fixed by the constructor, and the private setter
        /// stops outside code from changing it.
        /// </summary>
        public class ContextOption
        {
            public enum TypeEnum
            {
                HireEnquiry,
                HireAllocation,
                HireOffhire,
                Delivery,
                Collection,
                Exchange,
                SaleEnquiry,
                SaleAllocation,
                StockEnquiry,
                WorkshopWizard
            }

            public ContextOption(TypeEnum type)
            {
                Type = type;
            }

            public TypeEnum Type { get; private set; }

            /// <summary>
            /// Maps each option to its display string; any type without a case returns an empty
            /// string.
            /// </summary>
            public string GetTitle()
            {
                string result = string.Empty;
                switch (Type)
                {
                    case TypeEnum.HireEnquiry:
                        result = Strings.ContractEnquiry;
                        break;
                    case TypeEnum.HireAllocation:
                        result = Strings.HireAllocation;
                        break;
                    case TypeEnum.HireOffhire:
                        result = Strings.OffHire;
                        break;
                    case TypeEnum.Delivery:
                        result = Strings.Delivery;
                        break;
                    case TypeEnum.Collection:
                        result = Strings.Collection;
                        break;
                    case TypeEnum.Exchange:
                        result = Strings.Exchange;
                        break;
                    case TypeEnum.SaleEnquiry:
                        result = Strings.OrderEnquiry;
                        break;
                    case TypeEnum.SaleAllocation:
                        result = Strings.SaleAllocation;
                        break;
                    case TypeEnum.StockEnquiry:
                        result = Strings.StockInfo;
                        break;
                    case TypeEnum.WorkshopWizard:
                        result = Strings.WorkshopJob;
                        break;
                }

                return result;
            }
        }
    }
}
