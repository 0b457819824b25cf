/*
 * Records a captured signature as a SaveSignature transaction, saves it through the session's
 * transaction manager and returns the mobile record id it used. Callers build one of the nested
 * SignatureDetails subclasses. Their constructors fix ParentType and translate a caller-facing
 * action enum into a numeric ActionTypeId taken from the protected ActionType enum.
 * BuildTransaction then copies those fields, the licence username and the device id into
 * transaction parameters. The geocoding save variant differs only by adding address parameters.
 * The session must also implement ISettingsManager and ITransactionManager, which are reached by
 * "as" casts.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class SignatureActionHelper
    {
        private readonly IAppServices session;

        public SignatureActionHelper(IAppServices session)
        {
            this.session = session ?? throw new NullReferenceException(nameof(session));
        }

        /// <summary>
        /// Uses the caller's MobileRecID when it holds non-whitespace text. Otherwise it takes
        /// Support.GetDummyRecId for the configured product type. The returned string is the same
        /// value written as DespMobRecID.
        /// </summary>
        public string SaveSignatureMobileAction(SignatureDetails details)
        {
            string mobRecId = string.IsNullOrWhiteSpace(details.MobileRecID) ? Support.GetDummyRecId((session as ISettingsManager).AppSettings.ProductType) : details.MobileRecID;
            Transaction tran = BuildTransaction(details, mobRecId);

            // Coordinates are added only when the system options ask for signature locations and
            // the session currently has a location. Otherwise the transaction has no location
            // parameters at all, not even SignatureWithLocation set to false.
            if ((session as ISettingsManager).MobileSystemOptions.CaptureSignatureLocations && this.session.Location.HasLocation)
            {
                //add the parmateres back to the transaction
                tran.Parameters.Add(ParameterType.SignatureWithLocation, true);
                tran.Parameters.Add(ParameterType.SignatureLatitude, this.session.Location.Latitude);
                tran.Parameters.Add(ParameterType.SignatureLongitude, this.session.Location.Longitude);
            }

            (session as ITransactionManager).SaveTransaction(tran);
            // Returns the id chosen above, whether it was generated or passed in.
            return mobRecId;
        }

        /// <summary>
        /// Follows the same flow as SaveSignatureMobileAction, plus an address lookup. That lookup
        /// runs only inside the location branch, so no address is looked up without a location.
        /// </summary>
        public string SaveSignatureMobileActionWithGeoCoding(SignatureDetails details)
        {
            string mobRecId = string.IsNullOrWhiteSpace(details.MobileRecID) ? Support.GetDummyRecId((session as ISettingsManager).AppSettings.ProductType) : details.MobileRecID;
            Transaction tran = BuildTransaction(details, mobRecId);

            if ((session as ISettingsManager).MobileSystemOptions.CaptureSignatureLocations && this.session.Location.HasLocation)
            {
                //add the parmateres back to the transaction
                tran.Parameters.Add(ParameterType.SignatureWithLocation, true);
                tran.Parameters.Add(ParameterType.SignatureLatitude, this.session.Location.Latitude);
                tran.Parameters.Add(ParameterType.SignatureLongitude, this.session.Location.Longitude);

                List<string> addresslocation = new List<string>();

                // TryGetLocationAsAddress replaces the empty list through its out parameter. When
                // it returns false, no address parameters are added and only the coordinates are
                // saved.
                if (session.TryGetLocationAsAddress(out addresslocation))
                {
                    var serverLocation = addresslocation;
                    // Entries are read by position: 0 street, 1 city, 2 town, 3 post code. A list
                    // shorter than four would throw ArgumentOutOfRangeException here, before the
                    // transaction is saved.
                    tran.Parameters.Add(ParameterType.SignatureStreet, serverLocation[0]);
                    tran.Parameters.Add(ParameterType.SignatureCity, serverLocation[1]);
                    tran.Parameters.Add(ParameterType.SignatureTown, serverLocation[2]);
                    tran.Parameters.Add(ParameterType.SignaturePostCode, serverLocation[3]);
                }
            }

            (session as ITransactionManager).SaveTransaction(tran);
            return mobRecId;
        }

        /// <summary>
        /// Copies the details into a new SaveSignature transaction with the signature bytes as its
        /// Binary payload. StartDate comes from the details, while SignatureTime and EndDate are
        /// both DateTime.Now at build time.
        /// </summary>
        private Transaction BuildTransaction(SignatureDetails details, string mobileRecID)
        {
            var trans = new Transaction(TransactionType.SaveSignature)
            {
                Binary = details.Signature
            };

            // ParentType is stored as its integer value. For a plain SignatureDetails, whose
            // ParentType is never assigned, this is 0.
            trans.Parameters.Add(ParameterType.ParentType, (int)details.ParentType);
            trans.Parameters.Add(ParameterType.ParentRecId, details.ParentRecId);

            trans.Parameters.AddAsLocalWithTime(ParameterType.SignatureTime, DateTime.Now);
            trans.Parameters.Add(ParameterType.ActionType, details.ActionTypeId);
            trans.Parameters.Add(ParameterType.SignedBy, details.PrintedName);
            trans.Parameters.Add(ParameterType.SignatureNotes, details.SignatureNotes);
            // The username comes from the settings manager's licence, not from the details.
            trans.Parameters.Add(ParameterType.UserName, (session as ISettingsManager).Userlicence.Username);
            trans.Parameters.Add(ParameterType.DeviceId, session.DeviceId);
            trans.Parameters.AddAsLocalWithTime(ParameterType.StartDate, details.StartDate);
            trans.Parameters.AddAsLocalWithTime(ParameterType.EndDate, DateTime.Now);
            // This is the same id the save methods return, whether generated or supplied.
            trans.Parameters.Add(ParameterType.DespMobRecID, mobileRecID);
            // NewDocNo is a bool and is written under the InvoiceContract parameter.
            trans.Parameters.Add(ParameterType.InvoiceContract, details.NewDocNo);
            trans.Parameters.Add(ParameterType.Depot, details.Depot);
            trans.Parameters.Add(ParameterType.CustomerSignature, details.CustomerSignature);

            // Field1 is added only for a non-blank Ref1, so a null, empty or whitespace reference
            // leaves the parameter out instead of storing an empty value.
            if (!string.IsNullOrWhiteSpace(details.Ref1))
                trans.Parameters.Add(ParameterType.Field1, details.Ref1);
            return trans;
        }

        /// <summary>
        /// These are the numeric codes written as ActionType. The nested classes map their own
        /// zero-based enums onto these values, so the numbers here, not the nested enum values,
        /// reach the transaction.
        /// </summary>
        protected enum ActionType
        {
            OffhireContract = 1,
            JobWizard = 2,
            Test = 3,
            Collection = 4,
            Exchange = 5,
            Delivery = 6,
            ServiceBookOut = 7,
            ServiceBookIn = 8,

            TimesheetDefectSignature = 9,
            TimesheetCustomerSignature = 10,
            TimesheetOperatorSignature = 11,
            TimesheetOnSiteCheckFail = 12,
            TimesheetOnSiteCheckPass = 13,
            TimesheetTravelCheckFail = 14,
            TimesheetTravelCheckPass = 15,
            TimesheetInternalJob = 16,
            TimesheetOnSiteSignature = 17,
            ContractSignature = 18,
            OffHireSignature = 19,
            OnSiteTravel = 20,
            OffSiteTravel = 21,
            DeliveryDefectSignature = 22,
            SiteVisit = 23,
            DepotTransfer = 24,
            OperatedPlantTimeSheetSignature = 25,
            WorkshopJobStart = 26,
            ServiceToRepair = 27,
            DepotTransferAllocation = 28
        }

        #region SignatureTransactions
        /// <summary>
        /// Base carrier for one signature. ParentType and ActionTypeId have protected setters, so
        /// only the subclasses below assign them. A SignatureDetails built directly keeps
        /// ActionTypeId at 0.
        /// </summary>
        public class SignatureDetails
        {
            public SignatureDetails(byte[] signature, string parentRecId, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null, string mobileRecID = null, bool newDocNo = false, string depot = "", bool defaultSignature = true)
            {
                Signature = signature;
                ParentRecId = parentRecId;
                PrintedName = printedName;
                SignatureNotes = signatureNotes;
                // A DateTime.MinValue start, such as an unset default(DateTime), is replaced with
                // the current time; any other value is kept as given.
                StartDate = startDate == DateTime.MinValue ? DateTime.Now : startDate;
                EndDate = endDate;
                Ref1 = ref1;
                MobileRecID = mobileRecID;
                NewDocNo = newDocNo;
                Depot = depot;
                CustomerSignature = defaultSignature;
            }
            public byte[] Signature { get; private set; }
            public ParentType ParentType { get; protected set; }
            public string ParentRecId { get; private set; }
            public int ActionTypeId { get; protected set; }
            public string PrintedName { get; private set; }
            public string SignatureNotes { get; private set; }
            public DateTime StartDate { get; private set; }
            public DateTime EndDate { get; private set; }
            /// <summary>
            /// MobileRecID stays publicly settable. A null, empty or whitespace value here makes
            /// the save methods generate a dummy id.
            /// </summary>
            public string MobileRecID { get; set; }
            public bool NewDocNo { get; set; }
            public string Depot { get; set; }
            /// <summary>
            /// Filled from the constructor's last argument, which the subclasses call
            /// customerSignature, employeeSignature or defaultSignature. Its default is true in
            /// some subclasses and false in others.
            /// </summary>
            public bool CustomerSignature { get; set; }
            public string Ref1 { get; set; }
        }

        public class ContractSignatureDetails : SignatureDetails
        {
            public enum ContractActionType
            {
                OffhireContract = 0,
                Collection = 1,
                Exchange = 2,
                Delivery = 3,
                ContractSignature = 4,
                OffHireSignature = 5,
                SiteVisit = 6,
                DeliveryDefectSignature = 7,
                ServiceToRepair = 8
            }

            /// <summary>
            /// Every contract-style signature uses ParentType.Delivery. mobileRecId defaults to an
            /// empty string, which the save methods treat like null and replace with a dummy id.
            /// </summary>
            public ContractSignatureDetails(byte[] signature, string parentRecId, ContractActionType actionType, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null, bool newDocNo = false, string ciRecId = "", string depot = "", bool customerSignature = false, string mobileRecId = "") : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, ref1, mobileRecId, newDocNo, depot, customerSignature)
            {

                ParentType = ParentType.Delivery;
                // The switch maps by name, not by number. For example, ContractActionType.Delivery
                // is 3 but becomes ActionType.Delivery, 6. A value outside the enum matches no
                // case and leaves ActionTypeId at 0.
                switch (actionType)
                {
                    case ContractActionType.OffhireContract:
                        ActionTypeId = (int)ActionType.OffhireContract;
                        break;
                    case ContractActionType.Collection:
                        ActionTypeId = (int)ActionType.Collection;
                        break;
                    case ContractActionType.Exchange:
                        ActionTypeId = (int)ActionType.Exchange;
                        break;
                    case ContractActionType.Delivery:
                        ActionTypeId = (int)ActionType.Delivery;
                        break;
                    case ContractActionType.ContractSignature:
                        ActionTypeId = (int)ActionType.ContractSignature;
                        break;
                    case ContractActionType.OffHireSignature:
                        ActionTypeId = (int)ActionType.OffHireSignature;
                        break;
                    case ContractActionType.SiteVisit:
                        ActionTypeId = (int)ActionType.SiteVisit;
                        break;
                    case ContractActionType.DeliveryDefectSignature:
                        ActionTypeId = (int)ActionType.DeliveryDefectSignature;
                        break;
                    case ContractActionType.ServiceToRepair:
                        ActionTypeId = (int)ActionType.ServiceToRepair;
                        break;
                }
            }
        }

        public class RouteSignatureDetails : SignatureDetails
        {
            /// <summary>
            /// Always passes an empty mobile record id to the base, so each save gets a generated
            /// dummy id unless MobileRecID is set afterwards. The action is fixed to SiteVisit (23)
            /// on a DeliverySheet parent.
            /// </summary>
            public RouteSignatureDetails(byte[] signature, string parentRecId, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null, bool newDocNo = false, string ciRecId = "", string depot = "", bool customerSignature = false) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, ref1, string.Empty, newDocNo, depot, customerSignature)
            {

                ParentType = ParentType.DeliverySheet;
                ActionTypeId = (int)ActionType.SiteVisit;
            }
        }

        public class SalesSignatureDetails : SignatureDetails
        {
            /// <summary>
            /// Sales signatures fix the parent as SalesInvoice and the action as ContractSignature
            /// (18), with CustomerSignature true and no supplied mobile record id.
            /// </summary>
            public SalesSignatureDetails(byte[] signature, string parentRecId, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, ref1, null, false, "", true)
            {
                ParentType = ParentType.SalesInvoice;
                ActionTypeId = (int)ActionType.ContractSignature;
            }
        }

        public class WorkshopSignatureDetails : SignatureDetails
        {
            public enum WorkshopActionType
            {
                JobWizard = 0,
                ServiceBookOut = 1,
                ServiceBookIn = 2,
                WorkshopJobStart = 3
            }

            /// <summary>
            /// ParentType here depends on the action: JobWizard and WorkshopJobStart use WorkShop,
            /// while the two service booking actions use ServiceSchedule.
            /// </summary>
            public WorkshopSignatureDetails(byte[] signature, string parentRecId, WorkshopActionType actionType, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, bool defaultSignature = true) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, null, null, false, "", defaultSignature)
            {
                // An undefined WorkshopActionType sets neither field, leaving ActionTypeId at 0
                // and ParentType at its default.
                switch (actionType)
                {
                    case WorkshopActionType.JobWizard:
                        ActionTypeId = (int)ActionType.JobWizard;
                        ParentType = ParentType.WorkShop;
                        break;

                    case WorkshopActionType.ServiceBookIn:
                        ActionTypeId = (int)ActionType.ServiceBookIn;
                        ParentType = ParentType.ServiceSchedule;
                        break;

                    case WorkshopActionType.ServiceBookOut:
                        ActionTypeId = (int)ActionType.ServiceBookOut;
                        ParentType = ParentType.ServiceSchedule;
                        break;

                    case WorkshopActionType.WorkshopJobStart:
                        ActionTypeId = (int)ActionType.WorkshopJobStart;
                        ParentType = ParentType.WorkShop;
                        break;
                }
            }
        }

        public class DepotTransferSignatureDetails : SignatureDetails
        {
            /// <summary>
            /// The reference is passed as ref1, so a non-blank value is saved as Field1.
            /// ActionTypeId becomes DepotTransfer, 24.
            /// </summary>
            public DepotTransferSignatureDetails(byte[] signature, string parentRecId, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string reference, bool defaultSignature = true) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, reference, null, false, "", defaultSignature)
            {
                ActionTypeId = (int)ActionType.DepotTransfer;
                ParentType = ParentType.PackingAllocation;
            }
        }

        public class DriverSignatureDetails : SignatureDetails
        {
            /// <summary>
            /// Each alias shares the numeric value of the action it names, so the switch below
            /// needs no extra cases. For example, Onsite and InPlace are both 7, land on the
            /// TimesheetOnSiteSignature case and give ActionTypeId 17.
            /// </summary>
            public enum DriverActionType
            {
                OnSiteTravel = 0,
                OffSiteTravel = 1,
                TimesheetInternalJob = 2,
                TimesheetTravelCheckFail = 3,
                TimesheetTravelCheckPass = 4,
                TimesheetOnSiteCheckFail = 5,
                TimesheetOnSiteCheckPass = 6,
                TimesheetOnSiteSignature = 7,
                // The same actions under the names the timesheet controllers use.
                TravelOnSite = OnSiteTravel,
                /// <summary>
                /// Startride is another alias of OnSiteTravel (0), so it maps to
                /// ActionType.OnSiteTravel, 20.
                /// </summary>
                Startride = OnSiteTravel,
                TravelOffSite = OffSiteTravel,
                Timesheet = TimesheetInternalJob,
                UndertakingCheckDefect = TimesheetTravelCheckFail,
                UndertakingCheck = TimesheetTravelCheckPass,
                OnSiteCheckDefect = TimesheetOnSiteCheckFail,
                OnSiteCheck = TimesheetOnSiteCheckPass,
                InPlace = TimesheetOnSiteSignature,
                Onsite = TimesheetOnSiteSignature
            }

            public DriverSignatureDetails(byte[] signature, string parentRecId, DriverActionType actionType, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, ref1, null, false, "", true)
            {
                // Every driver action is saved against a WorkOrder parent. An undefined action
                // value leaves ActionTypeId at 0.
                ParentType = ParentType.WorkOrder;
                switch (actionType)
                {
                    case DriverActionType.OnSiteTravel:
                        ActionTypeId = (int)ActionType.OnSiteTravel;
                        break;

                    case DriverActionType.OffSiteTravel:
                        ActionTypeId = (int)ActionType.OffSiteTravel;
                        break;

                    case DriverActionType.TimesheetInternalJob:
                        ActionTypeId = (int)ActionType.TimesheetInternalJob;
                        break;

                    case DriverActionType.TimesheetTravelCheckFail:
                        ActionTypeId = (int)ActionType.TimesheetTravelCheckFail;
                        break;

                    case DriverActionType.TimesheetTravelCheckPass:
                        ActionTypeId = (int)ActionType.TimesheetTravelCheckPass;
                        break;

                    case DriverActionType.TimesheetOnSiteCheckFail:
                        ActionTypeId = (int)ActionType.TimesheetOnSiteCheckFail;
                        break;

                    case DriverActionType.TimesheetOnSiteCheckPass:
                        ActionTypeId = (int)ActionType.TimesheetOnSiteCheckPass;
                        break;

                    case DriverActionType.TimesheetOnSiteSignature:
                        ActionTypeId = (int)ActionType.TimesheetOnSiteSignature;
                        break;
                }
            }
        }

        public class TestSignatureDetails : SignatureDetails
        {
            /// <summary>
            /// Test signatures use a TestRecord parent with action Test (3). The employeeSignature
            /// flag fills CustomerSignature.
            /// </summary>
            public TestSignatureDetails(byte[] signature, string parentRecId, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null, string mobileRecID = null, bool employeeSignature = true) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, ref1, mobileRecID, false, "", employeeSignature)
            {

                ParentType = ParentType.TestRecord;
                ActionTypeId = (int)ActionType.Test;
            }
        }

        public class TimesheetSignatureDetails : SignatureDetails
        {
            /// <summary>
            /// Alias example: Customer and Signature are both 1, so either one reaches the
            /// TimesheetCustomerSignature case and gives ActionTypeId 10.
            /// </summary>
            public enum TimesheetEntryActionType
            {
                TimesheetDefectSignature = 0,
                TimesheetCustomerSignature = 1,
                TimesheetOperatorSignature = 2,
                TimesheetInternalJob = 3,
                // The same actions under the names the timesheet controllers use.
                Check = TimesheetDefectSignature,
                Customer = TimesheetCustomerSignature,
                Signature = TimesheetCustomerSignature,
                Operator = TimesheetOperatorSignature,
                OperatorSig = TimesheetOperatorSignature,
                Internal = TimesheetInternalJob
            }

            /// <summary>
            /// The parent is always TimeSheetEntry. No reference or record id is accepted, so
            /// Field1 is never written and a dummy id is generated unless MobileRecID is set
            /// afterwards.
            /// </summary>
            public TimesheetSignatureDetails(byte[] signature, string parentRecId, TimesheetEntryActionType actionType, string printedName, string signatureNotes, DateTime startDate, DateTime endDate) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, null, null, false, "", true)
            {
                ParentType = ParentType.TimeSheetEntry;
                switch (actionType)
                {
                    case TimesheetEntryActionType.TimesheetDefectSignature:
                        ActionTypeId = (int)ActionType.TimesheetDefectSignature;
                        break;

                    case TimesheetEntryActionType.TimesheetCustomerSignature:
                        ActionTypeId = (int)ActionType.TimesheetCustomerSignature;
                        break;

                    case TimesheetEntryActionType.TimesheetOperatorSignature:
                        ActionTypeId = (int)ActionType.TimesheetOperatorSignature;
                        break;

                    case TimesheetEntryActionType.TimesheetInternalJob:
                        ActionTypeId = (int)ActionType.TimesheetInternalJob;
                        break;
                }
            }
        }

        public class StockSignatureDetails : SignatureDetails
        {
            public enum StockActionType
            {
                ServiceBookOut = 0,
                TimesheetInternalJob = 1,
                SiteVisit = 2,
                // The same action under the name the internal job controller uses.
                Internal = TimesheetInternalJob
            }

            public StockSignatureDetails(byte[] signature, string parentRecId, StockActionType actionType, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, ref1, null, false, "", true)
            {
                // Every stock action, SiteVisit included, uses the ServiceSchedule parent.
                ParentType = ParentType.ServiceSchedule;
                // Unlike the other mappers, this one sets ServiceBookOut before the switch, so an
                // undefined StockActionType still yields 7 rather than 0. Internal is an alias of
                // TimesheetInternalJob (1) and maps to 16.
                ActionTypeId = (int)ActionType.ServiceBookOut;
                switch (actionType)
                {
                    case StockActionType.ServiceBookOut:
                        ActionTypeId = (int)ActionType.ServiceBookOut;
                        break;

                    case StockActionType.TimesheetInternalJob:
                        ActionTypeId = (int)ActionType.TimesheetInternalJob;
                        break;

                    case StockActionType.SiteVisit:
                        ActionTypeId = (int)ActionType.SiteVisit;
                        break;
                }
            }
        }

        public class OperatedPlantDetails : SignatureDetails
        {
            public enum OperatedPlantActionType
            {
                MyScheduleTimeSheetSignature = 0
            }

            public OperatedPlantDetails(byte[] signature, string parentRecId, OperatedPlantActionType actionType, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string ref1 = null, bool newDocNo = false, string depot = "", bool customerSignature = false, string mobileRecId = "") : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, ref1, mobileRecId, newDocNo, depot, customerSignature)
            {
                ParentType = ParentType.OperatedPlant;
                // Only MyScheduleTimeSheetSignature is defined; it maps to
                // OperatedPlantTimeSheetSignature (25). Any other value leaves ActionTypeId at 0.
                if (actionType == OperatedPlantActionType.MyScheduleTimeSheetSignature)
                {
                    ActionTypeId = (int)ActionType.OperatedPlantTimeSheetSignature;
                }
            }
        }

        public class DepotTransferAllocationSignatureDetails : SignatureDetails
        {
            public DepotTransferAllocationSignatureDetails(byte[] signature, string parentRecId, string printedName, string signatureNotes, DateTime startDate, DateTime endDate, string reference, bool defaultSignature = true) : base(signature, parentRecId, printedName, signatureNotes, startDate, endDate, reference, null, false, "", defaultSignature)
            {
                // Differs from DepotTransferSignatureDetails only in its action code,
                // DepotTransferAllocation (28). Both use the PackingAllocation parent and store a
                // non-blank reference in Field1.
                ActionTypeId = (int)ActionType.DepotTransferAllocation;
                ParentType = ParentType.PackingAllocation;
            }
        }
        #endregion
    }
}
