/*
 * Builds the table of display messages for validation errors raised while adding workshop items,
 * keyed by ValidationErrorMessage. The constructor fills the inherited validationMessage
 * dictionary once. Most texts come from the Android context's string resources, and the two
 * quantity-format messages come from the shared Strings resources. The job type passed in chooses
 * which wording is stored for the completed-job removal error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.AppBusinessServices.EventArgClasses.ValidationErrorEventArgs;

namespace elsaRa.Mobile.UI.Droid.Helpers
{
    public class WorkshopAddItemEnumToStringHelper : EnumToStringContextHelperBase<ValidationErrorMessage>
    {

        /// <summary>
        /// The texts are resolved when the helper is built, so a helper made for one job type keeps
        /// that type's wording; a different job type needs a new helper.
        /// </summary>
        public WorkshopAddItemEnumToStringHelper(Context context, WorksOrder.TypeEnum jobType) : base(context)
        { 
            // Only JobIsCompleteItemsCannotBeRemoved depends on jobType: Collection stores the
            // RetrievalItemsCompleted text and every other type stores DeliveryItemsCompleted.
            // TimerQuantityMustEqualOne reads the WorkOrderTimerQuantity resource rather than one
            // named after it.
            validationMessage = new Dictionary<ValidationErrorMessage, string>
            {
                {ValidationErrorMessage.ClosedWOperation, context.GetString(Resource.String.ClosedWOperation)},
                {ValidationErrorMessage.CompletedPickListOperation, context.GetString(Resource.String.CompletedPickListOperation)},
                {ValidationErrorMessage.QuantityMustBeAboveZero, elsaRa.Mobile.Common.Resources.Strings.QuantityMustBeAboveZero},
                {ValidationErrorMessage.QuantityMustBeNumeric, elsaRa.Mobile.Common.Resources.Strings.QuantityMustBeNumeric},
                {ValidationErrorMessage.TimerQuantityMustEqualOne, context.GetString(Resource.String.WorkOrderTimerQuantity)},	
                {ValidationErrorMessage.QuantityMustBeWithinTolerance, context.GetString(Resource.String.QuantityMustBeWithinTolerance)},
                {ValidationErrorMessage.QuantityWholeNumberOnly, context.GetString(Resource.String.QuantityWholeNumberOnly)},
                {ValidationErrorMessage.JobNoticeEntryAlreadyExists, context.GetString(Resource.String.JobNoticeEntryAlreadyExists)},
                {ValidationErrorMessage.RemovalItemsMustBeLessThan, context.GetString(Resource.String.RemovalItemsMustBeLessThan)},
                {ValidationErrorMessage.HourlyCostHasBeenUpdated, context.GetString(Resource.String.HourlyCostHasBeenUpdated)},
                {ValidationErrorMessage.ManageCancelledJobs, context.GetString(Resource.String.ManageCancelledJobs)},
                {
                    ValidationErrorMessage.JobIsCompleteItemsCannotBeRemoved,
                    jobType == WorksOrder.TypeEnum.Collection
                        ? context.GetString(Resource.String.RetrievalItemsCompleted)
                        : context.GetString(Resource.String.DeliveryItemsCompleted)
                },
                {ValidationErrorMessage.AssetTransferDocumentNumber, context.GetString(Resource.String.AssetTransferDocumentNumber)}
            };
        }
    }

}
