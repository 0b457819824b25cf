/*
 * Hosts the composed-item assembly screen as one fragment, with a controller built from the group
 * code in the launching intent. On create it makes sure the controller has an assembled item
 * number; if none can be found, a dialog finishes the activity when dismissed. Controller messages
 * arrive through ShowMessage and are shown as dialogs; the handler is attached in OnCreate and
 * detached in OnDestroy. The controller's test callback starts TestActivity, and that activity's
 * result can start BookInActivity. After any activity result, the composed item is returned to the
 * caller as JSON under ComposedItemKey. Cancelling reverses the stock issue before the base class
 * handles the cancel.
 */
using System;
using System.Collections.Generic;

using Android.Runtime;
using Android.Views;
using Android.App;
using Android.Content;
using Android.OS;

using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.UI.Droid.ServiceModule;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly
{
    /// <summary>
    /// StateHidden keeps the soft keyboard closed when the screen opens, and AdjustPan pans the
    /// window instead of resizing it when the keyboard appears.
    /// </summary>
    [Activity(Label = "@string/ComposedItemAssembly",
          WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
    internal class ComposedItemAssemblyActivity : MVVMSingleFragmentActivityBase<ComposedItemAssemblyController>
    {
        //RequestCodes

        public const string GroupCodeKey = "GroupCodeKey";

        /// <summary>
        /// Request code given to TestActivity when the controller's test callback starts it;
        /// OnActivityResult checks it before it reads the failed flag.
        /// </summary>
        public const int TestActivityRequestCode = 1;

        //Fragment
        protected override string FragmentTag
            => nameof(ComposedItemAssemblyFragment);

        /// <summary>
        /// Factory the base class uses to create the hosted fragment, which is identified by
        /// FragmentTag.
        /// </summary>
        protected override Func<Fragment> FragmentConstructor
            => () => {
                return new ComposedItemAssemblyFragment();
            };

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // A number already on the controller skips the lookup: because of short-circuit
            // evaluation, TryGetItemNumber runs only when AssembledItemNumber is blank.
            var numberFound = controller.AssembledItemNumber.IsNotBlank();

            if (!numberFound && !controller.TryGetItemNumber())
            {
                // Assembly cannot continue without an item number, so the OK handler closes the
                // activity.
                DialogHelper.ShowOK(this, Resources.GetString(Resource.String.Barcode),
                    Resources.GetString(Resource.String.ErrorItemNotFoundInGroup), (o, args) => Finish());
            }

            // The subscription is made even when the error dialog is shown; OnDestroy removes it.
            controller.ShowMessage += Controller_ShowMessage;
        }

        private void Controller_ShowMessage(object sender,
            AppBusinessServices.EventArgClasses.DelegateMessageEnumEventArgs<AssemblyControllerBase.MessageType> e)
        {
            // ContinueAssemblyAfterSave is the only message that asks a question: Yes calls the
            // listener supplied by the controller, and No does nothing.
            if(e.Message == AssemblyControllerBase.MessageType.ContinueAssemblyAfterSave)
            {
                var title = Resources.GetString(Resource.String.Alert);
                var message = Resources.GetString(Resource.String.ComposedAssemblySavedContinueQuestion);

                // The question dialog is posted to the UI thread, so this handler still works when
                // the event is raised from another thread.
                RunOnUiThread(() =>
                {
                    DialogHelper.ShowYesNo(this, title, message,
                        e.YesListener, null);
                });
                
                return;
            }

            // The dictionary is built on the first message that needs it, so the strings are read
            // from Resources only once.
            if(messageDictionary == null)
                InitialiseMessageDictionary();

            // A message type that is not one of the six keys, for example any new MessageType,
            // shows the generic ErrorOccurred text.
            var msg = messageDictionary.ContainsKey(e.Message) ? messageDictionary[e.Message] : Resources.GetString(Resource.String.ErrorOccurred);

            DialogHelper.ShowWarning(this, Resource.String.Alert, msg);
        }

        private void InitialiseMessageDictionary()
        {
            messageDictionary = new Dictionary<AssemblyControllerBase.MessageType, string>
            {
                { AssemblyControllerBase.MessageType.EanNotValid, Resources.GetString(Resource.String.EanNotValid)},
                { AssemblyControllerBase.MessageType.NoItemsMatchedTheSearch, Resources.GetString(Resource.String.NoItemsMatchedTheSearch)},
                { AssemblyControllerBase.MessageType.FailedToSaveAssembly, Resources.GetString(Resource.String.FailedToSaveAssembly)},
                { AssemblyControllerBase.MessageType.TopLevelGroupItemExistsInAnotherGroup, Resources.GetString(Resource.String.TopLevelGroupItemExistsInAnotherGroup)},
                { AssemblyControllerBase.MessageType.CouldNotRetrieveAssemblyTest, Resources.GetString(Resource.String.CouldNotRetrieveAssemblyTest)},
                { AssemblyControllerBase.MessageType.TestedSuccessfully, Resources.GetString(Resource.String.TestedSuccessfully)}
            };
        }

        /// <summary>
        /// The group code extra is required, and a missing extra throws here. The callback passed
        /// to the controller receives (testCode, itemNo), adds them as extras and starts
        /// TestActivity so that its result comes back with TestActivityRequestCode.
        /// </summary>
        protected override ComposedItemAssemblyController BuildNewController()
        {
            var groupCode = Intent.GetStringExtra(GroupCodeKey) ?? throw new NullReferenceException("groupCode");

            return new ComposedItemAssemblyController((IAppServices) Session, groupCode,
                (testCode, itemNo) =>
                {
                    var testIntent = new Intent(this, typeof(TestActivity));
                    testIntent.PutExtra("ItemNo", itemNo);
                    testIntent.PutExtra("TestCode", testCode);
                    StartActivityForResult(testIntent, TestActivityRequestCode);
                });
        }

        /// <summary>
        /// A BookInActivity is started only for a TestActivity result that is Ok, has FailedKey set
        /// to true and has a non-blank assembled item number; the assembly test code is passed
        /// along. Whatever the request code or outcome, the composed item is then serialised, set
        /// as an Ok result and the activity finishes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if(requestCode == TestActivityRequestCode && resultCode == Result.Ok && data.GetBooleanExtra("FailedKey", false))
            {
                var assembledItemNumber = controller.AssembledItemNumber;

                if (assembledItemNumber.IsNotBlank())
                {
                    var bookInIntent = new Intent(this, typeof(BookInActivity));
                    bookInIntent.PutExtra(BookInActivity.ItemNumberKey, assembledItemNumber);
                    bookInIntent.PutExtra(BookInActivity.TestCodeKey, controller.AssemblyTestCode);

                    StartActivity(bookInIntent);
                }
            }

            var first = JsonConvert.SerializeObject(controller.CreateComposedItemObjectToSendBack());
            var composedItemBackIntent = new Intent();
            composedItemBackIntent.PutExtra(ComposedItemKey, first);
            SetResult(Result.Ok, composedItemBackIntent);

            Finish();
            // The base handler is still called, after Finish has been requested.
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the handler added in OnCreate so the controller no longer calls into this
            // destroyed activity.
            if (controller != null)
                controller.ShowMessage -= Controller_ShowMessage;
        }

        /// <summary>
        /// The task fragment is looked up by its type name as the tag; the fragment's search and
        /// save use the same tag, so they share this instance.
        /// </summary>
        protected override TypedTaskFragment<ComposedItemAssemblyController> GetTaskFragment()
            => TaskFragment.GetFragment<ComposedItemAssemblyTaskFragment>(FragmentManager, nameof(ComposedItemAssemblyTaskFragment));

        /// <summary>
        /// Extra key for the JSON of the composed item returned to the caller; the fragment's
        /// FinishTheActivity uses it too.
        /// </summary>
        public const string ComposedItemKey = "ComposedItemKey";

        /// <summary>
        /// Stays null until InitialiseMessageDictionary runs on first use.
        /// </summary>
        Dictionary<AssemblyControllerBase.MessageType, string> messageDictionary;

        /// <summary>
        /// The stock issued by the controller is reversed before the base class carries out the
        /// cancel.
        /// </summary>
        protected override void HandleActivityCancel()
        {
            controller.ReverseStockIssue();
            base.HandleActivityCancel();
        }
    }
}
