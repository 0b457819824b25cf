/*
 * Starts the collection and off-hire screens from the activity that hosts a given fragment,
 * picking the target screen from session options. A collection request turns into an off-hire of
 * type CollectionReport when the collection off-hire option applies. An off-hire request in turn
 * becomes a project group selection when off-hire by project group is on. Only the collection call
 * that carries a POD number asks for a result back.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using Android.App;
using Android.Content;
using Session = elsaRa.Mobile.Core.Session;
using Collection = elsaRa.Mobile.UI.Droid.POD.Collection ;
using elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers;
using elsaRa.Mobile.UI.Droid.OffHire;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.UI.Droid.Projects;


namespace elsaRa.Mobile.UI.Droid.App
{
    class ActivityStarter
    {
        /// <summary>
        /// The host activity receives this code in its result callback when the collection page
        /// started with a POD number closes.
        /// </summary>
        private const int CollectionPodPageRequestCode = 1;

        private readonly Session session;
        private readonly Fragment fragment;        
        
        public ActivityStarter(Session session, Fragment fragment)
        {
            NullReferenceChecker.CheckReferenceAndAssign(session, "session", out this.session);
            NullReferenceChecker.CheckReferenceAndAssign(fragment, "fragment", out this.fragment);            
        }

        public static Type GetCollectionType()
        {
            return typeof(Collection);
        }

        /// <summary>
        /// The POD number goes to the collection page under the "PodNo" extra. It is not used when
        /// the off-hire path is taken.
        /// </summary>
        public void StartCollection(string podNo)
        {
            if (OffHireOptionsHelper.UseCollectionOffhire(session))
            {
                StartOffhire(OffhireTypeEnum.CollectionReport);
                return;
            }
            var intent = new Intent(this.fragment.Activity, typeof(Collection));
            intent.PutExtra("PodNo", podNo);
            this.fragment.Activity.StartActivityForResult(intent, CollectionPodPageRequestCode);
        }

        public void StartCollection()
        {
            if (OffHireOptionsHelper.UseCollectionOffhire(session))
            {
                StartOffhire(OffhireTypeEnum.CollectionReport);
                return;
            }
            this.fragment.Activity.StartActivity(typeof(Collection));
        }

        public void StartOffhire(OffhireTypeEnum offhireType)
        {
            // On this path the requested offhireType is not forwarded. The selection screen always
            // gets the PickupForShelfA filter, the ContractOffhire target and packing mode off.
            if (this.session.MobileSystemOptions.OffhireByProjectGroup)
            {
                StartProjectGroupSelection(ProjectGroupFilterEnum.PickupForShelfA, AppBusinessServices.Models.MenuFormState.MenuItemType.ContractOffhire, false);
                return;
            }
            var intent = new Intent(fragment.Activity, typeof(OffHireContract));
            intent.PutExtra("DocumentType", (int)offhireType);
            fragment.StartActivity(intent);
        }

        private void StartProjectGroupSelection(ProjectGroupFilterEnum filter, AppBusinessServices.Models.MenuFormState.MenuItemType targetActivity, bool packingMode)
        {
            Intent intent;

            // A single selection screen is used only when bays are on and multi-select bays is
            // off. Every other combination, including bays off, opens the multi-selection screen.
            if (this.session.MobileSystemOptions.UseBays  && !this.session.MobileSystemOptions.MultiSelectBays) 
            {
                intent = new Intent(this.fragment.Activity, typeof(ProjectGroupSingleSelectionActivity));
            }
            else
            {
                intent = new Intent(this.fragment.Activity, typeof(ProjectGroupSelectionActivity));
            }
            intent.PutExtra("Filter", (int)filter);
            intent.PutExtra("TargetActivity", (int)targetActivity);
            // The packingMode argument travels under the "LoadingMode" key, so the receiving
            // screen must read that name.
            intent.PutExtra("LoadingMode", packingMode);
            this.fragment.Activity.StartActivity(intent);
        }
    }
}
