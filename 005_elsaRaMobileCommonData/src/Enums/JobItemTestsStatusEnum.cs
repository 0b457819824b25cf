/*
 * Test status of a job item, numbered 0 to 3 implicitly, so WaitingTest is the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class JobItemTestsStatusEnum
{
    public enum Status
    {
        WaitingTest,
        Passed,
        Failed,
        AwaitingApproval
    }
}
}
