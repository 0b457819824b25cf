using Android.App;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.Projects
{
    /// <summary>
    /// The project group selection used with bays but without multi-select bays: a bay gives the
    /// single contract on it, and a tapped group is taken straight away.
    /// </summary>
    [Activity(Label = "@string/Projects", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    class ProjectGroupSingleSelectionActivity : ProjectGroupSelectionActivity
    {
        protected override void SearchForBay(string bay)
        {
            controller.SearchForBaySingleContract(bay);
        }

        protected override void OnListItemClick(Android.Widget.ListView l, View v, int position, long id)
        {
            controller.State.Items.ForEach(x => x.Selected = false);
            controller.State.Items[position].Selected = true;
            Continue();
        }
    }
}
