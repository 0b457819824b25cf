/*
 * Serialised state of the time-capture screen: the booking, its running flags, the start of an
 * open period and two item fields.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.State
{
    public class TimeCaptureControllerState : TimeControllerState
    {
        public DateTime? ActiveTimeSpanStartDate { get; set; }

        public bool Started { get; set; }

        public bool Stopped { get; set; }

        public string MachineItemNo { get; set; }

        public string OperatedPlantTestDef { get; set; }
    }
}
