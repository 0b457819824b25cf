/*
 * Holds the journey number, OHR number and contracts for a multi-contract collection note email;
 * Initialise does nothing, so all data comes from the constructor.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices
{
    public class JMCollectionNoteMultiContractEmailController : IMVVMController
    {
        public string OHRNumber { get; set; }
        public string JourneyNumber { get; set; }
        public List<JMCollectionNoteContract> Contracts { get; set; } = new List<JMCollectionNoteContract>();

        public JMCollectionNoteMultiContractEmailController(string journeyNumber, string ohrNumber, List<JMCollectionNoteContract> contracts)
        {
            JourneyNumber = journeyNumber;
            OHRNumber = ohrNumber;
            // A null list is rejected here, so Contracts is non-null after construction.
            Contracts = contracts ?? throw new NullReferenceException("contracts");
        }

        public void Initialise()
        {
        }
    }
}
