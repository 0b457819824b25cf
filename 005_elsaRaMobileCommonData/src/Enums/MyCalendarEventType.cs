/*
 * Kinds of calendar event, numbered 0 to 3; Absence and IndividualPlant follow on implicitly as 2
 * and 3.
 */
namespace elsaRa.Mobile.CommonData.Enums {
    public class MyCalendarEventType {
        public enum Type {
            Unavailable = 0,
            OperatedPlantJob = 1,
            Absence,
            IndividualPlant
        }
    }
}
