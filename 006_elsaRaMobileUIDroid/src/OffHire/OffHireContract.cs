/*
 * Hosts the contract off-hire. It picks the controller type from the session's LiveOffHire option
 * and keeps the controller in a retained OffHireContractTaskFragment. It adds the
 * OffHireContractFragment list once and hands the controller to it through InitializeFragment. The
 * activity answers controller requests that need another screen or the UI thread (messages,
 * sounds, advanced contract and item searches, the grouped non-unique screen) and feeds the search
 * results back into the controller. Back or Up asks for confirmation while a contract is loaded,
 * and the task fragment closes the screen after processing.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.OffHire;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    /// <summary>
    /// Off-hire of a whole contract. DocumentType (OffhireTypeEnum as int) says which document is
    /// raised: contract off-hire, collection report or OHNC. ContractNumber, when given, is looked
    /// up at once. The controller is kept in a retained task fragment across recreation.
    /// </summary>
    [Activity(Label = "@string/OffHire", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    class OffHireContract : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// When extras are missing they fall back: DocumentType to OffHire, ProjectSearch to false,
        /// Bay to empty and ChildContracts to null.
        /// </summary>
        public const string DocumentTypeKey = "DocumentType";
        public const string ContractNumberKey = "ContractNumber";
        public const string ChildContractsKey = "ChildContracts";
        public const string ProjectSearchKey = "ProjectSearch";
        public const string BayKey = "Bay";
        /// <summary>
        /// The list fragment is found by this tag, both so it is not added twice and to reach it
        /// for the grouped screen.
        /// </summary>
        const string ItemsFragmentTag = "OffHireContractItems";
        /// <summary>
        /// The activity uses codes 4 and 5 for the searches it starts; the list fragment uses 1 to
        /// 3 for its own screens.
        /// </summary>
        const int AdvancedSearchRequestCode = 4;
        const int ItemSearchRequestCode = 5;

        OffHireContractTaskFragment taskFragment;
        ContractOffHireControllerBase controller;

        internal ContractOffHireControllerBase Controller => controller;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session nothing is built; OnPause and OnDestroy test controller for null
            // for this case.
            if (Session == null)
                return;

            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            taskFragment = TaskFragment.GetFragment<OffHireContractTaskFragment>(FragmentManager, OffHireContractTaskFragment.FragmentTag);

            // A controller already stored on the retained task fragment keeps the loaded contract
            // and its counts across recreation; only a first start builds and initialises one.
            if (taskFragment.Controller is null)
            {
                controller = BuildController();
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Handlers are attached on every creation and removed in OnDestroy, so the kept
            // controller never holds handlers of a destroyed activity.
            controller.ShowMessage += controller_ShowMessage;
            controller.PlaySound += controller_PlaySound;
            controller.ShowAdvancedSearchContract += controller_ShowAdvancedSearchContract;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;

            // After recreation the fragment manager restores the list fragment itself, so it is
            // added only when none is found, which keeps a second list from being stacked on the
            // first.
            if (FragmentManager.FindFragmentByTag(ItemsFragmentTag) == null)
            {
                var ft = FragmentManager.BeginTransaction();
                // The activity sets no layout of its own, so the list fragment fills the whole
                // content view.
                ft.Add(Android.Resource.Id.Content, new OffHireContractFragment(), ItemsFragmentTag);
                ft.Commit();
            }

            // A contract handed over by the caller is searched once; the extra is removed so a
            // recreation keeps the counts already made.
            string contractNumber = Intent.GetStringExtra(ContractNumberKey);
            if (!string.IsNullOrWhiteSpace(contractNumber))
            {
                Intent.RemoveExtra(ContractNumberKey);
                controller.Reset();
                controller.SearchForContract(contractNumber);
            }
        }

        private ContractOffHireControllerBase BuildController()
        {
            var documentType = (OffhireTypeEnum)Intent.GetIntExtra(DocumentTypeKey, (int)OffhireTypeEnum.OffHire);
            bool projectSearch = Intent.GetBooleanExtra(ProjectSearchKey, false);
            string bay = Intent.GetStringExtra(BayKey) ?? string.Empty;
            List<string> childContracts = Intent.GetStringArrayExtra(ChildContractsKey)?.ToList();
            var parameters = OffHireControllerParametersBuilder.BuildOffHireControllerParameters(Session);
            var imageLoader = new ImageLoader(Session, this);

            // Both controller types get the same arguments; AskGroupNonUniqueItems is the callback
            // the controller calls when several open lines of one non-unique item need grouped
            // entry.
            if (Session.MobileSystemOptions.LiveOffHire)
            {
                return new ContractOffHireControllerLive(Session, documentType, imageLoader, projectSearch, bay, AskGroupNonUniqueItems, parameters, childContracts);
            }
            return new ContractOffHireControllerStandard(Session, documentType, imageLoader, projectSearch, bay, AskGroupNonUniqueItems, parameters, childContracts);
        }

        /// <summary>
        /// Several open lines of one non-unique item: their quantities are entered together on the
        /// grouped screen, against the first line, and spread over the lines on return.
        /// </summary>
        private void AskGroupNonUniqueItems(List<ContractOffHireItem> items)
        {
            // The callback may come from a background thread, so the screen is started on the UI
            // thread.
            RunOnUiThread(() =>
            {
                // First throws on an empty list, so the controller must pass at least one line.
                var first = items.First();
                var intent = new Intent(this, typeof(GroupedNonUniqueOffHireActivity));
                intent.PutExtra(OffhireItemActivity.ItemKeyKey, first.Key);
                intent.PutExtra(OffhireItemActivity.ModeKeyKey, (int)OffhireItemActivity.Mode.FromContract);
                intent.PutExtra(OffhireItemActivity.ParentKeyKey, controller.State.Key);
                // The on-site quantities of all lines are summed; lines with 3 and 2 on site send
                // 5.
                intent.PutExtra(GroupedNonUniqueOffHireActivity.OnSiteQtyKey, items.Sum(x => x.QuantityOnSite));
                var fragment = FragmentManager.FindFragmentByTag(ItemsFragmentTag) as OffHireContractFragment;
                // The fragment starts the screen so that the result reaches its OnActivityResult,
                // which passes the remembered InspRecId on; without the list fragment nothing
                // opens.
                fragment?.StartGroupedNonUnique(intent, first.InspRecId);
            });
        }

        /// <summary>
        /// The list fragment calls this from OnActivityCreated; other fragment types are ignored.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is OffHireContractFragment itemsFragment)
            {
                itemsFragment.Init(controller);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Counts are saved whenever the screen leaves the foreground.
            controller?.SaveState();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Raising the state change on resume makes the listeners, such as the list fragment,
            // redraw from current controller state.
            controller?.RaiseStateChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.ShowMessage -= controller_ShowMessage;
                controller.PlaySound -= controller_PlaySound;
                controller.ShowAdvancedSearchContract -= controller_ShowAdvancedSearchContract;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
            }
        }

        /// <summary>
        /// A number that finds no contract opens the off-hire search with that text; the contract
        /// chosen there is searched again.
        /// </summary>
        void controller_ShowAdvancedSearchContract(object sender, ShowAdvancedSearchEventArgs e)
        {
            RunOnUiThread(() =>
            {
                var intent = new Intent(this, typeof(OffhireSearchActivity));
                // The search gets the screen's document type along with the text and filter that
                // the controller supplied.
                intent.PutExtra(OffhireSearchActivity.DocumentTypeKey, (int)controller.DocumentType);
                intent.PutExtra(OffhireSearchActivity.SearchTextKey, e.SearchText);
                intent.PutExtra(OffhireSearchActivity.FilterKey, e.SearchFilter);
                StartActivityForResult(intent, AdvancedSearchRequestCode);
            });
        }

        /// <summary>
        /// An item not found on the contract opens the item search with the scanned text; the
        /// item chosen there is searched again.
        /// </summary>
        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            RunOnUiThread(() => StockItemSearchActivity.ShowSearch(this, ItemSearchRequestCode, e));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only an Ok result with data is used: the chosen value under
            // AdvancedSearchBase.ResultKey starts a contract or item search, and everything else
            // goes to the base class.
            if (requestCode == AdvancedSearchRequestCode && resultCode == Result.Ok && data != null)
            {
                controller.SearchForContract(data.GetStringExtra(AdvancedSearchBase.ResultKey));
                return;
            }
            if (requestCode == ItemSearchRequestCode && resultCode == Result.Ok && data != null)
            {
                controller.SearchForItem(data.GetStringExtra(AdvancedSearchBase.ResultKey));
                return;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // Once a contract is loaded, leaving would discard its counts, so a confirmation is
            // asked; the caption is the confirmation text formatted with the OffHire label.
            if (controller.ContractLoaded)
            {
                string caption = string.Format(Resources.GetString(Resource.String.offhireExitConfirmation), Resources.GetString(Resource.String.OffHire));
                DialogHelper.ShowAreYouSure(this, caption, delegate { CloseScreen(); });
            }
            else
            {
                CloseScreen();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Up arrow behaves like Back, including the confirmation.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        internal void CloseScreen()
        {
            // The retained controller is reset so the next visit starts without this contract.
            controller.Reset();
            // Saving after the reset also empties the stored state, not only the kept controller.
            controller.SaveState();
            Finish();
        }

        void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowMessage(this, string.Empty, e));
        }

        void controller_PlaySound(object sender, PlaySoundEventArgs e)
        {
            // The sound is played directly, without posting to the UI thread.
            SoundPlayer.PlaySound(this, e.SoundType);
        }
    }

    /// <summary>
    /// Retained holder of the contract off-hire controller; it also runs the off-hire in the
    /// background and closes the screen when it is done.
    /// </summary>
    class OffHireContractTaskFragment : TaskFragment
    {
        /// <summary>
        /// The list fragment looks the task fragment up by this tag to start processing.
        /// </summary>
        internal const string FragmentTag = "OffHireContractTaskFragment";

        internal ContractOffHireControllerBase Controller { get; set; }

        internal void ProcessOffHires()
        {
            // Each call replaces Task with a new background task and starts it.
            Task = new ProcessOffHiresTask(this);
            Task.Execute();
        }

        class ProcessOffHiresTask : AsyncTaskBase
        {
            OffHireContractTaskFragment parent;

            public ProcessOffHiresTask(OffHireContractTaskFragment parent)
            {
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Please_Wait, Resource.String.Working_on_it, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // This runs on a background thread; progress reports are posted to the UI thread
                // and dropped while no activity is attached.
                parent.Controller.ProcessOffHires(progress => parent.Activity?.RunOnUiThread(() => parent.UpdateProgress(progress)));
                // The result is always true, and OnPostExecute closes the screen whatever it is.
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                // The progress dialog is dismissed, then the OffHireContract attached at this time
                // resets and closes; if none is attached, nothing closes.
                parent.DismissProgress();
                base.OnPostExecute(result);

                (parent.Activity as OffHireContract)?.CloseScreen();
            }
        }
    }
}
