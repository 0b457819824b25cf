/*
 * Nests a three-value test status: waiting 0, passed 1, failed 2.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class JobItemTestsEnum
    {
        public enum Status
        {
            WaitingTest = 0,
            Passed = 1,
            Failed = 2
        }
    }
}
