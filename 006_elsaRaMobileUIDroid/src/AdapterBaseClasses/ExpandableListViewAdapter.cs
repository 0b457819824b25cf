/*
 * Expandable-list adapter that shows approved parts grouped under their group key and lets the
 * user tick parts and change their quantities. The constructor copies each grouping into
 * listGroup, which fixes the group order, and into listChild, which maps a key to its parts.
 * GetChild hands out a part as a JSON string. GetChildView turns that string back into a copy,
 * finds the part with the same RECID in state.Parts and writes check and quantity changes to it,
 * so JobWizardFormState carries the user's choices. FindPositionForElement maps a part back to its
 * group and child positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    public class ExpandableListViewAdapter : BaseExpandableListAdapter
    {
        private readonly Activity context;
        private List<string> listGroup;
        protected Dictionary<string, List<ApprovedPartsResult>> listChild;
        private JobWizardFormState state;
        public ExpandableListViewAdapter(Activity context, IEnumerable<IGrouping<string, ApprovedPartsResult>> Grouping, JobWizardFormState state)
        {
            this.state = state;
            this.context = context;
            listGroup = new List<string>();
            listChild = new Dictionary<string, List<ApprovedPartsResult>>();
            foreach (var item in Grouping)
            {
                listGroup.Add(item.Key);
                // Dictionary.Add throws if two groupings share a key.
                listChild.Add(item.Key, item.ToList());
            }

        }

        public override int GroupCount
        {
            get { return listGroup.Count; }
        }

        public override bool HasStableIds => false;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            List<ApprovedPartsResult> subGrpItems;
            listChild.TryGetValue(listGroup[groupPosition], out subGrpItems);
            // The string is wrapped as a Java object; GetChildView casts it back and deserialises
            // it.
            return JsonConvert.SerializeObject(subGrpItems[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Ids are plain positions and HasStableIds is false, so ids say nothing about which
            // part a row shows after the data changes.
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            List<ApprovedPartsResult> subGrpItems;
            listChild.TryGetValue(listGroup[groupPosition], out subGrpItems);
            return subGrpItems.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            try
            {
                // convertView is not reused: every call inflates a new row, so the click handlers
                // below attach to fresh buttons and never pile up on an old row.
                View expandableChildItemView = ((LayoutInflater)context.GetSystemService(Android.Content.Context.LayoutInflaterService)).Inflate(Resource.Layout.PartItemize, null);
                CheckBox chkBoxPartsSelector = expandableChildItemView.FindViewById<CheckBox>(Resource.Id.chkBoxItemToUpdate);
                var btnPartsMinusCount = expandableChildItemView.FindViewById<Button>(Resource.Id.btnMinus);
                EditText edtPartsCount = expandableChildItemView.FindViewById<EditText>(Resource.Id.editNumber);
                Button btnPartsPlusCount = expandableChildItemView.FindViewById<Button>(Resource.Id.btnPlus);
                var serializedApprovedParts = (string)GetChild(groupPosition, childPosition);
                 // QTY changes made by the buttons go to this copy, to the state item and to the
                 // entry held in listChild, so a rebuilt row shows the current quantity.
                 ApprovedPartsResult approvedParts = 
                     JsonConvert.DeserializeObject<ApprovedPartsResult>(serializedApprovedParts);
                 ApprovedPartsResult childEntry = listChild[listGroup[groupPosition]][childPosition];
                chkBoxPartsSelector.Text = string.Concat(approvedParts.ItemNo, " - ", approvedParts.StkDesc);
                edtPartsCount.Text = approvedParts.QTY.ToString();
                // First throws when state.Parts has no part with this RECID, so every part shown
                // needs a matching entry in state.
                var item = state.Parts.Where(a => a.RECID == approvedParts.RECID).First();
                if(item.Highlight)
                { 
                    expandableChildItemView.SetBackgroundColor(Color.Red);
                }
                else
                {
                    expandableChildItemView.SetBackgroundColor(Color.White);
                }
                // The checkbox is only ever set to checked here, and a new row starts unchecked.
                // Because this happens before CheckedChange is attached, it does not write back to
                // state.
                if(item.Selected == true)
                {
                    chkBoxPartsSelector.Checked = true;
                }
                btnPartsMinusCount.Click += delegate (object o, EventArgs e)
                 {
                     // Quantity stops at zero: from 1, one press gives 0 and a second press leaves
                     // 0, but all three copies are still rewritten.
                     if (approvedParts.QTY > 0)
                     {
                         approvedParts.QTY -= 1;
                     }
                     item.QTY = approvedParts.QTY;
                     childEntry.QTY = approvedParts.QTY;
                     edtPartsCount.Text = approvedParts.QTY.ToString();
                 };
                btnPartsPlusCount.Click += delegate (object o, EventArgs e)
                {
                    // There is no upper bound: from 4, a press gives 5 in the copy, the state
                    // item, listChild and the text box.
                    approvedParts.QTY += 1;
                    item.QTY = approvedParts.QTY;
                    childEntry.QTY = approvedParts.QTY;
                    edtPartsCount.Text = approvedParts.QTY.ToString();
                };
                chkBoxPartsSelector.CheckedChange += delegate (object o, CompoundButton.CheckedChangeEventArgs e)
                {


                    // Only the selection flag is written to state here; the buttons handle
                    // quantity.
                    item.Selected = chkBoxPartsSelector.Checked;
                };
                return expandableChildItemView;
            }
            catch (InflateException e)
            {
                var errorMessage = e.Message;
                return null;
            }
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return listGroup[groupPosition];
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }


        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {


            View view = convertView;
            // Group rows, unlike child rows, reuse convertView and inflate a layout only when none
            // is given.
            if (view == null)
            {
                try
                {
                    view = ((LayoutInflater)context.GetSystemService(Android.Content.Context.LayoutInflaterService)).Inflate(Resource.Layout.PartItemizeSubGrp, null);
                }
                catch (InflateException e)
                {
                    var errorMessage = e.Message;
                }
            }

            string title = (string)GetGroup(groupPosition);
            view.FindViewById<TextView>(Resource.Id.txtPartSubGrp).Text = title;

            return view;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Returns a two-entry list: group position, then child position. It finds the list that
        /// contains the part by Equals, then looks the group up again by the part's SubGrpDesc, so
        /// it relies on group keys being SubGrpDesc values. Example: with groups Brakes and
        /// Filters, a part whose SubGrpDesc is Filters and sits at index 2 gives [1, 2].
        /// </summary>
        public List<int> FindPositionForElement(ApprovedPartsResult approvedPartsResult)
        {
            var SubgroupItems = listChild.FirstOrDefault(x => x.Value.Contains(approvedPartsResult)).Value;
            var selectedItem = SubgroupItems.Where(a => a.Equals(approvedPartsResult)).FirstOrDefault();

            List<ApprovedPartsResult> subGroupItems = new List<ApprovedPartsResult>();

            listChild.TryGetValue(selectedItem.SubGrpDesc, out subGroupItems);


            int parentPosition = listGroup.FindIndex(a => a == selectedItem.SubGrpDesc);
            // The child is matched by ItemNo, so an earlier part in the same group with the same
            // ItemNo gives that part's index.
            int childPosition = subGroupItems.FindIndex(b => b.ItemNo == approvedPartsResult.ItemNo);

            List<int> position = new List<int>() { parentPosition, childPosition };

           
            return position;
        }
    }
}
