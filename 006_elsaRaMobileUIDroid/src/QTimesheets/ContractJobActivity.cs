/*
 * Runs one contract job as a row of tabs, one per stage, all sharing a single
 * ContractJobController. OnCreate takes the controller from a retained ContractJobTaskFragment, or
 * creates one and sets it up from the intent's ContNo and CIRecId extras. Each fragment gets that
 * controller through InitializeFragment once its activity is created. On every FormStateChanged
 * the current state is mapped to a stage tag, the tabs from the first stage up to that one are
 * shown, and that tab is selected. The state is saved on pause and raised again on resume so the
 * tabs and fragments redraw.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    /// <summary>
    /// One operator's day on a contract job (extras CIRecId and ContNo): a tab per stage of the
    /// controller's state, each earlier stage staying reachable.
    /// </summary>
    [Activity(Label = "@string/Contract", WindowSoftInputMode = SoftInput.AdjustPan)]
    class ContractJobActivity : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// Tab tags; each names one stage tab and is the key that GetFragment and GetStageTag work
        /// with.
        /// </summary>
        private const string ContractFragmentTag = "ContractFragment";
        private const string TravelCheckFragmentTag = "TravelCheckFragment";
        private const string OnsiteTravelFragmentTag = "OnsiteTravelFragment";
        private const string OnSiteFragmentTag = "OnSiteFragment";
        private const string OnSiteCheckFragmentTag = "OnSiteCheckFragment";
        private const string InProgressFragmentTag = "InProgressFragment";
        private const string TimesheetFragmentTag = "TimesheetFragment";
        private const string CompleteJobFragmentTag = "CompleteJobFragment";
        private const string OffSiteTravelRoleFragmentTag = "OffSiteTravelRoleFragment";
        private const string OffSiteTravelCheckFragmentTag = "OffSiteTravelCheckFragment";
        private const string OffsiteTravelFragmentTag = "OffsiteTravelFragment";

        /// <summary>
        /// Order of the stages: the tabs shown are always a prefix of this array that ends at the
        /// current stage.
        /// </summary>
        private static readonly string[] Stages = new string[]
        {
            ContractFragmentTag, TravelCheckFragmentTag, OnsiteTravelFragmentTag, OnSiteFragmentTag, OnSiteCheckFragmentTag, InProgressFragmentTag,
            TimesheetFragmentTag, CompleteJobFragmentTag, OffSiteTravelRoleFragmentTag, OffSiteTravelCheckFragmentTag, OffsiteTravelFragmentTag
        };

        protected ContractJobController controller;
        protected TabManager tabManager;
        private ContractJobTaskFragment taskFragment;

        /// <summary>
        /// Fragments call this from OnActivityCreated to receive the shared controller; a fragment
        /// of none of these types gets no controller.
        /// </summary>
        public virtual void InitializeFragment(Fragment fragment)
        {
            // The first matching type wins and CheckFragment is tested last, so a fragment that
            // also derives from a type above gets that type's Init instead.
            if (fragment is ContractHeaderFragment)
            {
                ((ContractHeaderFragment)fragment).Init(controller);
            }
            else if (fragment is TravelFragment)
            {
                ((TravelFragment)fragment).Init(controller);
            }
            else if (fragment is OnSiteFragment)
            {
                ((OnSiteFragment)fragment).Init(controller);
            }
            else if (fragment is InProgressFragment)
            {
                ((InProgressFragment)fragment).Init(controller);
            }
            else if (fragment is TimesheetFragment)
            {
                ((TimesheetFragment)fragment).Init(controller);
            }
            else if (fragment is CompleteJobFragment)
            {
                ((CompleteJobFragment)fragment).Init(controller);
            }
            else if (fragment is OffsiteTravelRoleFragment)
            {
                ((OffsiteTravelRoleFragment)fragment).Init(controller);
            }
            else if (fragment is CheckFragment)
            {
                ((CheckFragment)fragment).Init(controller);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The action bar's up arrow behaves like the back button.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Back lets the controller navigate first, then always closes the activity instead of
            // stepping back through the tabs.
            controller.NavigateBack();
            Finish();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<ContractJobTaskFragment>(FragmentManager, ContractJobTaskFragment.FragmentTag);
            // A null controller means a first start: the new controller is initialised and stored
            // in the retained fragment before InitialSetup is given the ContNo and CIRecId extras.
            // After recreation the stored controller is reused and is not set up again.
            if (taskFragment.Controller == null)
            {
                controller = GetController();
                controller.Initialize();
                taskFragment.Controller = controller;
                controller.InitialSetup(Intent.GetStringExtra("ContNo"), Intent.GetStringExtra("CIRecId"));
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Handlers are attached on every creation, because each activity instance needs its
            // own; OnDestroy removes them.
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowMessage += controller_ShowMessage;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupTabs();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Raising the event on resume rebuilds the tabs and redraws the subscribed fragments
            // from the current state.
            controller.RaiseFormStateChanged();
        }

        protected override void OnPause()
        {
            base.OnPause();
            controller.SaveState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                // The controller lives on in the task fragment, so the old activity must detach or
                // it would keep receiving events.
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowMessage -= controller_ShowMessage;
            }
        }

        protected virtual void controller_FormStateChanged(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                // Example: state InProgress maps to InProgressFragmentTag at index 5, so count is
                // 6 and the first six tabs, ContractFragmentTag through InProgressFragmentTag, are
                // shown. Any state not listed in GetStageTag maps to ContractFragmentTag, which
                // gives count 1 and hidden tabs.
                var current = GetStageTag(controller.State.State);
                var count = Array.IndexOf(Stages, current) + 1;
                if (count <= 1)
                {
                    tabManager.HideTabs();
                }
                else
                {
                    var tags = new string[count];
                    Array.Copy(Stages, tags, count);
                    tabManager.ShowTabs(tags);
                }

                // The current stage's tab is selected even when the tabs are hidden.
                tabManager.SelectTab(current);
            });
        }

        protected virtual void SetupTabs()
        {
            // TabManager is given GetFragment to create the fragment for a tag, and the tabs are
            // added in the same order as Stages.
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.ContractDetails, ContractFragmentTag);
            tabManager.AddFragment(Resource.String.TravelCheck, TravelCheckFragmentTag);
            // Onsite and offsite travel share the title Travel, and both checklist tabs share
            // TravelCheck; only their tags tell them apart.
            tabManager.AddFragment(Resource.String.Travel, OnsiteTravelFragmentTag);
            tabManager.AddFragment(Resource.String.OnSite, OnSiteFragmentTag);
            tabManager.AddFragment(Resource.String.OnSiteCheck, OnSiteCheckFragmentTag);
            tabManager.AddFragment(Resource.String.InProgress, InProgressFragmentTag);
            tabManager.AddFragment(Resource.String.Timesheet, TimesheetFragmentTag);
            tabManager.AddFragment(Resource.String.Complete, CompleteJobFragmentTag);
            tabManager.AddFragment(Resource.String.TravelRole, OffSiteTravelRoleFragmentTag);
            tabManager.AddFragment(Resource.String.TravelCheck, OffSiteTravelCheckFragmentTag);
            tabManager.AddFragment(Resource.String.Travel, OffsiteTravelFragmentTag);
        }

        /// <summary>
        /// Virtual so a subclass can supply other fragments; an unknown tag gives null.
        /// </summary>
        protected virtual Fragment GetFragment(string fragmentTag)
        {
            switch (fragmentTag)
            {
                case ContractFragmentTag:
                    return new ContractHeaderFragment();
                case TravelCheckFragmentTag:
                    return new TravelCheckFragment();
                case OnsiteTravelFragmentTag:
                    // Both travel tabs use TravelFragment, told apart by the constructor flag:
                    // true for the onsite tab, false for the offsite one.
                    return new TravelFragment(true);
                case OnSiteFragmentTag:
                    return new OnSiteFragment();
                case OnSiteCheckFragmentTag:
                    return new OnSiteCheckFragment();
                case InProgressFragmentTag:
                    return new InProgressFragment();
                case TimesheetFragmentTag:
                    return new TimesheetFragment();
                case CompleteJobFragmentTag:
                    return new CompleteJobFragment();
                case OffSiteTravelRoleFragmentTag:
                    return new OffsiteTravelRoleFragment();
                case OffSiteTravelCheckFragmentTag:
                    return new OffSiteTravelCheckFragment();
                case OffsiteTravelFragmentTag:
                    return new TravelFragment(false);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own controller; called only on a first start, never
        /// after recreation.
        /// </summary>
        protected virtual ContractJobController GetController()
        {
            return new ContractJobController(Session, new ImageLoader(Session, this));
        }

        /// <summary>
        /// Several states share a tab: TravelChecklist and TravelChecklistRecheck both show the
        /// travel check, and StartTravelOnsite and StopTravelOnsite both show onsite travel. Every
        /// state not listed, ContractLoaded included, shows the contract tab.
        /// </summary>
        private static string GetStageTag(ContractJobFormState.StateEnum state)
        {
            switch (state)
            {
                case ContractJobFormState.StateEnum.TravelChecklist:
                case ContractJobFormState.StateEnum.TravelChecklistRecheck:
                    return TravelCheckFragmentTag;
                case ContractJobFormState.StateEnum.StartTravelOnsite:
                case ContractJobFormState.StateEnum.StopTravelOnsite:
                    return OnsiteTravelFragmentTag;
                case ContractJobFormState.StateEnum.Onsite:
                    return OnSiteFragmentTag;
                case ContractJobFormState.StateEnum.OnsiteChecklist:
                case ContractJobFormState.StateEnum.OnsiteChecklistRecheck:
                    return OnSiteCheckFragmentTag;
                case ContractJobFormState.StateEnum.InProgress:
                    return InProgressFragmentTag;
                case ContractJobFormState.StateEnum.Timesheet:
                    return TimesheetFragmentTag;
                case ContractJobFormState.StateEnum.CompleteJob:
                    return CompleteJobFragmentTag;
                case ContractJobFormState.StateEnum.OffSiteTravelRole:
                    return OffSiteTravelRoleFragmentTag;
                case ContractJobFormState.StateEnum.OffSiteTravelChecklist:
                case ContractJobFormState.StateEnum.OffSiteTravelChecklistRecheck:
                    return OffSiteTravelCheckFragmentTag;
                case ContractJobFormState.StateEnum.StartTravelOffsite:
                case ContractJobFormState.StateEnum.StopTravelOffsite:
                    return OffsiteTravelFragmentTag;
                default:
                    return ContractFragmentTag;
            }
        }

        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            // Messages from the controller are shown on the UI thread.
            RunOnUiThread(() => DialogHelper.ShowMessage(this, e));
        }
    }

    /// <summary>
    /// Retained holder that carries the contract job controller across activity recreation.
    /// </summary>
    class ContractJobTaskFragment : TaskFragment
    {
        /// <summary>
        /// Tag used with TaskFragment.GetFragment to look up this holder.
        /// </summary>
        internal const string FragmentTag = "ContractJobTaskFragment";

        /// <summary>
        /// Null until the first OnCreate of ContractJobActivity stores a new controller here, which
        /// happens before InitialSetup runs.
        /// </summary>
        internal ContractJobController Controller { get; set; }
    }
}
