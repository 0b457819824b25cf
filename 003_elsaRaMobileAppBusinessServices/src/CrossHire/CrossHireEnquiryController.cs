/*
 * Exposes a cross-hire order's details to data binding and loads them for one order number. The
 * base class wraps a CrossHireDetails object. Each property reads from and writes to that object
 * and raises a change notification on set, keeping no copy of its own. The derived controller
 * checks its inputs. Its Initialise then deserialises the order's stored search result into the
 * object, after which the properties can be used.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire
{
    public class CrossHireEnquiryControllerBase : ViewModelBase
    {
        /// <summary>
        /// Stays null until a derived class loads it; every property below dereferences it, so
        /// using one before loading throws NullReferenceException.
        /// </summary>
        protected CrossHireDetails crossHire;

        public OfficePopHdrStatus Status
        {
            get { return crossHire.Status; }
            set
            {
                crossHire.Status = value;
                // The expression names the property for listeners. The event is raised on every
                // set, even when the value is unchanged.
                RaisePropertyChanged(() => Status);
            }
        }

        public string OrderNumber
        {
            get { return crossHire.OrderNumber; }
            set
            {
                crossHire.OrderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        public string Account
        {
            get { return crossHire.Account; }
            set
            {
                crossHire.Account = value;
                RaisePropertyChanged(() => Account);
            }
        }

        public string OrderedBy
        {
            get { return crossHire.OrderedBy; }
            set
            {
                crossHire.OrderedBy = value;
                RaisePropertyChanged(() => OrderedBy);
            }
        }

        public string CollectionInstructions
        {
            get { return crossHire.CollectionInstructions; }
            set
            {
                crossHire.CollectionInstructions = value;
                RaisePropertyChanged(() => CollectionInstructions);
            }
        }

        public string ReturnInstructions
        {
            get { return crossHire.ReturnInstructions; }
            set
            {
                crossHire.ReturnInstructions = value;
                RaisePropertyChanged(() => ReturnInstructions);
            }
        }

        public string DeliveryName
        {
            get { return crossHire.DeliveryName; }
            set
            {
                crossHire.DeliveryName = value;
                RaisePropertyChanged(() => DeliveryName);
            }
        }

        public string DeliveryAddress
        {
            get { return crossHire.DeliveryAddress; }
            set
            {
                crossHire.DeliveryAddress = value;
                RaisePropertyChanged(() => DeliveryAddress);
            }
        }

        public string PhoneNumber
        {
            get { return crossHire.PhoneNumber; }
            set
            {
                crossHire.PhoneNumber = value;
                RaisePropertyChanged(() => PhoneNumber);
            }
        }

        public DateTime CollectionDate
        {
            get { return crossHire.CollectionDate; }
            set
            {
                crossHire.CollectionDate = value;
                RaisePropertyChanged(() => CollectionDate);
            }
        }

        public DateTime ReturnDate
        {
            get { return crossHire.ReturnDate; }
            set
            {
                crossHire.ReturnDate = value;
                RaisePropertyChanged(() => ReturnDate);
            }
        }

        public string InternalMemo
        {
            get { return crossHire.InternalMemo; }
            set
            {
                crossHire.InternalMemo = value;
                RaisePropertyChanged(() => InternalMemo);
            }
        }

        public string ExternalMemo
        {
            get { return crossHire.ExternalMemo; }
            set
            {
                crossHire.ExternalMemo = value;
                RaisePropertyChanged(() => ExternalMemo);
            }
        }

        public ObservableCollection<PopItem> Items
        {
            // Adding or removing items is reported by the ObservableCollection itself; this setter
            // reports only the replacement of the whole collection.
            get { return crossHire.Items; }
            set
            {
                crossHire.Items = value;
                RaisePropertyChanged(() => Items);
            }
        }
    }

    public class CrossHireEnquiryController : CrossHireEnquiryControllerBase, IMVVMController
    {
        protected readonly IAppServices session;
        protected readonly string orderNumber;

        public CrossHireEnquiryController(IAppServices session, string orderNumber)
            : base()
        {
            // A blank order number is refused here because it is the lookup key used by
            // Initialise.
            if (string.IsNullOrWhiteSpace(orderNumber))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(orderNumber));
            }

            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.orderNumber = orderNumber;
        }

        /// <summary>
        /// Virtual so the drop-off controller can try its saved state before falling back to the
        /// search result.
        /// </summary>
        public virtual void Initialise()
        {
            // Reloading needs crossHire cleared first, since a loaded object is never replaced
            // here.
            if (crossHire != null)
            {
                return;
            }

            // SingleOrDefault throws InvalidOperationException when two search results share the
            // order number. When there is none it gives null, which leads to the ArgumentException
            // below.
            CrossHireSearchResult search = session.DBData.GetTable<CrossHireSearchResult>().Where(a => a.OrderNumber == orderNumber).SingleOrDefault();

            if (search == null)
            {
                throw new ArgumentException("Failed to obtain data");
            }

            // The whole details object, including its Items collection, comes from the JSON stored
            // with the search result.
            crossHire = JsonConvert.DeserializeObject<CrossHireDetails>(search.SerializedData);
        }
    }
}
