/*
 * Service-due screen for a single item. The host activity calls Init with its controller, which
 * checks that session and state exist, shows the item number and description, and subscribes to
 * FormStateChanged. The adapter is created after Init, from State.ServiceDueItems. Each state
 * change refreshes the adapter, saves the state and redraws the list. The Cancel, OK and Take Into
 * Service buttons set ReturnedAction and call ProcessResults. Take Into Service is refused with a
 * message unless the controller reports checked items. State is saved on pause and reloaded into
 * the adapter on resume.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceDue;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ServiceDue
{
    [Obsolete]
    class ServiceDueFragment: ListFragment, IInitializableFragment<ServiceDueController>
    {
        public const string FragmentTag = "ServiceDueFragment";

        protected ServiceDueAdapter adapter;
        protected ServiceDueController controller;
        protected Button btnTakeIntoService;
        protected Button btnOK;
        protected Button btnCancel;


        protected TextView txtItem;


        /// <summary>
        /// Subscribing only when the controller changes means a repeat Init with the same
        /// controller adds no second handler. A null controller, session or state throws
        /// NullReferenceException. txtItem must already exist, so OnCreateView has to run first. On
        /// the first call from OnActivityCreated, the adapter is still null and RefreshState does
        /// nothing.
        /// </summary>
        public virtual void Init(ServiceDueController activityController)
        {
            if (controller != activityController)
            {
                controller = activityController ?? throw new NullReferenceException("activityController");
                controller.FormStateChanged += ShowService_StateChanged;
            }
            if (controller.Session == null)
            {
                throw new NullReferenceException("session");
            }
            if (controller.State == null)
            {
                throw new NullReferenceException("State");
            }

            SetUpControlsThatNeedTheController();
            RefreshState();
        }

        /// <summary>
        /// May be raised off the UI thread; the refresh, save and NotifyDataSetChanged are
        /// marshalled onto it.
        /// </summary>
        private void ShowService_StateChanged(object sender, System.EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    // The new items are swapped in before NotifyDataSetChanged, so the redraw
                    // shows them.
                    RefreshState();
                    controller.SaveState();
                    adapter.NotifyDataSetChanged();
                });
            }
        }

        /// <summary>
        /// The items are replaced only when the state list is non-empty and the adapter exists. An
        /// empty list leaves the adapter's current items in place.
        /// </summary>
        protected virtual void RefreshState()
        {
            if (controller.State != null &&
                controller.State.ServiceDueItems != null &&
                controller.State.ServiceDueItems.Any() &&
                adapter != null)
            {
                adapter.UpdateItems(controller.State.ServiceDueItems);
            }
        }


        /// <summary>
        /// Controls are looked up and the button handlers wired once for each created view.
        /// </summary>
        protected void SetupControls(View view)
        {
            txtItem = view.FindViewById<TextView>(Resource.Id.txtItem);
            btnTakeIntoService = view.FindViewById<Button>(Resource.Id.btnTakeIntoService);
            btnOK = view.FindViewById<Button>(Resource.Id.btnOK);
            btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);

            btnTakeIntoService.Click += btnTakeIntoService_Click;
            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;
        }


        /// <summary>
        /// Shows the item as "ItemNo - ItemDesc".
        /// </summary>
        protected void SetUpControlsThatNeedTheController()
        {
            txtItem.Text = controller.State.ItemNo + " - " + controller.State.ItemDesc;
        }

        /// <summary>
        /// Init must run before SetAdapter because SetAdapter reads controller.State. The
        /// controller therefore arrives only when the host is an MVVMSingleFragmentActivityBase of
        /// ServiceDueController.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var activity = Activity as MVVMSingleFragmentActivityBase<ServiceDueController>;
            if (activity != null)
            {
                activity.InitializeFragment(this);
            }

            SetAdapter();
            RegisterForContextMenu(ListView);
        }

        protected virtual void SetAdapter()
        {
            adapter = new ServiceDueAdapter(Activity, controller.State.ServiceDueItems, controller);
            ListAdapter = adapter;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ServiceDue, container, false);
            SetupControls(view);
            return view;
        }

        /// <summary>
        /// Reloads the state list into the adapter, picking up changes made while the fragment was
        /// paused.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            RefreshState();
        }

        /// <summary>
        /// The state is saved each time the fragment pauses.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            controller.SaveState();
        }

        /// <summary>
        /// Detaching the handler keeps state changes from reaching a destroyed fragment. The null
        /// check covers a fragment that never received a controller.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= ShowService_StateChanged;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            controller.State.ReturnedAction = ServiceDueEnums.ServiceDueResult.Cancel;
            controller.ProcessResults();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            controller.State.ReturnedAction = ServiceDueEnums.ServiceDueResult.Ok;
            controller.ProcessResults();
        }

        /// <summary>
        /// When no item is checked, only the message is shown; ReturnedAction is left unchanged and
        /// ProcessResults is not called.
        /// </summary>
        private void btnTakeIntoService_Click(object sender, EventArgs e)
        {
            if(controller.AreItemsCheckedForService())
            {
                controller.State.ReturnedAction = ServiceDueEnums.ServiceDueResult.TakeIntoService;
                controller.ProcessResults();
            }
            else
            {
                DialogHelper.ShowMessage(Activity, Activity.Resources.GetString(Resource.String.ServiceDue), string.Format(Activity.Resources.GetString(Resource.String.NoServiceItemSelected)));
            }
        }
    }
}
