/*
 * Tabbed MVVM activity base: after base creation, SetupTabs builds a TabManager and adds one tab
 * per FragmentDetails entry. Subclasses fill the list by overriding SetUpFragmentList. TabManager
 * asks GetFragment for a tab's fragment by its tag, and GetFragment creates a new instance of the
 * matching type.
 */
using Android.App;
using Android.OS;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.UI.Droid.Support;

    internal abstract class MVVMMultiFragmentActivityBase<TController> : ElsaRaMVVMActivityBase<TController> 
        where TController : IMVVMController
    {
        public class FragmentDetails
        {
            public int LabelId { get; set; }
            public Type FragmentType { get; set; }
            /// <summary>
            /// The tag is the fragment type's full name, so two entries with the same type share a
            /// tag and make SingleOrDefault in GetFragment throw.
            /// </summary>
            public string Tag
            {
                get { return FragmentType.FullName; }
            }
        }

        public const string SerializedDataKey = "SerializedDataKey";

        protected List<FragmentDetails> fragments;
        protected TabManager tabManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetupTabs();
        }

        protected virtual void SetupTabs()
        {
            // GetFragment is handed to the TabManager as its fragment factory, keyed by tag.
            tabManager = new TabManager(this, GetFragment, 1);

            // The list must be built before the loop below; if an override leaves fragments null,
            // the foreach throws.
            SetUpFragmentList();

            foreach (FragmentDetails fragment in fragments)
            {
                tabManager.AddFragment(fragment.LabelId, fragment.Tag);
            }
        }

        /// <summary>
        /// The base version leaves the list empty, so no tabs are added unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual void SetUpFragmentList()
        {
            fragments = new List<FragmentDetails>();
        }

        protected virtual Fragment GetFragment(string tag)
        {
            var fragment = fragments.SingleOrDefault(a => a.Tag == tag);

            if (fragment == null)
            {
                throw new Exception("Unexpected fragment");
            }

            // Activator needs a public parameterless constructor; the `as` cast returns null if
            // the type is not a Fragment.
            return Activator.CreateInstance(fragment.FragmentType) as Fragment;
        }
    }
}
