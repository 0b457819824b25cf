/*
 * Runs an operated plant inspection on the mandatory inspection workflow, with its own defect type
 * so its defects stay apart. The test code comes from the item's OperatedPlantInspectionCode. A
 * missing item or test throws instead of raising an advanced search. Saving validates photos and
 * queues the mobile action, photos and defects like the base class, but it does not update the
 * licence's inspection date.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.MandatoryInspection
{
    public class OperatedPlantInspectionController : MandatoryInspectionController
    {
        public OperatedPlantInspectionController(IAppServices session, IImageLoader imageLoader, ITestHelper testHelper, IItemHelper itemHelper, IServiceHelper serviceHelper, ITestTextManager textManager, IDefectHelper defectHelper,
            Action<bool> completeActivity)
            : base(session, imageLoader, testHelper, itemHelper, serviceHelper, textManager, defectHelper, completeActivity)
        {
        }

        /// <summary>
        /// The base methods use this value to tag, query and filter defects, so only operated plant
        /// defects are read and written here.
        /// </summary>
        public override DefectsType Type => DefectsType.OperatedPlantInspection;

        /// <summary>
        /// Throws when no item matches. Defects are fetched after SetStateTest with no check on the
        /// test code.
        /// </summary>
        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            State.ItemSearchText = itemNo;
            var item = itemHelper.GetItem(itemNo, Session.Depot, StockItemEnums.SearchActive.OnlyActive,
                StockItemEnums.SearchUnique.IncludeRecurring, string.Empty, StockItemEnums.SearchType.AnyIncludingHire,
                string.Empty, StockItemIdentifierEnum.ItemNoAndSerial, string.Empty);
            if (item == null)
            {
                throw new Exception("Cannot Find Item");
            }
            State.ItemNo = item.ItemNo;
            State.Item = item;
            // SearchForTest here throws rather than returning false when the test is missing.
            if (!SearchForTest(item.OperatedPlantInspectionCode))
                return false;
            SetStateTest();
            //Don't save here as creates excess mobile actions
            var defects = this.GetDefects();
            AddDefectsToResults(defects);
            return true;
        }

        public override bool SearchForTest(string searchText, bool raiseAdvancedSearch = true)
        {
            State.TestSearchText = searchText;
            // Passes different lookup flags from the base SearchForTest, and unlike it fetches no
            // defects; SearchForItem does that afterwards.
            TestDefinition test = testHelper.GetTestDefinition(searchText, false, false, true);
            if (test == null)
            {
                throw new Exception("Cannot Find Test");
            }
            LoadTest(test, searchText);
            return true;
        }

        /// <summary>
        /// Calls the TestController save directly through CallSaveTest, which leaves out the
        /// licence date update and the UpdateLicence transaction.
        /// </summary>
        public override bool SaveTest()
        {
            bool result = ValidateRequiredImages();

            if (result)
            {
                result = CallSaveTest();
                if (result)
                {
                    //Don't create an additional action if we are using electronic
                    if (!CaptureSignature)
                        CreateMobileAction(State.MobileRecid, true);

                    SaveDefectImages(State.MobileRecid);

                    AddDefects();
                }
            }

            return result;
        }
    }
}
