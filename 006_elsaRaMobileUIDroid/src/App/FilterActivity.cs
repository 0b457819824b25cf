/*
 * Shows a filter screen whose behaviour comes from one of three filter controllers, chosen from
 * intent extras. ShowActivity packs the caller's event data into extras. OnCreate either rebuilds
 * a controller from those extras or reuses the one already held by the task fragment, then adds a
 * single FilterFragment that receives the controller through InitializeFragment. The controller's
 * FormStateChanged event drives the title and is raised again on every resume.
 */
using System.Linq;

using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.ContractFilters;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.Enums;


namespace elsaRa.Mobile.UI.Droid.App
{
    [Activity(Label = "@string/Filter",
                WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class FilterActivity : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// These keys are shared by ShowActivity, which writes the extras, and OnCreate, which
        /// reads them. Renaming one side alone silently falls back to the defaults.
        /// </summary>
        internal const string ShowCountsKey = "ShowCounts";
        internal const string CodesKey = "Codes";
        internal const string CountsKey = "Counts";
        internal const string ItemGroupKey = "ItemGroup";
        internal const string ItemGroupNameKey = "ItemGroupName";
        internal const string MenuSourceKey = "MenuSourceKey";
        internal const string DisableBackControls = "DisableBackControls";

        private FilterTaskFragment taskFragment;
        private FilterController controller;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up button is only enabled when back controls are not disabled, so this path does
            // not bypass DisableBackControls.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            if (this.controller.DisableBackControls)
                return;

            base.OnBackPressed();
        }

        public void InitializeFragment(Fragment fragment)
        {
            // Fragments of any other type are ignored.
            if (fragment is FilterFragment)
                ((FilterFragment)fragment).Init(this.controller);
        }

        internal static void ShowActivity(Activity activity, int requestCode, ShowFilterEventArgs e)
        {
            var intent = new Intent(activity, typeof(FilterActivity));            

            if (e != null)
            {
                intent.PutExtra(ShowCountsKey, e.ShowCounts);
                // Codes and counts go as two parallel arrays taken from CountedItems in the same
                // order. Index i of one matches index i of the other.
                intent.PutExtra(CodesKey, e.CountedItems.Select(x => x.Code).ToArray());
                intent.PutExtra(CountsKey, e.CountedItems.Select(x => x.Count).ToArray());
                intent.PutExtra(MenuSourceKey, JsonConvert.SerializeObject(e.MenuSource));
                intent.PutExtra(DisableBackControls, e.DisableBackControls);

                // At most one of the two flags is set. Any other filter type sets neither, which
                // OnCreate turns into the analysis group controller.
                if (e.FilterType == FilterTypeEnum.FilterType.ItemGroup)
                    intent.PutExtra(ItemGroupKey, true);
                else if (e.FilterType == FilterTypeEnum.FilterType.ItemGroupName)
                    intent.PutExtra(ItemGroupNameKey, true);
            }            

            activity.StartActivityForResult(intent, requestCode);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // This tag matches FilterTaskFragment.FragmentTag. The controller is stored on that
            // fragment, so it is looked up before anything is built.
            this.taskFragment = TaskFragment.GetFragment<FilterTaskFragment>(FragmentManager, "AnalysisGroupFilterTaskFragment");

            var contractFilterTextManager = new ContractFilterTextManager();

            // A controller is built from the intent only when the task fragment has none.
            // Otherwise the existing controller and its state are reused and the extras are
            // ignored. When ShowActivity was given null event data, every flag reads false, the
            // codes and counts arrays are null, menuSource is default, and the analysis group
            // controller is chosen.
            if (this.taskFragment.Controller == null)
            {
                var showCounts = Intent.GetBooleanExtra(ShowCountsKey, false);
                var codes = Intent.GetStringArrayExtra(CodesKey);
                var counts = Intent.GetDoubleArrayExtra(CountsKey);
                var itemGroup = Intent.GetBooleanExtra(ItemGroupKey, false);
                var itemGroupName = Intent.GetBooleanExtra(ItemGroupNameKey, false);
                var menuSourceJson = Intent.GetStringExtra(MenuSourceKey);
                var menuSource = menuSourceJson == null ? default(MenuSource) : JsonConvert.DeserializeObject<MenuSource>(menuSourceJson);
                var disableBackControls = Intent.GetBooleanExtra(DisableBackControls, false);

                // Item group is checked before item group name. If both flags were somehow true,
                // the item group controller would win.
                if (itemGroup)
                    this.controller = new ContractItemGroupFilterController(this.Session, showCounts, codes, counts, contractFilterTextManager, menuSource, disableBackControls);
                else if (itemGroupName)
                    this.controller = new ContractItemGroupNameFilterController(this.Session, showCounts, codes, counts, contractFilterTextManager, menuSource, disableBackControls);
                else
                    this.controller = new AnalysisGroupFilterController(this.Session, showCounts, codes, counts, contractFilterTextManager, menuSource, disableBackControls);

                this.taskFragment.Controller = this.controller;
            }
            else
            {
                this.controller = this.taskFragment.Controller;
            }

            // The controller lives on the task fragment and can outlive this activity. The
            // matching unsubscribe in OnDestroy keeps it from holding on to a destroyed activity.
            this.controller.FormStateChanged += this.controller_FormStateChanged;

            if (!this.controller.DisableBackControls)
                ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();            
            // Raising the event here sets the title from the controller each time the screen comes
            // back, not only when the state changes.
            this.controller.RaiseFormStateChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (this.controller != null)
                this.controller.FormStateChanged -= this.controller_FormStateChanged;
        }

        private void controller_FormStateChanged(object sender, System.EventArgs e)
        {            
            this.Title = this.controller.GetTitle();                        
        }

        private void SetupFragment()
        {
            var fragment = FragmentManager.FindFragmentByTag("AnalysisGroupFilterFragment");

            // A FilterFragment is added only if none with this tag exists yet. This avoids a
            // second copy when the fragment manager already restored one.
            if (fragment == null)
            {
                fragment = new FilterFragment();
                var transaction = FragmentManager.BeginTransaction();                
                transaction.Add(Android.Resource.Id.Content, fragment, "AnalysisGroupFilterFragment");
                transaction.Commit();
            }
        }
    }
}
