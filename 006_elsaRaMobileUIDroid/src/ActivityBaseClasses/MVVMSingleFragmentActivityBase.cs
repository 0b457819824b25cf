/*
 * Single-fragment MVVM activity base: once base creation is done, the subclass's fragment is
 * placed in the content area under FragmentTag, unless a fragment with that tag already exists.
 */
using Android.App;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    using System;

    using elsaRa.Mobile.AppBusinessServices.Interfaces;

    internal abstract class MVVMSingleFragmentActivityBase<TController> : ElsaRaMVVMActivityBase<TController> where TController : IMVVMController
    {
        protected abstract string FragmentTag { get; }
        protected abstract Func<Fragment> FragmentConstructor { get; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            BuildFragment();
        }

        protected void BuildFragment()
        {
            // A fragment the FragmentManager restored under this tag is kept, so none is added
            // twice.
            var fragment = FragmentManager.FindFragmentByTag(FragmentTag);

            if (fragment == null)
            {
                fragment = FragmentConstructor();
                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, fragment, FragmentTag);
                ft.Commit();
            }
        }
    }
}
