/*
 * Runs the test for a service item. When the item and test code are known, SetStateTest first
 * loads the linked service info into State. SaveTest checks that every test was carried out and
 * builds the save parameters. It adds colour and due-date data only when service info is selected,
 * and queues the parameters as JSON in a legacy SaveTest transaction. It then resets the parent
 * transaction's date, records the signature action when signatures are captured, and saves the
 * result.
 */
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    using System;
    using System.Linq;
    using elsaRa.Mobile.AppBusinessServices.Helpers;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
    using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
    using elsaRa.Mobile.CommonData.Utilities;

    using Newtonsoft.Json;
    using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
    using elsaRa.Mobile.CommonData.Enums;

    public class ServiceTestController : TestController
    {
        /// <summary>
        /// Created once from the session in the constructor and reused by each SetStateTest call.
        /// </summary>
        private readonly ServiceInfoHelper serviceInfoHelper;

        public ServiceTestController(IAppServices session, IImageLoader imageLoader, ITestHelper testHelper, IItemHelper itemHelper, IServiceHelper serviceHelper, ITestTextManager textManager, Action<bool> completeActivity)
            : base(session, imageLoader, testHelper, itemHelper, serviceHelper, textManager, completeActivity)
        {
            this.serviceInfoHelper = new ServiceInfoHelper(session);
        }

        protected override void SetStateTest()
        {
            // Service info is fetched only when both the item number and the test code are set;
            // state-changed is raised either way.
            if (this.State.ItemNo != null && this.State.TestDefinitionCode != null)
            {
                this.serviceInfoHelper.GetLinkedServiceInfo(State);
            }

            this.RaiseStateChanged();
        }
        public override bool SaveTest()
        {
            // An incomplete test shows a warning with an empty title and saves nothing.
            if (!this.AllTestsCarriedOut())
            {
                var message = this.textManager.NotAllTestsComplete();
                this.RaiseShowMessage(elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message);
                return false;
            }

            var mobileRecId = Support.GetDummyRecId(this.Session.AppSettings.ProductType);

            State.MobileRecid = mobileRecId;

            // State.Item must be set here, since its number, description and notes are read.
            // MultipleTests is sent as 1 or 0, and the meter text is converted with
            // ConvertToDecimal.
            var parameters = new SaveTestsParameters()
            {
                TestCode = State.TestDefinitionCode,
                Tester = State.Tester,
                OverallResult = (int)State.OverallResult,
                AssetNo = State.Item.ItemNo,
                Timestamp = State.Date,
                Results = this.GetResults(),
                Memo = State.Memo,
                TestPerType = State.TestDefinition.PeriodType,
                ItemDesc = State.Item.Description,
                TestTitle = State.TestDefinition.Title,
                Depot = this.Session.Depot,
                JobNo = State.JobNo,
                HistoryRecid = State.LinkRecId,
                DownloadNotes = State.Item.Notes,
                MobileRecId = mobileRecId,
                MultipleTests = Session.MobileSystemOptions.MultipleTestsatBookout ? 1 : 0,
                ItemNo = State.ItemNo,
                Username = Session.Userlicence.Username,
                TranDate = DateTime.Now,
                Meter = State.Meter.ConvertToDecimal(),
                RequiresApproval = State.TestDefinition.RequiresApproval
            };

            if (State.SelectedServiceInfo != null)
            {
                this.BuildServiceParameters(parameters);
            }
            // All parameters travel as one JSON string under the TransactionParameters key of the
            // legacy transaction.
            var tranParameters = JsonConvert.SerializeObject(parameters);

            var oldTran = new Transaction(TransactionType.SaveTest);
            oldTran.Parameters.Add(ParameterType.TransactionParameters, tranParameters);
            this.Session.SaveTransaction(oldTran);

            // Only a positive parent transaction id has its date reset.
            if (State.ParentTransactionId > 0)
            {
                this.ResetTransactionDate(State.ParentTransactionId);
            }

            if (this.CaptureSignature)
            {
                this.CompleteTestAction(mobileRecId);
            }

            SaveTestResult();

            return true;
        }

        private void BuildServiceParameters(SaveTestsParameters parameters)
        {
            var serviceColourPalette = Session.DBData.GetTable<ServiceColourPalette>().ToList();
            // An index of -1 means no next colour was chosen, so the current due date and colour
            // stay at their defaults. Otherwise the palette row at that position in table order is
            // used; for example, index 2 takes the third row's DueDate and Colour.
            if (State.SelectedNextColourIndex > -1)
            {
                parameters.CurrentDueDate = serviceColourPalette[State.SelectedNextColourIndex].DueDate;
                parameters.CurrentColour = serviceColourPalette[State.SelectedNextColourIndex].Colour;
            }

            // The last colour and due date always come from the selected service info, whether or
            // not a next colour was picked.
            parameters.LastColour = State.SelectedServiceInfo.CurrentColour;
            parameters.LastDueDate = State.SelectedServiceInfo.CurrentDueDate;
            parameters.ServiceCode = State.SelectedServiceInfo.ServiceCode;
            parameters.ServicePeriodType = (int)State.SelectedServiceInfo.PerType;
        }
    }
}
