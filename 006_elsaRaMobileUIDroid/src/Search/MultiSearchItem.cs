/*
 * Provides an item search box that passes each query, along with the ParentItem flag, to whichever
 * add-item controller it has been given. Initialize or InitializeSequenceGroupAddItemController
 * has to be called before searches can find anything.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.CommonData.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search
{
    class MultiSearchItem : SearchBase
    {
        AddItemController controller;
        /// <summary>
        /// When this is set, it takes precedence over the plain add-item controller in DoSearch.
        /// </summary>
        SequenceGroupAddItemController sequenceGroupController;

        public bool ParentItem { get; set; }

        public MultiSearchItem(Context c, IAttributeSet attrs) : base(c, attrs) { }

        /// <summary>
        /// Fills the NotFound format string with the localized word for Item.
        /// </summary>
        internal override string NotFoundText
        {
            get { return String.Format(Resources.GetString(Resource.String.NotFound), Resources.GetString(Resource.String.Item)); }
        }

        public void Initialize(AddItemController controller)
        {
            this.controller = controller;
        }

        public void InitializeSequenceGroupAddItemController(SequenceGroupAddItemController controller)
        {
            this.sequenceGroupController = controller;
        }

        /// <summary>
        /// The sequence-group controller wins if both controllers are set. If neither is set, the
        /// search returns false rather than throwing.
        /// </summary>
        internal override bool DoSearch(string searchText, bool overrideConfiguredSearch = false)
        {
            if(sequenceGroupController != null)
                return sequenceGroupController.SearchForItem(searchText, ParentItem, overrideConfiguredSearch);

            return controller != null && controller.SearchForItem(searchText, ParentItem, overrideConfiguredSearch);
        }
    }
}
