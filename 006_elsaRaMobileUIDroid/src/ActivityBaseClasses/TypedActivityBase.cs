/*
 * Activity base for IController screens. A subclass-supplied TypedTaskFragment stores the
 * controller, which is built and initialized only when none is stored, and otherwise reused. On
 * each create the activity subscribes to the controller's ShowMessage, and OnDestroy unsubscribes.
 * Each resume raises a form-state change, and fragments get the controller through
 * InitializeFragment.
 */
using Android.App;
using Android.OS;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    using System;

    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.UI.Droid.Support;

    /// <summary>
    /// Holds a controller for the typed activity base, which reads it from GetTaskFragment on each
    /// create.
    /// </summary>
    internal class TypedTaskFragment<TController> : TaskFragment
    {
        public string Name { get; set; }
        public TController Controller { get; set; }
    }

    internal abstract class TypedActivityBase<TController> : ActivityBase
        where TController : IController
    {
        protected TController controller;
        protected TypedTaskFragment<TController> taskFragment;

        protected abstract TypedTaskFragment<TController> GetTaskFragment();
        protected abstract TController BuildNewController();
        protected abstract void SetupFragment();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = GetTaskFragment();

            // Initialize runs only for a new controller; a reused one keeps its current state.
            if (taskFragment.Controller == null)
            {
                controller = BuildNewController();
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // The handler is attached on every create, and OnDestroy detaches it, so a reused
            // controller holds no handler for a destroyed activity.
            controller.ShowMessage += this.controller_ShowMessage;

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            // SetupFragment runs after the controller is set, so fragments built here can be given
            // it through InitializeFragment.
            SetupFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Raising the form-state change on each resume lets listeners refresh state when the
            // screen returns to the front.
            controller.RaiseFormStateChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The guard covers a controller that was never set, for example when OnCreate failed
            // before assigning it.
            if (controller != null)
            {
                controller.ShowMessage -= controller_ShowMessage;
            }
        }

        /// <summary>
        /// Fragments call this to receive the same controller instance the activity uses.
        /// </summary>
        public void InitializeFragment(IInitializableFragment<TController> fragment)
        {
            fragment.Init(controller);
        }

        protected void BuildFragment(string tag, Func<Fragment> fragmentCtor)
        {
            // An existing fragment under this tag is kept, so a recreated activity does not add a
            // duplicate.
            var fragment = FragmentManager.FindFragmentByTag(tag);

            if (fragment == null)
            {
                fragment = fragmentCtor();
                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, fragment, tag);
                ft.Commit();
            }
        }

        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            // The event may be raised off the UI thread, so the dialog is shown through
            // RunOnUiThread.
            this.RunOnUiThread(() => DialogHelper.ShowMessage(this, this.Title, e));
        }
    }
}
