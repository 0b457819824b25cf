/*
 * Hosts the partial-collection fragment and builds its controller from intent extras: an item key,
 * a maximum quantity and a uniqueness flag. The constants are the extra names, so callers must put
 * their values under these same keys.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.UI.Droid.Support.QuantityControl;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Android.Content.PM;
using Android.Graphics;
using Android.Provider;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.UI.Droid.POD
{
    [Activity(Label = "PartialCollectionActivity")]
    class PartialCollectionActivity : MVVMSingleFragmentActivityBase<PartialCollectionController>
    {
        public const string  Key = "IdKey";
        public const string MaxQTY = "MaxQTY";
        public const string IsUnique = "IsUnique";

        protected override string FragmentTag
        {
            get { return "PartialCollectionFragment"; }
        }

        protected override Func<Fragment> FragmentConstructor
        {
            get { return () => new PartialCollectionFragment(); }
        }

        protected override PartialCollectionController BuildNewController()
        {
            string key = Intent.GetStringExtra(Key);
            // If the caller omits an extra, max falls back to 0 and isUnique to false. The key is
            // null when its extra is absent.
            double max = Intent.GetDoubleExtra(MaxQTY, 0);
            bool isUnique = Intent.GetBooleanExtra(IsUnique, false);
            return new PartialCollectionController(key, max, isUnique);
        }
    }
}
