/*
 * ListFragment counterpart of MVVMFragmentBase, limited to IMVVMController types. OnCreateView
 * inflates ViewId without attaching it, OnActivityCreated lets an IFragmentInitializer host call
 * Init, and Init stores the controller before running SetUpControls. Init is virtual here, so an
 * override must keep that order or call the base to get controls set up. Bindings collected in the
 * list are detached in OnDestroy before the base teardown.
 */
using System;
using System.Collections.Generic;
using Android.App;

using Android.Util;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    /// <summary>
    /// Base class for MVVM-pattern ListFragments.
    /// </summary>
    /// <typeparam name="TController">Type of the controller.</typeparam>
    internal abstract class MVVMListFragmentBase<TController> : Android.App.ListFragment,
                                                            IInitializableFragment<TController>
        where TController : class, IMVVMController
    {

       
        protected TController controller;
        protected View view;

        protected List<Binding> bindings = new List<Binding>();

        public abstract int ViewId { get; }

        protected abstract void SetUpControls();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            view = inflater.Inflate(ViewId, container, false);
            return view;
        }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var iif = Activity as IFragmentInitializer<TController>;
            // When the host is not an IFragmentInitializer, Init is never called and controller
            // stays null.
            if (iif != null)
                iif.InitializeFragment(this);
        }

        /// <summary>
        /// Initialise with an instance of TController.
        /// </summary>
        /// <param name="activityController">Controller instance.</param>
        public virtual void Init(TController activityController)
        {
            this.controller = activityController;
            SetUpControls();
        }

        public override void OnDestroy()
        {
            foreach (var binding in this.bindings)
            {
                // Each stored binding is detached once; the list itself is not cleared.
                binding.Detach();
            }

            base.OnDestroy();
        }

    }
}
