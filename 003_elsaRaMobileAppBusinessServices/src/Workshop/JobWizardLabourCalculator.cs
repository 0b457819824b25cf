/*
 * Runs the labour timer for one JobWizardFormStateItem as a small sequence: start, any number of
 * pause and resume pairs, then stop. Each step writes times into the item and sets
 * EnableLabourEdit, EnablePause and EnableStop to say which controls should be offered next.
 * Stopping works out LabourTime from the recorded times. Two static helpers move Pauses to and
 * from JSON for storage.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardLabourCalculator
    {
        private readonly JobWizardFormStateItem itemState;

        public JobWizardLabourCalculator(JobWizardFormStateItem itemState) { this.itemState = itemState ?? throw new ArgumentNullException(nameof(itemState)); }

        public void StartLabour(DateTime startTime)
        {
            itemState.LabourStartTime = startTime;
            itemState.EnableLabourEdit = false;
            itemState.EnablePause = true;
            itemState.EnableStop = true;
        }

        public void PauseLabour(DateTime pauseTime)
        {
            itemState.PauseStartTime = pauseTime;
            itemState.LabourPaused = true;
            itemState.EnableLabourEdit = false;
            itemState.EnablePause = true;
            itemState.EnableStop = false;
        }

        /// <summary>
        /// Throws unless PauseLabour ran first. The span since PauseStartTime is added to Pauses,
        /// and the pause is then cleared so the next pause starts fresh.
        /// </summary>
        public void ResumeLabour(DateTime resumeTime)
        {
            if (itemState.PauseStartTime == null)
                throw new NullReferenceException(nameof(itemState.PauseStartTime));

            var pauseFor = resumeTime - itemState.PauseStartTime.Value;
            itemState.Pauses.Add(pauseFor);

            itemState.LabourPaused = false;
            itemState.PauseStartTime = null;

            itemState.EnableLabourEdit = false;
            itemState.EnablePause = true;
            itemState.EnableStop = true;
        }

        public void StopLabour(DateTime stopTime)
        {
            itemState.LabourEndTime = stopTime;
            itemState.LabourTime = CalculateLabourTime();
            itemState.LabourCompleted = true;

            itemState.EnableLabourEdit = true;
            itemState.EnablePause = false;
            itemState.EnableStop = false;
        }

        /// <summary>
        /// Elapsed time minus every recorded pause. For example, start 09:00, pause 10:00, resume
        /// 10:15 and stop 12:00 give 3:00 minus 0:15, which is 2:45. Both start and end times must
        /// be set, or this throws.
        /// </summary>
        private TimeSpan CalculateLabourTime()
        {
            if (itemState.LabourStartTime == null)
                throw new NullReferenceException(nameof(itemState.LabourStartTime));

            if (itemState.LabourEndTime == null)
                throw new NullReferenceException(nameof(itemState.LabourEndTime));

            var labourTime = itemState.LabourEndTime.Value - itemState.LabourStartTime.Value;

            foreach (var pause in itemState.Pauses)
                labourTime -= pause;

            return labourTime;
        }

        public static void SerializePauses(JobWizardFormStateItem itemState)
        {
            itemState.SerializedPauses = JsonConvert.SerializeObject(itemState.Pauses);
        }

        /// <summary>
        /// Blank or whitespace text gives an empty list rather than a null result from
        /// deserialization.
        /// </summary>
        public static void DeSerializePauses(JobWizardFormStateItem itemState)
        {
            itemState.Pauses = String.IsNullOrWhiteSpace(itemState.SerializedPauses) ?
                new List<TimeSpan>() :
                JsonConvert.DeserializeObject<List<TimeSpan>>(itemState.SerializedPauses);
        }
    }
}
