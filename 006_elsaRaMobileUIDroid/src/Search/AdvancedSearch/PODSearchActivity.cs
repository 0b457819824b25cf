/*
 * Proof-of-delivery search screen. ShowSearch stores the delivery type and default search text in
 * the intent, and OnCreate reads the type back; both the controller and the title depend on that
 * type.
 */
using Android.App;
using Android.Content;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Search.Helpers;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class PODSearchActivity : AdvancedSearchBase
    {
        public const string PodTypeKey = "PODType";

        private ProofOfDelType podType;

        public static void ShowSearch(Fragment fragment, ProofOfDelType podType, int requestCode, string defaultSearch)
        {
            var intent = new Intent(fragment.Activity, typeof(PODSearchActivity));
            intent.PutExtra(PodTypeKey, (int)podType);
            intent.PutExtra(SearchTextKey, defaultSearch);
            fragment.StartActivityForResult(intent, requestCode);
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Read before base.OnCreate, so podType already holds the intent's value if
            // GetController is called during base initialization; a missing extra gives 0 cast to
            // ProofOfDelType.
            podType = (ProofOfDelType)Intent.GetIntExtra(PodTypeKey, 0);

            base.OnCreate(bundle);

            // Without a session the title is left unset.
            if (Session == null)
            {
                return;
            }

            SetActivityTitle();
        }

        protected override AdvancedSearchControllerBase GetController()
        {
            return new PODSearchController((IAppServices)Session, podType, new PODSearchHelper(Session));
        }

        /// <summary>
        /// Fills the type name into Strings.EntitySearch; for example, Collection formats the title
        /// with Strings.Collection. A type not listed here formats an empty name.
        /// </summary>
        private void SetActivityTitle()
        {
            string title = string.Empty;

            switch(podType)
            {
                case ProofOfDelType.Delivery:
                    title = Strings.Delivery;
                    break;

                case ProofOfDelType.Collection:
                    title = Strings.Collection;
                    break;

                case ProofOfDelType.Exchange:
                    title = Strings.Exchange;
                    break;
            }

            Title = string.Format(Strings.EntitySearch, title);
        }
    }
}
