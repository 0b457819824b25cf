/*
 * Shows one journey's steps as a list with a button per row, and turns a tap on a button into
 * either a step-specific activity or the immediate completion of that step. Init must get a
 * controller whose State is set; it subscribes to FormStateChanged, builds the adapter from
 * controller.GetSteps() and fills the description and list. A tap finds the step by the button's
 * Tag (the step Key), then checks read-only state, runnability, completion of linked earlier steps
 * and hire allocation. Before completing or launching a step it always records the active step
 * reference on the controller state. An Ok result from a launched activity then completes that
 * step, and pausing the fragment saves controller state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using NLog;
using elsaRa.Mobile.UI.Droid.OffHire;
using Android.Net;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard;
using Newtonsoft.Json;
using elsaRa.Mobile.UI.Droid.POD.Manual_Tile;
using Java.Lang;
using elsaRa.Mobile.UI.Droid.DepotTransfers.Transfer;

namespace elsaRa.Mobile.UI.Droid.POD
{
    [Obsolete]
    class JourneyDetailFragment : ListFragment, View.IOnClickListener
    {
        /// <summary>
        /// Request code given to StartActivityForResult; OnActivityResult treats only results
        /// carrying this code as step results and passes every other result to the base
        /// implementation.
        /// </summary>
        private const int StepActivityRequestCode = 1;
        /// <summary>
        /// Set by Init; all journey state, step lists, completion and persistence are reached
        /// through it.
        /// </summary>
        private JourneyDetailController controller;
        /// <summary>
        /// Rebuilt on every Init call from the controller's current steps.
        /// </summary>
        private JourneyItemAdapter adapter;
        /// <summary>
        /// Assigned in SetupControls during OnCreateView; RefreshState writes to it, so Init relies
        /// on the view already having been created.
        /// </summary>
        TextView txtText;

        /// <summary>
        /// Binds the fragment to a controller: throws ArgumentNullException for a null controller
        /// or a controller with null State, then rebuilds the adapter and refreshes the screen.
        /// </summary>
        public void Init(JourneyDetailController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }
            // Subscribes only when a different controller instance is passed, so calling Init
            // again with the same controller does not add a second handler and refresh twice per
            // state change.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }
            // The State check comes after the subscription, so a controller with null State is
            // already subscribed when this throws.
            if (controller.State == null)
            {
                throw new ArgumentNullException("State");
            }
            // The list binds to the controller's steps; each row's button later carries the step
            // Key back into OnClick.
            this.adapter = new JourneyItemAdapter(this.Activity, this, controller.GetSteps());
            this.ListAdapter = this.adapter;

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the framework attaches the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.larg_cml_pod_detail, container, false);
            this.SetupControls(view);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Lets the hosting activity take part in setting up the fragment when it implements
            // IFragmentActivity; other hosts are left alone.
            if (this.Activity is IFragmentActivity)
            {
                ((IFragmentActivity)this.Activity).InitializeFragment(this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // UpdateState has an empty body, so pausing comes down to persisting the controller
            // state.
            this.UpdateState();

            this.controller.SaveState();
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only results from step activities started by StartJourneyItemActivity reach
            // HandleStepActivityResult.
            if (requestCode == StepActivityRequestCode)
            {
                this.HandleStepActivityResult(resultCode);
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public void OnClick(View v)
        {
            // The Tag was set to the step Key in the adapter's GetView, which is how a button maps
            // back to its step.
            var key = v.Tag.ToString();
            // Returns null when no step has that key, in which case the outer check makes the tap
            // do nothing.
            var step = controller.State.Journey.Steps.FirstOrDefault(x => x.Key == key);
            var session = SessionLocator.GetSession();

            // Read-only steps and unknown keys are ignored without any message.
            if (step != null && !controller.CheckReadonly(step))
            {
                // Runnable steps open an activity; the else branch completes non-runnable steps
                // directly without opening anything.
                if (step.CheckRunnable(((ActivityBase)this.Activity).Session.IsOffice))
                {
                    if (ValidateStep(step))
                    {
                        // A step that passes ordering but has no hire asset allocated only shows a
                        // toast and is not started.
                        if (controller.IsXHireAllocated(step))
                        {
                            StartStep(step);
                        }
                        else
                        {
                            Toast.MakeText(Activity, Activity.Resources.GetString(Resource.String.hire_asset_required),
                                ToastLength.Long)
                                .Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, this.Activity.Resources.GetString(Resource.String.previous_step_is_not_complete), ToastLength.Long).Show();
                    }
                }
                else
                {
                    // The same ordering rule from ValidateStep also guards direct completion.
                    if (ValidateStep(step))
                    {
                        // True when at least one item of the step has JrnItemType Item.
                        var hasGoodsItems = step.Items.FirstOrDefault(a => (a.JrnItemType == JrnItemEnums.JrnItemType.Item)) != null;
                        // The goods warning needs all four conditions: Corporate product, the
                        // GoodsInXHireItemsOnJourneys option, a ServicedAssetOut step and at least
                        // one goods item; failing any of them completes the step straight away.
                        bool showGoodsWarningMessage = session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate &&
                            session.MobileSystemOptions.GoodsInXHireItemsOnJourneys &&
                            step.OrdType == JourneyEnums.StepTypeEnum.ServicedAssetOut &&
                            hasGoodsItems;

                        if (showGoodsWarningMessage)
                        {
                            var message = GetString(Resource.String.transport_in_has_goods_message);

                            // Completion runs only inside the confirm callback, so if the user
                            // declines the dialog the step stays incomplete.
                            DialogHelper.ShowAreYouSure(this.Activity, message, (x, y) =>
                            {
                                // Corporate sessions identify the active step by StepReference and
                                // others by StepId; CompleteActiveStep acts on whichever reference
                                // was set, so this must precede it.
                                controller.State.ActiveStepReference = session.IsCorporate ?
                                    step.StepReference :
                                    step.StepId;

                                controller.CompleteActiveStep();
                            });
                        }
                        else
                        {
                            controller.State.ActiveStepReference = session.IsCorporate ?
                                    step.StepReference :
                                    step.StepId;

                            controller.CompleteActiveStep();
                        }
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, this.Activity.Resources.GetString(Resource.String.previous_step_is_not_complete), ToastLength.Long).Show();
                    }
                }
            }
        }

        /// <summary>
        /// Enforces step ordering only for the Corporate product with TransportGroups off; every
        /// other configuration and every unlisted step type passes. Each listed type depends on a
        /// predecessor type, e.g. CollectionToSiteIn needs the matching CollectionStart steps
        /// complete, and ServicedAssetIn needs the matching ServicedAssetOut steps complete.
        /// </summary>
        private bool ValidateStep(JourneyStep step)
        {
            var session = SessionLocator.GetSession();

            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate && !session.SystemOptions.TransportGroups)
            {
                if (step.OrdType == JourneyEnums.StepTypeEnum.CollectionToSiteIn)
                {
                    return IsLinkedStepComplete(JourneyEnums.StepTypeEnum.CollectionStart, step);
                }
                else if (step.OrdType == JourneyEnums.StepTypeEnum.WorkshopJobOut)
                {
                    return IsLinkedStepComplete(JourneyEnums.StepTypeEnum.CollectionFaultedAssetToDepotOut, step);
                }
                else if (step.OrdType == JourneyEnums.StepTypeEnum.CollectionToDepotIn)
                {
                    return IsLinkedStepComplete(JourneyEnums.StepTypeEnum.WorkshopOutIn, step);
                }
                else if (step.OrdType == JourneyEnums.StepTypeEnum.ServicedAssetIn)
                {
                    return IsLinkedStepComplete(JourneyEnums.StepTypeEnum.ServicedAssetOut, step);
                }
                else if (step.OrdType == JourneyEnums.StepTypeEnum.ClipboardDeliveryToSiteOut)
                {
                    // Both clipboard delivery types use the workshop-job rule, which orders steps
                    // by StepNumber rather than by step type.
                    return IsWorkshopJobStepCompelete(step);
                }
                else if (step.OrdType == JourneyEnums.StepTypeEnum.ClipboardDeliveryToDepotIn)
                {
                    return IsWorkshopJobStepCompelete(step);
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Groups the journey's steps by the CIRecid of their first item and blocks the given step
        /// only when it comes after the earliest step of its group and that earliest step is
        /// incomplete. Example: steps 2 and 5 both have first-item CIRecid 100 and step 2 is
        /// incomplete; step 5 gives false, step 2 gives true because 2 is not greater than itself.
        /// A step with null or empty Items gives false.
        /// </summary>
        private bool IsWorkshopJobStepCompelete(JourneyStep step)
        {
            if (step?.Items == null || step.Items.Count == 0)
            { return false; }

            var targetRecId = step.Items[0].CIRecid;
            // Only each step's first item is compared, so a step whose CIRecid appears only in
            // later items is not part of the group.
            var workshopJobSteps = controller.State.Journey.Steps.Where(s => s.Items != null && s.Items.Count > 0 && s.Items[0].CIRecid == targetRecId).ToList();
            // The group is empty only when the step itself is not among the journey's steps or
            // none share its first item's CIRecid; that case passes.
            if (!workshopJobSteps.Any()) { return true; }

            var prevStep = workshopJobSteps.OrderBy(s => s.StepNumber).First();
            // Only the single earliest step of the group is checked, not every step between it and
            // the given step.
            if (step.StepNumber > prevStep.StepNumber && !prevStep.Complete) { return false; }

            return true;
        }

        /// <summary>
        /// Returns false when any journey step of the given type holds an item with the same
        /// CIRecid as any of this step's items and is not complete. Example: this step has items
        /// with CIRecid 7 and 9, and one CollectionStart step holds item 9 and is incomplete, so
        /// the result is false. With no matching step, or with no items on this step, the result
        /// stays true.
        /// </summary>
        private bool IsLinkedStepComplete(JourneyEnums.StepTypeEnum type, JourneyStep step)
        {
            bool result = true;

            foreach (var item in step.Items)
            {
                var cirecId = item.CIRecid;

                foreach (var journeyStep in controller.State.Journey.Steps)
                {
                    if (journeyStep.OrdType == type)
                    {
                        foreach (var journeyStepItem in journeyStep.Items)
                        {
                            if (journeyStepItem.CIRecid == cirecId)
                            {
                                if (!journeyStep.Complete)
                                {
                                    // Once false the result never returns to true; the loops still
                                    // run to the end.
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The active step reference is set before the activity opens so that an Ok result later
        /// completes this step.
        /// </summary>
        private void StartStep(JourneyStep step)
        {
            var session = SessionLocator.GetSession();
            controller.State.ActiveStepReference = session.IsCorporate ? step.StepReference : step.StepId;
            this.StartJourneyItemActivity(step);
        }

        /// <summary>
        /// Any result other than Ok, such as a cancelled activity, leaves the step as it was.
        /// </summary>
        private void HandleStepActivityResult(Result resultCode)
        {
            if (resultCode == Result.Ok)
            {
                this.controller.CompleteActiveStep();
            }
        }

        private void SetupControls(View v)
        {
            this.txtText = v.FindViewById<TextView>(Resource.Id.larg_cml_pod_detail_description);
        }

        /// <summary>
        /// Android views may only be touched on the UI thread, so the refresh is posted there; when
        /// the fragment has no Activity the change is not shown.
        /// </summary>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            // The null-conditional chain shows an empty description when the controller, state or
            // journey is missing.
            this.txtText.Text = this.controller?.State?.Journey?.Description ?? string.Empty;
            // Reloads the rows from the controller so completion and runnable status shown on each
            // button follow the latest state.
            this.adapter.UpdateItems(controller.GetSteps());
        }

        private void UpdateState()
        {
        }

        /// <summary>
        /// Marks the step on site through the controller, picks the target activity and its extras
        /// from the step's OrdType, then starts it for result with StepActivityRequestCode.
        /// </summary>
        private void StartJourneyItemActivity(JourneyStep item)
        {
            Logger logger = LogManager.GetCurrentClassLogger();
            this.controller.SetOnSite(item);
            var session = SessionLocator.GetSession();
            Intent intent = null;

            // The JSON form of the step is only passed on by the two clipboard delivery cases
            // below.
            var serialised = JsonConvert.SerializeObject(item);

            switch (item.OrdType)
            {
                case JourneyEnums.StepTypeEnum.CollectionToSiteIn:
                case JourneyEnums.StepTypeEnum.CollectionToDepotIn:
                    // Corporate sessions open JourneyDelivery and other sessions open Delivery;
                    // both get the same extras, plus JourneyStep for corporate.
                    if (session.IsCorporate)
                    {
                        intent = new Intent(this.Activity, typeof(JourneyDelivery));
                    }
                    else
                    {
                        intent = new Intent(this.Activity, typeof(Delivery));
                    }
                    // Reference must be a whole number here, because long.Parse throws
                    // FormatException for any other text.
                    intent.PutExtra("PodNo", long.Parse(item.Reference));
                    intent.PutExtra("ContNo", item.ContNo);
                    intent.PutExtra("ItemFilter", item.GetTargetIds());
                    intent.PutExtra("JourneyFlag", true);

                    // Item tracing runs only with the WriteTraceCodeForDaybook option in an office
                    // session; any exception raised while logging is caught and logged, so the
                    // activity still opens.
                    if (session.MobileSystemOptions.WriteTraceCodeForDaybook && session.IsOffice)
                    {
                        try
                        {
                            logger.Info("Trace for POD item(s)");
                            logger.Info("Step ID: " + item.ContNo);
                            foreach (JourneyItem journeyItem in item.Items)
                            {
                                logger.Info("Step ID: " + journeyItem.CIRecid);
                                logger.Info("Step ID: " + journeyItem.TargetId);
                                logger.Info("Step ID: " + journeyItem.ItemNo);
                                logger.Info("Step ID: " + journeyItem.ItemDesc);
                            }
                        }
                        catch (System.Exception x)
                        {
                            logger.Error(x, "Error in POD item(s) trace");
                        }
                    }

                    if (session.IsCorporate)
                    {
                        intent.PutExtra("JourneyStep", item.StepId);
                    }
                    break;
                case JourneyEnums.StepTypeEnum.ManualCollectionToSiteIn:
                    intent = new Intent(this.Activity, typeof(ManualJourneyDelivery));
                    AddExtrasToManualIntent(intent, session, item);
                    break;
                case JourneyEnums.StepTypeEnum.ManualCollectionToDepotIn:
                    intent = new Intent(this.Activity, typeof(ManualJourneyCollection));
                    AddExtrasToManualIntent(intent, session, item);
                    break;
                // With collection off-hire enabled the Reference goes out as a string
                // ContractNumber in COLLECTION mode; otherwise the Collection activity gets it
                // parsed as a numeric PodNo.
                case JourneyEnums.StepTypeEnum.CollectionToDepot:
                    if (OffHireOptionsHelper.UseCollectionOffhire(session))
                    {
                        intent = new Intent(this.Activity, typeof(OffHireContract));
                        intent.PutExtra("DocumentType", (int)OffHireMode.COLLECTION);
                        intent.PutExtra("ContractNumber", item.Reference);
                    }
                    else
                    {
                        intent = new Intent(this.Activity, typeof(Collection));
                        intent.PutExtra("PodNo", long.Parse(item.Reference));
                        intent.PutExtra("ContNo", item.ContNo);
                        intent.PutExtra("ItemFilter", item.GetTargetIds());
                        intent.PutExtra("JourneyFlag", true);
                    }
                    break;
                // Here the Reference is sent twice, as ContractNumber and as a string PodNo,
                // unlike the numeric PodNo used by the delivery cases.
                case JourneyEnums.StepTypeEnum.OffHireRequestToDepotOut:
                    intent = new Intent(this.Activity, typeof(OffHireContract));
                    intent.PutExtra("DocumentType", (int)OffHireMode.DELETEHIRE);
                    intent.PutExtra("ContractNumber", item.Reference);
                    intent.PutExtra("ContNo", item.ContNo);
                    intent.PutExtra("PodNo", item.Reference);
                    break;
                case JourneyEnums.StepTypeEnum.UnauthorizedOffHireToDepotOut:
                    intent = new Intent(this.Activity, typeof(OffHireContract));
                    intent.PutExtra("DocumentType", (int)OffHireMode.UNAUTH);
                    intent.PutExtra("ContractNumber", item.Reference);
                    break;
                case JourneyEnums.StepTypeEnum.CollectionFaultedAssetToDepotOut:
                    intent = new Intent(this.Activity, typeof(OHRActivity));
                    intent.PutExtra("OHRNumber", item.Reference);
                    intent.PutExtra("JourneyNumber", item.JourneyNumber);
                    break;
                case JourneyEnums.StepTypeEnum.ClipboardCollectionToDepotOut:
                    intent = new Intent(this.Activity, typeof(JobWizardActivity));
                    intent.PutExtra("JobNo", item.Reference);
                    intent.PutExtra("FinishOnReset", true);
                    intent.PutExtra("FromJourney", true);
                    break;
                // Both clipboard delivery cases open WorkshopJourneyBase with the serialised step;
                // only the deliveryType string tells them apart.
                case JourneyEnums.StepTypeEnum.ClipboardDeliveryToSiteIn:
                    intent = new Intent(this.Activity, typeof(WorkshopJourneyBase));
                    intent.PutExtra("journeyStep", serialised);
                    intent.PutExtra("deliveryType", "Collection");
                    break;
                case JourneyEnums.StepTypeEnum.ClipboardDeliveryToDepotIn:
                    intent = new Intent(this.Activity, typeof(WorkshopJourneyBase));
                    intent.PutExtra("journeyStep", serialised);
                    intent.PutExtra("deliveryType", "Delivery");
                    break;
                case JourneyEnums.StepTypeEnum.DepotTransferOut:
                    intent = new Intent(this.Activity, typeof(DepotTransferActivity));
                    intent.PutExtra("TransNoKey", item.Reference);
                    break;
                default:
                    break;
            }

            this.StartActivityForResult(intent, StepActivityRequestCode);
        }

        /// <summary>
        /// Manual steps take PodNo from JourneyNumber rather than Reference, parsed with
        /// long.Parse, so a non-numeric JourneyNumber throws FormatException.
        /// </summary>
        private void AddExtrasToManualIntent(Intent intent, Session session, JourneyStep step)
        {
            intent.PutExtra("PodNo", long.Parse(step.JourneyNumber));
            intent.PutExtra("ContNo", step.ContNo);
            intent.PutExtra("ItemFilter", step.GetTargetIds());

            if (session.IsCorporate)
            {
                intent.PutExtra("JourneyStep", step.StepId);
            }
        }

        /// <summary>
        /// Binds each JourneyStep to a row layout; it keeps the fragment so every row's button
        /// reports taps to the fragment's OnClick.
        /// </summary>
        private class JourneyItemAdapter : ModelAdapter<JourneyStep>
        {
            private JourneyDetailFragment fragment;

            public JourneyItemAdapter(Activity context, JourneyDetailFragment fragment, List<JourneyStep> items)
                : base(context, items)
            {
                this.fragment = fragment;
            }

            /// <summary>
            /// Fills a row: title from GetJobTypeName, address link, memo, item details, status
            /// icon and button, and for the Rental product a time line.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                Logger logger = LogManager.GetCurrentClassLogger();
                var currentItem = this[position];

                var view = base.GetLayout(convertView, Resource.Layout.clv_cml_pod_detail);
                var session = SessionLocator.GetSession();

                TextView txtTitle = view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_title);
                txtTitle.Text = this.GetJobTypeName(currentItem, session);

                TextView txtAddress = view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_address_link);

                TextView txtQuantity = view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_item_quantity);
                TextView txtItemDetails = view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_item_details);
                TextView txtMemo = view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_memo);

                if (currentItem.OrdType == JourneyEnums.StepTypeEnum.ManualCollectionToSiteIn ||
                    currentItem.OrdType == JourneyEnums.StepTypeEnum.ManualCollectionToDepotIn)
                {
                    txtAddress.Visibility = ViewStates.Gone;
                    txtItemDetails.Text = currentItem.Memo;
                    txtMemo.Text = string.Empty;
                }
                else
                {
                    txtItemDetails.Text = currentItem.GetItemDetails();
                    txtMemo.Text = currentItem.Memo;
                }

                var address = currentItem.GetLocation();

                // The address is set on the row's address view as a link of type Address; the
                // visibility check below reads the text that results.
                TextViewHelper.SetTextAsLink(view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_address_link), address, TextViewHelper.LinkType.Address);

                // Whitespace-only address text counts as empty and hides the address line.
                if (string.IsNullOrEmpty(txtAddress.Text.Trim()))
                {
                    txtAddress.Visibility = ViewStates.Gone;
                }
                else
                {
                    txtAddress.Visibility = ViewStates.Visible;
                }

                view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_memo).Text = currentItem.Memo;
                // Corporate sessions get formatted details that honour the
                // HideAccessoriesInJrnStep option; other sessions get plain details. Both are
                // parsed as HTML, so markup in them is rendered.
                view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_item_details).TextFormatted = Html.FromHtml(session.IsCorporate ? currentItem.GetFormattedItemDetails(session.MobileSystemOptions.HideAccessoriesInJrnStep) : currentItem.GetItemDetails());

                var btnStart = view.FindViewById<Button>(Resource.Id.clv_cml_pod_detail_button);
                // The Key in the Tag is what OnClick uses to find the step again.
                btnStart.SetOnClickListener(this.fragment);
                btnStart.Tag = currentItem.Key;
                // Runnable status comes from CheckRunnable with the session's IsOffice flag, the
                // same test OnClick uses to decide between starting and completing.
                this.SetStatus(currentItem.CheckRunnable(session.IsOffice), currentItem.Complete, view.FindViewById<ImageView>(Resource.Id.clv_cml_pod_detail_status), btnStart);

                var txtTime = view.FindViewById<TextView>(Resource.Id.clv_cml_pod_detail_time);
                // The time line is set only for the Rental product; for other products its
                // visibility is not changed here.
                if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Rental)
                {
                    switch (currentItem.OrdType)
                    {
                        // Delivery to site shows the delivery time; the three collection and
                        // off-hire types show the collection time.
                        case JourneyEnums.StepTypeEnum.CollectionToSiteIn:
                            txtTime.Visibility = ViewStates.Visible;
                            txtTime.Text = context.Resources.GetString(Resource.String.jrn_arrival_window) + " - " + currentItem.DelTime;
                            // Step tracing depends only on the WriteTraceCodeForDaybook option
                            // here, without the office check used in StartJourneyItemActivity.
                            if (session.MobileSystemOptions.WriteTraceCodeForDaybook)
                            {
                                try
                                {
                                    logger.Info("Trace for POD step(s)");
                                    logger.Info("Step ID: " + currentItem.StepId);
                                    logger.Info(string.Format("Step number: {0}", currentItem.StepNumber));
                                    logger.Info("Step ID: " + currentItem.Reference);
                                    logger.Info("Step ID: " + currentItem.StepDesc);
                                    logger.Info("Step ID: " + currentItem.DelTime);
                                }
                                catch (System.Exception x)
                                {
                                    logger.Error(x, "Error in POD step(s) trace");
                                }
                            }
                            break;
                        case JourneyEnums.StepTypeEnum.CollectionToDepot:
                        case JourneyEnums.StepTypeEnum.OffHireRequestToDepotOut:
                        case JourneyEnums.StepTypeEnum.UnauthorizedOffHireToDepotOut:
                            txtTime.Visibility = ViewStates.Visible;
                            txtTime.Text = context.Resources.GetString(Resource.String.jrn_arrival_window) + " - " + currentItem.CollTime;
                            break;
                        default:
                            txtTime.Visibility = ViewStates.Gone;
                            break;
                    }
                }

                return view;
            }

            /// <summary>
            /// Method to generate the prefix for the step details based on the step type
            /// </summary>
            public string GetJobTypeName(JourneyStep step, Session session)
            {
                string res;
                // The time suffix is worked out for every step, even for types whose label does
                // not use it.
                string earliestTime = this.GetEarliestTime(step, step.OrdType, session);
                switch (step.OrdType)
                {
                    case JourneyEnums.StepTypeEnum.CollectionToSiteIn:
                    case JourneyEnums.StepTypeEnum.CollectionToDepotIn:
                    case JourneyEnums.StepTypeEnum.WorkshopJobOut:
                    case JourneyEnums.StepTypeEnum.ServicedAssetIn:
                        res = string.Format(context.Resources.GetString(Resource.String.delivery) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.CollectionStart:
                    case JourneyEnums.StepTypeEnum.CollectionToDepot:
                    case JourneyEnums.StepTypeEnum.UnauthorizedOffHireToDepotOut:
                    case JourneyEnums.StepTypeEnum.WorkshopOutIn:
                    case JourneyEnums.StepTypeEnum.CollectionFaultedAssetToDepotOut:
                    case JourneyEnums.StepTypeEnum.ServicedAssetOut:
                        res = context.Resources.GetString(Resource.String.collection);
                        break;
                    case JourneyEnums.StepTypeEnum.OffHireRequestToDepotOut:
                        res = string.Format(context.Resources.GetString(Resource.String.manual_delivery) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.ClipboardCollectionToDepotOut:
                        res = string.Format(context.Resources.GetString(Resource.String.manual_collection) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.ClipboardDeliveryToSiteIn:
                        res = string.Format(context.Resources.GetString(Resource.String.workshop_delivery) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.ClipboardDeliveryToDepotIn:
                        res = string.Format(context.Resources.GetString(Resource.String.workshop_collection) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.ClipboardDeliveryToSiteOut:
                        res = string.Format(context.Resources.GetString(Resource.String.clipboard_delivery) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.ClipboardDeliveryToDepotOut:
                        res = string.Format(context.Resources.GetString(Resource.String.clipboard_collection) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.CollectionToSiteOut:
                        res = context.Resources.GetString(Resource.String.senior_workshop_job_out);
                        break;
                    case JourneyEnums.StepTypeEnum.HireFormOut:
                        res = string.Format(context.Resources.GetString(Resource.String.hire_out) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.DepotTransferOut:
                        res = string.Format(context.Resources.GetString(Resource.String.transfers_common_depot_transfer_out) + " " + earliestTime);
                        break;
                    case JourneyEnums.StepTypeEnum.ManualCollectionToSiteIn:
                    case JourneyEnums.StepTypeEnum.ManualCollectionToDepotIn:
                        res = context.Resources.GetString(Resource.String.manual_journey_out);
                        break;
                    default:
                        res = context.Resources.GetString(Resource.String.pod_unknown);
                        break;
                }
                // The reference is appended unless it is empty or "0". Example: a delivery step
                // with reference "123" gives the delivery label, a space, the time suffix, then "
                // - 123".
                if (step.Reference != string.Empty && step.Reference != "0")
                {
                    res = res + " - " + step.Reference;
                }
                return res;
            }

            /// <summary>
            /// Method to generate the time part of the step details based on the step type
            /// </summary>
            private string GetEarliestTime(JourneyStep step, JourneyEnums.StepTypeEnum result, Session session)
            {
                if (session.IsOffice)
                { return string.Empty; }

                string formattedTime = null;

                if (result == JourneyEnums.StepTypeEnum.ServicedAssetIn || result == JourneyEnums.StepTypeEnum.CollectionToSiteIn)
                {
                    // Min compares the values as strings; on an empty item list it returns null,
                    // and no suffix is produced.
                    formattedTime = step.Items.Min(a => a.CIDelTime);
                }
                else if (result == JourneyEnums.StepTypeEnum.OffHireRequestToDepotOut)
                {
                    formattedTime = step.Items.Min(a => a.CICollTime);
                }
                else
                {
                    if (result == JourneyEnums.StepTypeEnum.CollectionToDepotIn ||
                        result == JourneyEnums.StepTypeEnum.WorkshopJobOut ||
                        result == JourneyEnums.StepTypeEnum.ClipboardCollectionToDepotOut ||
                        result == JourneyEnums.StepTypeEnum.HireFormOut ||
                        result == JourneyEnums.StepTypeEnum.DepotTransferOut)
                    {
                        formattedTime = step.Items.Min(a => a.Time);
                    }
                }

                // Null, from an unlisted type or empty items, is passed back as is; concatenating
                // null in GetJobTypeName adds nothing after the label's trailing space.
                if (formattedTime != null)
                {
                    return " - " + context.Resources.GetString(Resource.String.jrn_advised_time) + ":" + " " + formattedTime;
                }
                else
                {
                    return formattedTime;
                }
            }

            /// <summary>
            /// Shows both the icon and the button. Runnable steps get a Start label and others a
            /// View label. Complete steps show icon_ok with the button disabled, so finished steps
            /// cannot be tapped again; incomplete steps show icon_tick with the button enabled.
            /// </summary>
            private void SetStatus(bool runnable, bool complete, ImageView imgStatus, Button btnStart)
            {
                imgStatus.Visibility = ViewStates.Visible;
                btnStart.Visibility = ViewStates.Visible;

                if (runnable)
                {
                    btnStart.Text = context.Resources.GetString(Resource.String.start);
                }
                else
                {
                    btnStart.Text = context.Resources.GetString(Resource.String.view);
                }

                if (complete)
                {
                    imgStatus.SetImageResource(Resource.Drawable.icon_ok);
                    btnStart.Enabled = false;
                }
                else
                {
                    imgStatus.SetImageResource(Resource.Drawable.icon_tick);
                    btnStart.Enabled = true;
                }
            }
        }
    }
}
