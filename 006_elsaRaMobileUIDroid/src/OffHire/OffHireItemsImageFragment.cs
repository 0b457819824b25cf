/*
 * Shows a horizontal image strip for an off-hire item that snaps one image per swipe. It takes its
 * images from the hosting OffhireItemActivity, and SetImages can replace them later.
 */
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;

using AndroidX.RecyclerView.Widget;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.OffHire.OHRImages.Adapters;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [System.Obsolete]
    public class OffHireItemsImageFragment : Fragment
    {
        private RecyclerView recyclerView;
        private OffHireItemImageAdapter adapter;
        private List<PhotoDTO> imageDataList = new List<PhotoDTO>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.multiple_image_view_layout, container, false);

            recyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.imageScroller);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
            // Snaps each swipe so that a single image fills the page.
            new PagerSnapHelper().AttachToRecyclerView(recyclerView);

            // Outside an OffhireItemActivity, the fragment keeps its own empty list.
            var offhireItemActivity = this.Activity as OffhireItemActivity;
            if (offhireItemActivity != null)
                imageDataList = offhireItemActivity.ItemImages; 
            
            adapter = new OffHireItemImageAdapter(imageDataList);
            recyclerView.SetAdapter(adapter);

            return rootView;
        }

        /// <summary>
        /// OnCreateView must have run first, because the adapter is created there. The held list is
        /// cleared and refilled rather than replaced.
        /// </summary>
        public void SetImages(List<PhotoDTO> images)
        {
            imageDataList.Clear();
            imageDataList.AddRange(images);
            adapter.NotifyDataSetChanged();
        }
    }
}
