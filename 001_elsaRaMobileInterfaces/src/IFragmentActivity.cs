/*
 * Contract for an activity that takes an Android Fragment to set up.
 */
using Android.App;

namespace elsaRa.Mobile.Interfaces
{
    public interface IFragmentActivity
    {
        void InitializeFragment(Fragment fragment);
    }
}
