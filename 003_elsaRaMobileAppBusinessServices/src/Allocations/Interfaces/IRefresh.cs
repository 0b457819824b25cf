/*
 * Starts and stops a background refresh thread.
 */
namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IRefresh
    {
        void StartRefreshThread();
        void StopRefreshThread();
    }
}
