/*
 * Contract for an activity that exposes its active Fragment and is told when it changes.
 */
using Android.App;

namespace elsaRa.Mobile.Interfaces
{
    public interface IMultiFragmentActivity
    {
        Fragment ActiveFragment { get; }
        void ActiveFragmentChanged(Fragment fragment);
    }
}
