/*
 * Turns validation result enum values from the book-out and book-in flows into message text for
 * the user. A generic base class holds a dictionary from enum value to text, each subclass
 * constructor fills it, and GetStringFromEnum is a plain lookup. The book-in helper needs an
 * Android Context because several of its messages come from app string resources. The book-out
 * helper uses only the shared Strings class.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using static elsaRa.Mobile.AppBusinessServices.ServiceModule.BookOutController;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.UI.Droid.Helpers
{
    public class EnumToStringHelperBase<T> where T : Enum
    {
        /// <summary>
        /// The base leaves this null, so every derived class must fill it in its constructor before
        /// GetStringFromEnum is called.
        /// </summary>
        protected Dictionary<T, string> validationMessage;

        /// <summary>
        /// Uses the dictionary indexer, so an enum value with no entry throws KeyNotFoundException
        /// instead of returning a default.
        /// </summary>
        public string GetStringFromEnum(T enumValue)
        {
            return validationMessage[enumValue];
        }
    }

    // BookOut validation message enum to string helper
    public class BookOutEnumToStringHelper : EnumToStringHelperBase<ValidationResultEventArgs.ValidationResultMessage>
    {
        public BookOutEnumToStringHelper()
        {
            // Success is mapped to Strings.EmptyString, so a passing result can be looked up like
            // any failure without a special case.
            validationMessage = new Dictionary<ValidationResultEventArgs.ValidationResultMessage, string>
            {
                { ValidationResultEventArgs.ValidationResultMessage.HaventPassedNecessaryTest, Strings.HaventPassedNecessaryTest },
                { ValidationResultEventArgs.ValidationResultMessage.MeterReadingMustBeGreaterThanCurrentValue, Strings.MeterReadingMustBeGreaterThanCurrentValue },
                { ValidationResultEventArgs.ValidationResultMessage.ValueMustBeNumeric, Strings.ValueMustBeNumeric },
                { ValidationResultEventArgs.ValidationResultMessage.QuantityMustBeNumeric, Strings.QuantityMustBeNumeric },
                { ValidationResultEventArgs.ValidationResultMessage.InsufficientAuthorityContinue, Strings.InsufficientAuthorityContinue },
                { ValidationResultEventArgs.ValidationResultMessage.Success, Strings.EmptyString },
                { ValidationResultEventArgs.ValidationResultMessage.MeterReadingConfirmationContinue, Strings.MeterReadingConfirmation },
                { ValidationResultEventArgs.ValidationResultMessage.ItemHasFailedTestsContinue, Strings.ItemHasFailedTestsContinue },
                { ValidationResultEventArgs.ValidationResultMessage.HaventAttemptedNecessaryTest, Strings.HaventAttemptedNecessaryTest }
            };
        }
    }
    
    /// <summary>
    /// Adds a required Context for subclasses whose message text comes from Android resources.
    /// </summary>
    public class EnumToStringContextHelperBase<T> : EnumToStringHelperBase<T> where T : Enum
    {
        protected readonly Context context;

        public EnumToStringContextHelperBase(Context context)
        {
            // A null context fails at construction with a NullReferenceException whose message is
            // the parameter name.
            this.context = context ?? throw new NullReferenceException(nameof(context));
        }
    }

    // BookIn validation message enum to string helper
    public class BookInEnumToStringHelper : EnumToStringContextHelperBase<ValidationErrorEventArgs.ValidationErrorMessage>
    {
        public BookInEnumToStringHelper(Context context) : base(context)
        {
            // All texts, whether from Strings or from the context's resources, are resolved once
            // here at construction, and later lookups return those stored values.
            validationMessage = new Dictionary<ValidationErrorEventArgs.ValidationErrorMessage, string>
            {
                { ValidationErrorEventArgs.ValidationErrorMessage.LessThanMinimumStock, Strings.InsufficientStock},
                { ValidationErrorEventArgs.ValidationErrorMessage.HireTypeOrStatus, context.GetString(Resource.String.str_msg_HireTypeOrStatus)},
                { ValidationErrorEventArgs.ValidationErrorMessage.InvalidQuantity, Strings.QuantityMustBeAboveZero},
                { ValidationErrorEventArgs.ValidationErrorMessage.InvalidQuantityInteger, Strings.QuantityMustBeNumeric},
                { ValidationErrorEventArgs.ValidationErrorMessage.MaximumQuantity, context.GetString(Resource.String.str_msg_MaximumQuantity)},
                { ValidationErrorEventArgs.ValidationErrorMessage.Age, context.GetString(Resource.String.str_lbl_Age)},
                { ValidationErrorEventArgs.ValidationErrorMessage.Comments, context.GetString(Resource.String.str_msg_MandatoryComment)},
                { ValidationErrorEventArgs.ValidationErrorMessage.RequireAuthorityCode, context.GetString(Resource.String.str_msg_RequireAuthorityCode)},
                { ValidationErrorEventArgs.ValidationErrorMessage.SalesTypeOrUnique, context.GetString(Resource.String.str_msg_SalesTypeOrUnique)},
                { ValidationErrorEventArgs.ValidationErrorMessage.PlantSalesMinimumQuantity, context.GetString(Resource.String.str_msg_PlantSalesMinimumQuantity)},
                { ValidationErrorEventArgs.ValidationErrorMessage.SaleItemNotAllowed, context.GetString(Resource.String.str_msg_SaleableItemNotAllowedForHirein)},
                { ValidationErrorEventArgs.ValidationErrorMessage.TestsNotPassedorAttempted, context.GetString(Resource.String.str_msg_TestsNotPassedorAttempted)},
            };
        }
    }
}
