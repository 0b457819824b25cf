/*
 * Lets package-group logic read and set the hire allocation state, show messages and ask
 * package-group questions.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IPackageGroup : IExecuteAllAllocations
    {
        HireAllocationState State { get; set; }
        void RaiseShowMessage(ShowMessageEventArgsBase.MessageType type, string title, string message);

        void RaiseShowPackageGroupQuestion(PackageGroupQuestionEventArgs args);
    }
}
