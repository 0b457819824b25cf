// Stand-in for MvvmLight's Android ActivityBase (GalaSoft.MvvmLight.Views): an activity that keeps
// track of the activity in front.
using Android.App;

namespace GalaSoft.MvvmLight.Views
{
    public class ActivityBase : Activity
    {
        public static ActivityBase CurrentActivity { get; private set; }

        public static void GoBack() => CurrentActivity?.OnBackPressed();

        protected override void OnResume()
        {
            CurrentActivity = this;
            base.OnResume();
        }
    }
}
