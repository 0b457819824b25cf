/*
 * Shared activity base for manual journey delivery and collection screens. BuildController creates
 * a ManualJourneyPODController from the session, the POD type, an image loader and the journey
 * step in the starting intent, attaches the activity's handlers and then initializes it. SetupTabs
 * registers header, items and photos tabs and hides the tab strip. FindTabTag turns the
 * controller's selected tab index into a tag, and GetFragment creates the fragment for a tag.
 * Fragments call back into InitializeFragment, which hands each one the controller.
 */
using System;

using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.POD;

namespace elsaRa.Mobile.UI.Droid.POD.Manual_Tile
{
    [Activity(WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    abstract internal class ManualJourneyBase : PODJourneyBase
    {
        protected override void BuildController()
        {
            this.controller = new ManualJourneyPODController(SessionLocator.GetSession(false), this.PODType, new Support.ImageLoader(this.Session, this), Intent.GetStringExtra(PODJourneyBase.JourneyStepKey));
            // The handlers are attached before Initialize, so anything the controller raises while
            // initializing is already received.
            this.controller.ShowMessage += controller_ShowMessage;
            this.controller.FormStateChanged += controller_FormStateChanged;
            this.controller.CheckButtonClicked += controller_CheckBtnClicked;
            this.controller.ItemMemoBtnClicked += this.controller_ItemMemoBtnClicked;
            controller.Initialize();
        }

        public override void InitializeFragment(Fragment fragment)
        {
            // Fragments are matched by type, and a fragment of any other type gets no Init call.
            if (fragment is ManualJourneyHeaderFragment)
            {
                ((ManualJourneyHeaderFragment)fragment).Init(controller, Session, PODType);
            }
            else if (fragment is PODItemsFragment)
            {
                ((PODItemsFragment)fragment).Init(controller);
            }
            else if (fragment is PODPhotosFragment)
            {
                ((PODPhotosFragment)fragment).Init(controller);
            }
            else if (fragment is PODFourPhotoFragment)
            {
                ((PODFourPhotoFragment)fragment).Init(controller);
            }
        }

        protected override void SetupTabs()
        {
            tabManager = new Support.TabManager(this, GetFragment, 1);

            tabManager.AddFragment(podName, PodTag);
            tabManager.AddFragment(Resource.String.service_tabpcItemsPlain, ItemsTag);
            tabManager.AddFragment(Resource.String.pod_titlePhotos, PhotosTag);

            tabManager.HideTabs();
        }

        protected override string FindTabTag()
        {
            // Indexes follow the order the tabs are added in SetupTabs. Any other value falls back
            // to the header tab.
            switch (controller.State.SelectedTab)
            {
                case 0:
                    return PodTag;
                case 1:
                    return ItemsTag;
                case 2:
                    return PhotosTag;
                default:
                    return PodTag;
            }
        }

        protected override Fragment GetFragment(string tag)
        {
            Fragment fragment = null;

            switch (tag)
            {
                case PodTag:
                    fragment = new ManualJourneyHeaderFragment();
                    break;
                case ItemsTag:
                    fragment = new PODItemsFragment();
                    break;
                case PhotosTag:
                    fragment = new PODPhotosFragment();
                    break;
                // FourPhotoTag has no tab in SetupTabs but can still be created here. Unknown tags
                // return null.
                case FourPhotoTag:
                    fragment = new PODFourPhotoFragment();
                    break;
            }

            return fragment;
        }
    }
}
