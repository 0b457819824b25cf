/*
 * Hosts the tab strip and the one PODController that every tab shares. OnCreate names the screen,
 * builds and subscribes the controller, and then builds the tabs. Each fragment the TabManager
 * creates calls back into InitializeFragment to receive that same controller. Controller events
 * drive the screen: state changes show or hide the later tabs, and an item's check and memo
 * buttons open the defect check screen or a memo dialog. Incoming extras are read on resume rather
 * than on create, and both Back and the defect check result persist their changes through
 * SaveState.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// Shared proof of delivery, collection and exchange screen: the POD tab (search, details,
    /// printed name, signature, save), then items, photos and checklists, shown once a POD is
    /// loaded. Subclasses set PODType before base.OnCreate and name the screen in SetPodName.
    /// Extras: PodNo (a long, or a string from the menu), ContNo, ItemFilter and JourneyFlag load
    /// that POD when the screen opens.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.StateHidden)]
    internal abstract class PODBase : ActivityBase, IFragmentActivity
    {
        public const string PodTag = "PODTag";
        public const string ItemsTag = "ItemsTag";
        public const string PhotosTag = "PhotosTag";
        public const string FourPhotoTag = "FourPhotoTag";
        public const string ChecklistTag = "ChecklistTag";

        public const string PodNoKey = "PodNo";
        public const string ContNoKey = "ContNo";
        public const string ItemFilterKey = "ItemFilter";
        public const string JourneyFlagKey = "JourneyFlag";

        /// <summary>
        /// This request code is for the defect check screen; results with any other code go to the
        /// base class.
        /// </summary>
        private const int DefectCheckRequestCode = 1;

        protected PODController controller;
        protected TabManager tabManager;
        protected string podName;

        /// <summary>
        /// This must be set before OnCreate runs here, because BuildController gives it to the
        /// controller and InitializeFragment gives it to the POD tab.
        /// </summary>
        public ProofOfDelType PODType { get; set; }

        /// <summary>
        /// Sets podName, the screen title and the first tab's title.
        /// </summary>
        protected abstract void SetPodName();

        /// <summary>
        /// Opens the note email screen for the POD just saved.
        /// </summary>
        public abstract void CreateEmailActivity();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session nothing is built, so controller and tabManager stay null;
            // OnResume, OnDestroy and OnBackPressed guard against that.
            if (Session == null)
            {
                return;
            }

            SetPodName();
            Title = podName;

            // The controller must exist before SetupTabs, which asks it whether item images are
            // captured and whether checklists exist.
            BuildController();
            SetupTabs();
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            // This applies the current form state to the tabs at once rather than waiting for the
            // first FormStateChanged event.
            controller_FormStateChanged(this, EventArgs.Empty);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (controller != null)
            {
                // Running this on every resume is what lets a POD number passed in start a search;
                // CheckIntent itself stops it from repeating.
                CheckIntent();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                // These detach the same four handlers BuildController attached, so the controller
                // no longer calls into this finished activity.
                controller.ShowMessage -= controller_ShowMessage;
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.CheckButtonClicked -= controller_CheckBtnClicked;
                controller.ItemMemoBtnClicked -= controller_ItemMemoBtnClicked;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up simply closes the screen, unlike Back, which first steps through the tabs and
                // clears a loaded POD.
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back steps back through the tabs first; a loaded POD is cleared back to the search, and
        /// only the empty search closes the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            if (tabManager != null && tabManager.GoBack())
            {
                return;
            }

            if (controller != null && controller.State.State != PODFormState.StateEnum.Search)
            {
                // Reset puts the form back to the search and SaveState persists the cleared form;
                // the screen stays open.
                controller.Reset();
                controller.SaveState();
            }
            else
            {
                Finish();
            }
        }

        protected virtual void BuildController()
        {
            controller = new PODController(Session, PODType, new ImageLoader(Session, this));
            controller.ShowMessage += controller_ShowMessage;
            controller.FormStateChanged += controller_FormStateChanged;
            controller.CheckButtonClicked += controller_CheckBtnClicked;
            controller.ItemMemoBtnClicked += controller_ItemMemoBtnClicked;
            // Initialize runs only after all four handlers are attached, so anything it raises is
            // already handled.
            controller.Initialize();
        }

        protected virtual void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(podName, PodTag);
            tabManager.AddFragment(Resource.String.Items, ItemsTag);

            // Items that need photos get the four-photo tab, otherwise photos are for the POD.
            if (controller.CaptureItemImages)
            {
                // The photos tab has the same position in either case; only its fragment and title
                // differ.
                tabManager.AddFragment(Resource.String.Photos, FourPhotoTag);
            }
            else
            {
                tabManager.AddFragment(Resource.String.pod_titlePhotos, PhotosTag);
            }

            // The checklist tab needs both an office session and at least one checklist reported
            // by the controller.
            if (Session.IsOffice && controller.ChecklistsExist())
            {
                tabManager.AddFragment(Resource.String.Checklist, ChecklistTag);
            }

            // The tabs start hidden until controller_FormStateChanged sees a state other than
            // Search.
            tabManager.HideTabs();
        }

        protected virtual string FindTabTag()
        {
            return PodTag;
        }

        protected virtual Fragment GetFragment(string tag)
        {
            // The TabManager calls this with each tag added in SetupTabs; an unknown tag gives
            // null.
            switch (tag)
            {
                case PodTag:
                    return new PODFragment();
                case ItemsTag:
                    return new PODItemsFragment();
                case PhotosTag:
                    return new PODPhotosFragment();
                case FourPhotoTag:
                    return new PODFourPhotoFragment();
                case ChecklistTag:
                    return new PODCheckListsFragment();
                default:
                    return null;
            }
        }

        public virtual void InitializeFragment(Fragment fragment)
        {
            // Each fragment calls this once its activity exists, which is how every tab receives
            // the one shared controller; only the POD tab also gets the session and POD type, and
            // a fragment of any other type is left as it is.
            switch (fragment)
            {
                case PODFragment podFragment:
                    podFragment.Init(controller, Session, PODType);
                    break;
                case PODItemsFragment itemsFragment:
                    itemsFragment.Init(controller);
                    break;
                case PODPhotosFragment photosFragment:
                    photosFragment.Init(controller);
                    break;
                case PODFourPhotoFragment fourPhotoFragment:
                    fourPhotoFragment.Init(controller);
                    break;
                case PODCheckListsFragment checkListsFragment:
                    checkListsFragment.Init(controller);
                    break;
            }
        }

        protected virtual void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            // Posting to the UI thread lets the controller raise this from any thread.
            RunOnUiThread(() => DialogHelper.ShowMessage(this, Title, e));
        }

        /// <summary>
        /// The tabs after the first show only while a POD is loaded.
        /// </summary>
        protected virtual void controller_FormStateChanged(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                // This can fire before SetupTabs, during controller.Initialize, while tabManager
                // is still null.
                if (tabManager == null)
                {
                    return;
                }

                if (controller.State.State == PODFormState.StateEnum.Search)
                {
                    tabManager.HideTabs();
                }
                else
                {
                    tabManager.ShowTabs();
                }
            });
        }

        /// <summary>
        /// An item's check button opens its defect checks; the result marks the item checked.
        /// </summary>
        protected virtual void controller_CheckBtnClicked(object sender, PODController.PODButtonClickedArgs e)
        {
            // Items are matched on Key; a key that is not in the list does nothing.
            var item = controller.State.Items.FirstOrDefault(x => x.Key == e.Key);

            if (item != null)
            {
                var intent = new Intent(this, typeof(DefectDeliveryActivity));
                intent.PutExtra(DefectDeliveryActivity.GroupKey, item.SubGrp);
                intent.PutExtra(DefectDeliveryActivity.CiRecid, item.ContItemRecId);
                intent.PutExtra(DefectDeliveryActivity.Key, item.Key);
                intent.PutExtra(DefectDeliveryActivity.ContNoKey, item.ContNo);
                // The result comes back in OnActivityResult under DefectCheckRequestCode.
                StartActivityForResult(intent, DefectCheckRequestCode);
            }
        }

        /// <summary>
        /// An item's memo button shows its memo.
        /// </summary>
        protected virtual void controller_ItemMemoBtnClicked(object sender, PODController.PODButtonClickedArgs e)
        {
            var item = controller.State.Items.FirstOrDefault(x => x.Key == e.Key);

            if (item != null)
            {
                // The item number is the dialog's title and the memo is its text.
                DialogHelper.ShowMessage(this, item.ItemNo, item.Memo);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == DefectCheckRequestCode)
            {
                if (resultCode == Result.Ok && data != null)
                {
                    // The returned Key finds the item again; a missing Checked extra counts as
                    // false.
                    var item = controller.State.Items.FirstOrDefault(x => x.Key == data.GetStringExtra(DefectDeliveryActivity.Key));

                    if (item != null)
                    {
                        item.Checked = data.GetBooleanExtra(DefectDeliveryActivity.Checked, false);
                        // The item is saved first and then RaiseItemUpdated lets the views redraw
                        // it.
                        controller.SaveState();
                        controller.RaiseItemUpdated(item);
                    }
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>
        /// A POD number passed in is searched once; the extra is then removed so later resumes keep
        /// what the user did.
        /// </summary>
        private void CheckIntent()
        {
            // A long extra wins when it is above zero; otherwise the string form is tried, so a
            // long 1234 searches "1234" and a string from the menu is searched as given.
            var podNo = Intent.GetLongExtra(PodNoKey, 0);
            var searchText = podNo > 0 ? podNo.ToString() : Intent.GetStringExtra(PodNoKey);

            if (string.IsNullOrEmpty(searchText))
            {
                return;
            }

            // Only PodNoKey is removed; ContNo, ItemFilter and JourneyFlag stay, but they are read
            // only while a POD number is present.
            Intent.RemoveExtra(PodNoKey);
            controller.SearchContNo = Intent.GetStringExtra(ContNoKey);
            // A missing filter extra gives null.
            controller.ItemFilter = Intent.GetStringArrayExtra(ItemFilterKey);
            controller.fromJourney = Intent.GetBooleanExtra(JourneyFlagKey, false);
            controller.Search(searchText);
        }
    }
}
