/*
 * Adapts the search panel to proof-of-delivery records. Searches go to the PODController given in
 * Initialize, and the not-found message names the record kind chosen from that controller's
 * PodType. Initialize must run before any search, since it both stores the controller and sets
 * that name.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.POD;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchPOD : SearchBase
    {
        private PODController controller;
        private String podName;

        public SearchPOD(Context c, IAttributeSet attrs) : base(c, attrs) { }

        internal ProofOfDel ProofOfDel { get; private set; }

        /// <summary>
        /// For a type that sets no label, podName stays null, and String.Format fills that slot
        /// with empty text.
        /// </summary>
        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), podName); } }

        internal void Initialize(PODController controller)
        {
            this.controller = controller;
            SetPODName(controller.PodType);
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.Search(searchText);
        }

        /// <summary>
        /// Only Delivery, Collection and Exchange have labels. Any other type leaves podName unchanged.
        /// </summary>
        private void SetPODName(ProofOfDel.ProofOfDelType type)
        {
            switch (type)
            {
                case ProofOfDel.ProofOfDelType.Delivery:
                    podName = Resources.GetString(Resource.String.Delivery);
                    break;
                case ProofOfDel.ProofOfDelType.Collection:
                    podName = Resources.GetString(Resource.String.Collection);
                    break;
                case ProofOfDel.ProofOfDelType.Exchange:
                    // Exchange is labelled with the Note string rather than a string of its own.
                    podName = Resources.GetString(Resource.String.Note);
                    break;
            }
        }
    }
}
