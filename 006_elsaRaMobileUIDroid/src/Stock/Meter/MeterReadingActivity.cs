/*
 * Runs the meter reading screen on one controller kept by the task fragment. The controller is
 * built the first time, as corporate or office according to the session, and then initialized. The
 * entry and history fragments are added only on first creation. Each of them then calls back into
 * InitializeFragment to get that shared controller. Up always closes the screen, while back first
 * resets a loaded item to the search state. Nothing is set up when there is no session.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.Stock.MeterReading;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.Meter
{
	/// <summary>
	/// The MeterReading option from the main menu: the reading entry above the item's reading
	/// history, both on the controller kept by the task fragment (corporate or office by session).
	/// </summary>
	[Activity(Label = "@string/MeterReading", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	class MeterReadingActivity : ActivityBase, IFragmentActivity
	{
		/// <summary>
		/// Found or created by tag in OnCreate; its Controller is the one object both child
		/// fragments are given.
		/// </summary>
		MeterReadingTaskFragment taskFragment;

		/// <summary>
		/// Called by each child fragment from its OnActivityCreated, after OnCreate has set
		/// taskFragment, so the controller already exists; fragments of any other type are ignored.
		/// </summary>
		public void InitializeFragment(Fragment fragment)
		{
			if (fragment is MeterReadingFragment)
			{
				((MeterReadingFragment)fragment).Init(taskFragment.Controller);
			}
			else if (fragment is MeterReadingHistoryFragment)
			{
				((MeterReadingHistoryFragment)fragment).Init(taskFragment.Controller);
			}
		}

		public override void OnBackPressed()
		{
			// A loaded item is cleared first; back from the search state closes the screen.
			if (taskFragment.Controller.State.State == MeterReadingFormState.StateEnum.ItemLoaded)
			{
				// Reset takes the controller out of the loaded state, and the screen stays open.
				taskFragment.Controller.Reset();
			}
			else
			{
				Finish();
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Up closes the screen at once, unlike back, which first clears a loaded item.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// With no session the task fragment, controller and child fragments are not set up.
			if (Session == null)
			{
				return;
			}

			taskFragment = TaskFragment.GetFragment<MeterReadingTaskFragment>(FragmentManager, MeterReadingTaskFragment.FragmentTag);
			// Called only to find or create the search task fragment; the returned fragment is not
			// kept.
			TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, SearchTaskFragment.FragmentTag);

			// A controller kept from an earlier instance is reused as it is, so Initialize runs
			// only for a controller that was just built.
			if (taskFragment.Controller == null)
			{
				taskFragment.Controller = Session.IsCorporate
					? (MeterReadingControllerBase)new MeterReadingControllerCorporate(Session)
					: new MeterReadingControllerOffice(Session);
				taskFragment.Controller.Initialize();
			}

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			// After recreation the fragment manager restores both fragments itself, so they are
			// added only when the entry fragment is missing; adding them again would stack
			// duplicates.
			if (FragmentManager.FindFragmentByTag(MeterReadingFragment.FragmentTag) == null)
			{
				var transaction = FragmentManager.BeginTransaction();
				// The entry fragment goes into the content container first and the history
				// fragment second, in a single transaction.
				transaction.Add(Android.Resource.Id.Content, new MeterReadingFragment(), MeterReadingFragment.FragmentTag);
				transaction.Add(Android.Resource.Id.Content, new MeterReadingHistoryFragment(), MeterReadingHistoryFragment.FragmentTag);
				transaction.Commit();
			}
		}
	}
}
