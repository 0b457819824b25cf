#region references

using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Common.Resources;

#endregion

namespace elsaRa.Mobile.Core.Email
{
    /// <summary>
    /// The jm collection note controller.
    /// </summary>
    public class JMCollectionNoteController : SendEmailController
    {
        #region Fields

        /// <summary>
        /// The journey number.
        /// </summary>
        protected string journeyNumber;

        /// <summary>
        /// The ohr no.
        /// </summary>
        protected string OHRNo;

        /// <summary>
        /// The mobile rec id.
        /// </summary>
        private string mobileRecId;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JMCollectionNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="journeyNumber">
        /// The journey number.
        /// </param>
        /// <param name="OHRNo">
        /// The ohr no.
        /// </param>
        /// <param name="contractNo">
        /// The contract no.
        /// </param>
        /// <param name="mobileRecId">
        /// The mobile rec id.
        /// </param>
        public JMCollectionNoteController(
            Session session, string address1, string journeyNumber, string OHRNo, string contractNo, string mobileRecId)
            : base(session, address1, EmailType.JMCollectionNote)
        {
            this.journeyNumber = journeyNumber;
            this.OHRNo = OHRNo;
            this.ContractNo = contractNo;
            this.mobileRecId = mobileRecId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets ContractNo.
        /// </summary>
        public string ContractNo { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The journey number is sent as the transaction number parameter.
            tran.Parameters.Add(ParameterType.TranNo, this.journeyNumber);
            tran.Parameters.Add(ParameterType.OHRNo, this.OHRNo);
            tran.Parameters.Add(ParameterType.ContNo, this.ContractNo);
            tran.Parameters.Add(ParameterType.RecId, this.mobileRecId);
        }
        #endregion
    }

    /// <summary>
    /// The delivery note controller.
    /// </summary>
    public class DeliveryNoteController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="deliveryNumber">
        /// The delivery number.
        /// </param>
        /// <param name="contNo">
        /// The cont no.
        /// </param>
        public DeliveryNoteController(Session session, string address1, long deliveryNumber, string contNo)
            : base(session, address1, EmailType.DeliveryNote)
        {
            this.deliveryNumber = deliveryNumber;
            this.contNo = contNo;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The cont no.
        /// </summary>
        protected string contNo;

        /// <summary>
        /// The delivery number.
        /// </summary>
        protected long deliveryNumber;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The delivery number is sent as a long in the delivery-number parameter.
            tran.Parameters.Add(ParameterType.DelNo, this.deliveryNumber);
            tran.Parameters.Add(ParameterType.ContNo, this.contNo);
        }
        #endregion
    }

