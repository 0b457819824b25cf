/*
 * Activity base that owns a controller for MVVM fragments and hands it to them when they ask.
 * OnCreate fetches a task fragment keyed by its full type name and reuses the controller stored
 * there, or builds, initialises and stores a new one, so a recreated activity that finds the same
 * fragment keeps its controller. Back and the Home arrow both go through RequestCancel, which sets
 * the cancel flag and finishes; OnStop then calls HandleActivityCancel.
 */
using System;
using Android.App;

using Android.Views;
using GalaSoft.MvvmLight.Helpers;
using Java.Lang;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    /// <summary>
    /// Base class for MVVM-pattern Activities that load a MVVM-pattern fragment.
    /// </summary>
    /// <typeparam name="TController">Type of the controller, which must be inherited from (or be) MVVMControllerBase.</typeparam>
    internal abstract class ElsaRaMVVMActivityBase<TController> : ActivityBase, IFragmentInitializer<TController>
        where TController : IMVVMController
    {
        protected TController controller;
        protected bool cancelRequested;
        protected TypedTaskFragment<TController> taskFragment;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = GetTaskFragment();
            // Initialise runs only for a newly built controller, never for one taken from the
            // fragment.
            if (taskFragment.Controller == null)
            {
                controller = BuildNewController();
                controller.Initialise();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected abstract TController BuildNewController();


        public override void OnBackPressed()
        {
            // base.OnBackPressed is not called, so ActivityBase.ProcessExit does not run on Back
            // here.
            RequestCancel();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Returns before the base handler, so ActivityBase.ProcessExit is skipped for Home
                // as well.
                RequestCancel();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnStop()
        {
            if (cancelRequested)
                HandleActivityCancel();

            base.OnStop();
        }

        public void InitializeFragment(IInitializableFragment<TController> fragment)
        {
            // Fragments call this from OnActivityCreated; by then OnCreate has already set the
            // controller.
            fragment.Init(this.controller);
        }

        protected virtual TypedTaskFragment<TController> GetTaskFragment()
        {
            return TaskFragment.GetFragment<TypedTaskFragment<TController>>(this.FragmentManager, typeof(TypedTaskFragment<TController>).FullName);
        }


        protected virtual void HandleActivityCancel()
        {
            Finish();
        }

        protected virtual void RequestCancel()
        {
            cancelRequested = true;
            Finish();
        }
    }
}
