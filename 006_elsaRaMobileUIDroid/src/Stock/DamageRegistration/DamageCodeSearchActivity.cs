/*
 * Lets the user pick a damage code from search results and returns its code and name to the
 * caller. A header view above the list holds two checkboxes. One narrows the list to results
 * flagged InGroup (the defaults). The other shows every result. Checking either box unchecks the
 * other, and unchecking a box leaves the list as it is. When a search completes, the defaults are
 * shown if any result is InGroup, and all results are shown otherwise.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.DamageRegistration
{
	[Activity(Label = "@string/DamageCodeSearch")]
	internal class DamageCodeSearchActivity : SearchActivityBase<DamageCodeSearchController, DamageCodeResult, DamageCodeSearchActivity.DamageSearchAdapter>
	{
		public const string damageCodeKey = "damageCodeKey";
		public const string damageNameKey = "damageNameKey";

		private CheckBox chkLoadDefault;
		private CheckBox chkLoadAll;
		
		protected override DamageCodeSearchController GetController()
		{
			return new DamageCodeSearchController(Session);
		}

		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
			// ListView positions count header views too, so with the one header added in OnCreate,
			// position 0 is the checkbox header and position 3 maps to adapter index 2.
			int headerCount = l.HeaderViewsCount;

			// Check that the selected item is after the header
			if (position < headerCount)
			{
				return;
			}

			int dataIndex = position - headerCount;

			// Check that the selected item is not after the footer
			if (dataIndex < 0 || dataIndex >= adapter.Count)
			{
				return;
			}

			var item = adapter[dataIndex];

			Intent intent = new Intent();
			intent.PutExtra(damageCodeKey, item.Code);
			intent.PutExtra(damageNameKey, item.Name);
			SetResult(Result.Ok, intent);
			Finish();
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// The checkboxes live in the inflated header, so both fields are set before any
			// handler below can run.
			View header = LayoutInflater.Inflate(Resource.Layout.stdamagecodesearchlist, null);
			chkLoadDefault = header.FindViewById<CheckBox>(Resource.Id.chkLoadDefault);
			chkLoadAll = header.FindViewById<CheckBox>(Resource.Id.chkLoadAll);
			ListView.AddHeaderView(header);

			adapter = new DamageSearchAdapter(this, controller.Results);
			ListAdapter = adapter;

			// Set initial state
			chkLoadDefault.Checked = false;
			chkLoadAll.Checked = false;

			// Setting Checked in code raises CheckedChange when the state actually changes.
			// Unchecking chkLoadAll here therefore runs its handler, which does nothing because
			// IsChecked is false.
			chkLoadDefault.CheckedChange += (s, e) =>
			{
				if (e.IsChecked)
				{
					chkLoadAll.Checked = false;
					// If no result is InGroup, the default box falls back to showing everything
					// instead of leaving an empty list.
					if (!ApplyDefaultFilter())
					{
						SelectAll();
					}
				}
			};

			chkLoadAll.CheckedChange += (s, e) =>
			{
				if (e.IsChecked)
				{
					chkLoadDefault.Checked = false;
					adapter.UpdateItems(controller.Results);
				}
			};
		}

		/// <summary>
		/// Search completion may arrive off the UI thread, so adapter and checkbox work is moved
		/// onto it.
		/// </summary>
		protected override void Controller_SearchComplete(object sender, System.EventArgs e)
		{
			RunOnUiThread(InitializeAdapter);
		}
		
		private bool ApplyDefaultFilter()
		{
			// The filter works on a new list built from controller.Results. When the filter finds
			// nothing, the adapter is left unchanged and the method returns false.
			var filtered = controller.Results.Where(x => x.InGroup).ToList();
			if (filtered.Count == 0)
			{
				return false;
			}

			adapter.UpdateItems(filtered);
			return true;
		}

		private void SelectAll()
		{
			// Checking chkLoadAll here also runs its handler, so UpdateItems runs again with the
			// same list.
			chkLoadAll.Checked = true;
			chkLoadDefault.Checked = false;
			adapter.UpdateItems(controller.Results);
		}

		private void InitializeAdapter()
		{
			// The adapter is normally created in OnCreate; this guard only creates one if it is
			// still missing.
			if (adapter == null)
			{
				adapter = new DamageSearchAdapter(this, controller.Results);
				ListAdapter = adapter;
			}

			// Check if default items are available
			bool hasDefaults = controller.Results.Any(r => r.InGroup);
			
			if (hasDefaults)
			{
				// If the box was unchecked, this raises its handler, which applies the default
				// filter as well. The filter call below repeats that work and also covers a box
				// that was already checked.
				chkLoadDefault.Checked = true;
				if (!ApplyDefaultFilter())
				{
					SelectAll();
				}
			}
			else
			{
				SelectAll();
			}

			// If results are available, hide keyboard
			if (controller.Results.Any())
			{
				// The keyboard stays open when the search returned nothing, so the user can type
				// again.
				elsaRa.Mobile.UI.Droid.Support.KeyboardHelper.HideSoftKeyboard(this, this.txtSearch);
			}
		}

		#region Internal Classes
		/// <summary>
		/// Shows a damage code on the top line and its name beneath it, reusing the contract search
		/// row layout.
		/// </summary>
		public class DamageSearchAdapter : AdapterBase<DamageCodeResult>, ISearchAdapter<DamageCodeResult>
		{
			public DamageSearchAdapter(Activity context, List<DamageCodeResult> items)
				: base(context, items)
			{ }

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var item = this[position];
				// A recycled convertView is reused as is. The hidden third line is reset on every
				// call, so recycled rows stay consistent.
				var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.stsearchdetailslist, null);

				var txtTopLeft = view.FindViewById<TextView>(Resource.Id.txtItemInfo1);
				var txtBottomLeft = view.FindViewById<TextView>(Resource.Id.txtDetail1);
				var txtBottomRight = view.FindViewById<TextView>(Resource.Id.txtDetail2);

				// Hide the third row (Used for Contract Number)
				txtBottomRight.Visibility = Android.Views.ViewStates.Gone;

				txtTopLeft.Text = item.Code;
				txtBottomLeft.Text = item.Name;

				return view;
			}
		}
		#endregion
	}
}