    /// <summary>
    /// The SO delivery note controller.
    /// </summary>
    public class SODeliveryNoteController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SODeliveryNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="deliveryNumber">
        /// The delivery number.
        /// </param>
        /// <param name="orderNo">
        /// The order no.
        /// </param>
        public SODeliveryNoteController(Session session, string address1, long deliveryNumber, string orderNo)
            : base(session, address1, EmailType.SalesOrderDeliveryNote)
        {
            this.deliveryNumber = deliveryNumber;
            this.orderNo = orderNo;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The delivery number.
        /// </summary>
        protected long deliveryNumber;

        /// <summary>
        /// The order no.
        /// </summary>
        protected string orderNo;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // A sales-order delivery note sends the order number where other delivery notes send
            // the contract number.
            tran.Parameters.Add(ParameterType.DelNo, this.deliveryNumber);
            tran.Parameters.Add(ParameterType.OrderNo, this.orderNo);
        }
        #endregion
    }

    /// <summary>
    /// The collection note controller.
    /// </summary>
    public class CollectionNoteController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="collectionNumber">
        /// The collection number.
        /// </param>
        /// <param name="contractNumber">
        /// The contract number.
        /// </param>
        public CollectionNoteController(Session session, string address1, long collectionNumber, string contractNumber)
            : base(session, address1, EmailType.CollectionNote)
        {
            this.collectionNumber = collectionNumber;
            this.contractNumber = contractNumber;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The collection number.
        /// </summary>
        protected long collectionNumber;

        /// <summary>
        /// The contract number.
        /// </summary>
        protected string contractNumber;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The collection number is sent as a long alongside the contract number.
            tran.Parameters.Add(ParameterType.CollNo, this.collectionNumber);
            tran.Parameters.Add(ParameterType.ContNo, this.contractNumber);
        }
        #endregion
    }

    /// <summary>
    /// The exchange note controller.
    /// </summary>
    public class ExchangeNoteController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="offHireNumber">
        /// The off hire number.
        /// </param>
        /// <param name="contNo">
        /// The cont no.
        /// </param>
        public ExchangeNoteController(Session session, string address1, long offHireNumber, string contNo)
            : base(session, address1, EmailType.ExchangeNote)
        {
            this.offHireNumber = offHireNumber;
            this.contNo = contNo;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The cont no.
        /// </summary>
        protected string contNo;

        /// <summary>
        /// The off hire number.
        /// </summary>
        protected long offHireNumber;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The off-hire number travels in the delivery-number parameter.
            tran.Parameters.Add(ParameterType.DelNo, this.offHireNumber);
            tran.Parameters.Add(ParameterType.ContNo, this.contNo);
        }
        #endregion
    }

    /// <summary>
    /// The service visit controller.
    /// </summary>
    public class ServiceVisitController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceVisitController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="routeItemRecId">
        /// The route item rec id.
        /// </param>
        /// <param name="contractNumber">
        /// The contract number.
        /// </param>
        /// <param name="documentNumber">
        /// The document number.
        /// </param>
        public ServiceVisitController(
            Session session, string address1, string routeItemRecId, string contractNumber, string documentNumber)
            : base(session, address1, EmailType.ServiceVisit)
        {
            this.routeItemRecId = routeItemRecId;
            this.contractNumber = contractNumber;
            this.documentNumber = documentNumber;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The contract number.
        /// </summary>
        protected string contractNumber;

        /// <summary>
        /// The document number.
        /// </summary>
        protected string documentNumber;

        /// <summary>
        /// The inspection rec id.
        /// </summary>
        protected string inspRecId;

        /// <summary>
        /// The route item rec id.
        /// </summary>
        protected string routeItemRecId;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // Only the route item, contract and document numbers are sent.
            tran.Parameters.Add(ParameterType.RouteItemRecId, this.routeItemRecId);
            tran.Parameters.Add(ParameterType.ContNo, this.contractNumber);
            tran.Parameters.Add(ParameterType.DocNo, this.documentNumber);
        }
        #endregion
    }

    /// <summary>
    /// The wrk job sheet controller.
    /// </summary>
    public class WrkJobSheetController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WrkJobSheetController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="jobNo">
        /// The job no.
        /// </param>
        public WrkJobSheetController(Session session, string address1, string jobNo)
            : base(session, address1, EmailType.WorkshopJobSheetSummaryEmail)
        {
            this.jobNo = jobNo;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The job no.
        /// </summary>
        protected string jobNo;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The job sheet is identified by job number alone.
            tran.Parameters.Add(ParameterType.JobNo, this.jobNo);
        }
        #endregion
    }

    /// <summary>
    /// The test cert controller.
    /// </summary>
    public class TestCertController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TestCertController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="mobileRecid">
        /// The mobile recid.
        /// </param>
        public TestCertController(Session session, string address1, string mobileRecid)
            : base(session, address1, EmailType.TestCertificate)
        {
            this.mobileRecid = mobileRecid;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The mobile recid.
        /// </summary>
        protected string mobileRecid;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The certificate is identified by the mobile record id sent as the test record id.
            tran.Parameters.Add(ParameterType.TestRecId, this.mobileRecid);
        }
        #endregion
    }

    /// <summary>
    /// The off hire note controller.
    /// </summary>
    public class OffHireNoteController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OffHireNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="mobileRecId">
        /// The mobile rec id.
        /// </param>
        /// <param name="contNo">
        /// The cont no.
        /// </param>
        public OffHireNoteController(Session session, string address1, string mobileRecId, string contNo)
            : base(session, address1, EmailType.OffHireNote)
        {
            this.mobileRecId = mobileRecId;
            this.contNo = contNo;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The cont no.
        /// </summary>
        protected string contNo;

        /// <summary>
        /// The mobile rec id.
        /// </summary>
        protected string mobileRecId;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            tran.Parameters.Add(ParameterType.RecId, this.mobileRecId);
            tran.Parameters.Add(ParameterType.ContNo, this.contNo);
        }
        #endregion
    }

    /// <summary>
    /// The mobile time sheet controller.
    /// </summary>
    public class MobileTimeSheetController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileTimeSheetController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="ciRecId">
        /// The ci rec id.
        /// </param>
        /// <param name="weekStart">
        /// The week start.
        /// </param>
        public MobileTimeSheetController(Session session, string address1, string ciRecId, string weekStart)
            : base(session, address1, EmailType.MobileTimeSheet)
        {
            this.ciRecId = ciRecId;
            this.weekStart = weekStart;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The ci rec id.
        /// </summary>
        protected string ciRecId;

        /// <summary>
        /// The week start.
        /// </summary>
        protected string weekStart;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The record id goes in the test-record-id parameter and the week start is passed as
            // text, not parsed here.
            tran.Parameters.Add(ParameterType.TestRecId, this.ciRecId);
            tran.Parameters.Add(ParameterType.DateValue, this.weekStart);
        }
        #endregion
    }

    /// <summary>
    /// The jm_ hop_ delivery note controller.
    /// </summary>
    public class JM_HOP_DeliveryNoteController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JM_HOP_DeliveryNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="journeyNumber">
        /// The journey number.
        /// </param>
        /// <param name="contractNumber">
        /// The contract number.
        /// </param>
        /// <param name="mobileActionRecId">
        /// The mobile action rec id.
        /// </param>
        public JM_HOP_DeliveryNoteController(
            Session session, string address1, long journeyNumber, string contractNumber, string mobileActionRecId)
            : base(session, address1, EmailType.JMDeliveryNote)
        {
            this.journeyNumber = journeyNumber;
            this.contractNumber = contractNumber;
            this.mobileActionRecId = mobileActionRecId;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The contract number.
        /// </summary>
        protected string contractNumber;

        /// <summary>
        /// The journey number.
        /// </summary>
        protected long journeyNumber;

        /// <summary>
        /// The mobile action rec id.
        /// </summary>
        protected string mobileActionRecId;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // The journey number, a long, is sent in the test-record-id parameter.
            tran.Parameters.Add(ParameterType.TestRecId, this.journeyNumber);
            tran.Parameters.Add(ParameterType.ContNo, this.contractNumber);
            tran.Parameters.Add(ParameterType.RecId, this.mobileActionRecId);
        }
        #endregion
    }

    /// <summary>
    /// The jm_ sop_ delivery note controller.
    /// </summary>
    public class JM_SOP_DeliveryNoteController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JM_SOP_DeliveryNoteController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="journeyNumber">
        /// The journey number.
        /// </param>
        /// <param name="contractNumber">
        /// The contract number.
        /// </param>
        /// <param name="mobileActionRecId">
        /// The mobile action rec id.
        /// </param>
        public JM_SOP_DeliveryNoteController(
            Session session, string address1, long journeyNumber, string contractNumber, string mobileActionRecId)
            : base(session, address1, EmailType.SalesOrderJMDelNote)
        {
            this.journeyNumber = journeyNumber;
            this.contractNumber = contractNumber;
            this.mobileActionRecId = mobileActionRecId;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The contract number.
        /// </summary>
        protected string contractNumber;

        /// <summary>
        /// The journey number.
        /// </summary>
        protected long journeyNumber;

        /// <summary>
        /// The mobile action rec id.
        /// </summary>
        protected string mobileActionRecId;
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(Transaction tran)
        {
            // Same parameters as the HOP delivery note; only the email type set in the constructor
            // differs.
            tran.Parameters.Add(ParameterType.TestRecId, this.journeyNumber);
            tran.Parameters.Add(ParameterType.ContNo, this.contractNumber);
            tran.Parameters.Add(ParameterType.RecId, this.mobileActionRecId);
        }
        #endregion
    }
}
