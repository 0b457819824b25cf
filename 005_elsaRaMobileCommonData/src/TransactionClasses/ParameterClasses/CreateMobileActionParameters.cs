/*
 * Describes one mobile action: its parent, time, type, signer, device and signature, plus optional
 * location, times, address and depot. Newtonsoft.Json builds it through the constructor marked
 * JsonConstructor, which rejects null for five required strings and fills defaults for the rest.
 * The parameterless constructor leaves every property at its default, except DefaultSignature,
 * which is true. Many properties are get-only, so the constructor is the only way to set them.
 */
using elsaRa.Mobile.CommonData.Constants;
using elsaRa.Mobile.CommonData.Enums;
using Newtonsoft.Json;
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CreateMobileActionParameters
    {
        private string parentRecId;

        /// <summary>
        /// Initialised to true, so an object built by the parameterless constructor reports true;
        /// the JSON constructor overwrites it from its argument, which also defaults to true.
        /// </summary>
        public bool DefaultSignature { get; } = true;

        public CreateMobileActionParameters()
        {
        }

        /// <summary>
        /// When deserialising, Newtonsoft.Json matches JSON property names to these parameter
        /// names, so each parameter name must match a property for its value to be read.
        /// ParentRecId, MobileRecId, PrintedName, Username and DeviceId throw ArgumentNullException
        /// when null; Signature, notes and the other strings may be null.
        /// </summary>
        [JsonConstructor]
        public CreateMobileActionParameters(ParentType parentType, string parentRecId, DateTime timestamp, ActionType actionType, string mobileRecId, string printedName, string username, string deviceId, byte[] signature, string notes = "", bool hasLocation = false, decimal latitude = 0, decimal longitude = 0, DateTime? startTime = null, DateTime? endTime = null, string reference = "", string addressLine1 = "", string addressLine2 = "", string addressLine3 = "", string addressLine4 ="", bool newDocNo = false, string depot = "", bool defaultSignature = true)
        {
            this.parentRecId = parentRecId;
            ParentType = parentType;
            ParentRecId = parentRecId ?? throw new ArgumentNullException(nameof(parentRecId));
            Timestamp = timestamp;
            ActionType = actionType;
            MobileRecId = mobileRecId ?? throw new ArgumentNullException(nameof(mobileRecId));
            PrintedName = printedName ?? throw new ArgumentNullException(nameof(printedName));
            Username = username ?? throw new ArgumentNullException(nameof(username));
            DeviceId = deviceId ?? throw new ArgumentNullException(nameof(deviceId));
            Signature = signature;
            Notes = notes;
            HasLocation = hasLocation;
            Latitude = latitude;
            Longitude = longitude;
            Reference = reference;
            AddressLine1 = addressLine1;
            AddressLine2 = addressLine2;
            AddressLine3 = addressLine3;
            AddressLine4 = addressLine4;
            NewDocNo = newDocNo;
            Depot = depot;
            DefaultSignature = defaultSignature;
            // Missing start and end times become SharedConstants.ElsaRaMinDate rather than
            // DateTime.MinValue, so the receiver always gets that same marker for "not set".
            StartTime = startTime ?? SharedConstants.ElsaRaMinDate;
            EndTime = endTime ?? SharedConstants.ElsaRaMinDate;
        }

        public ParentType ParentType { get; }
        /// <summary>
        /// ParentRecId, PrintedName, Username, DeviceId, Signature, MobileRecId and Reference have
        /// public setters, so the constructor's non-null checks hold only at construction.
        /// </summary>
        public string ParentRecId { get; set; }
        public DateTime Timestamp { get; }
        public ActionType ActionType { get; }
        public string PrintedName { get; set; }
        public string Notes { get; }
        public string Username { get; set; }
        public string DeviceId { get; set; }
        public byte[] Signature { get; set; }
        public bool HasLocation { get; }
        public decimal Latitude { get; }
        public decimal Longitude { get; }
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }
        public string MobileRecId { get; set; }
        public string Reference { get; set; }
        public string AddressLine1 { get; }
        public string AddressLine2 { get; }
        public string AddressLine3 { get; }
        public string AddressLine4 { get; }
        public bool NewDocNo { get; }
        public string Depot { get; }

    }
}
