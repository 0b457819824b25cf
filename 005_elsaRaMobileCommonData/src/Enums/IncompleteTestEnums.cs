/*
 * Result codes for incomplete test handling. In all three enums Success is 0, so an unset result
 * reads as success. Only the first enum has a second outcome, RemoveUserFromTest (1).
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class IncompleteTestEnums
    {
        public enum IncompleteTestResultsEnum
        {
            Success = 0,
            RemoveUserFromTest = 1,
        }

        public enum RemoveIncompleteTestResultsEnum
        {
            Success = 0,
        }

        public enum StartSavingIncompleteTestResultsEnum
        {
            Success = 0,
        }
    }
}
