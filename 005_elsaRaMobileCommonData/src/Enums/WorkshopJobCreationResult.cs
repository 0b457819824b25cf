/*
 * Job creation outcomes numbered by position from Success 0 to Error 30. Adding a member before
 * the end renumbers those after it.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    public enum WorkshopJobCreationResult
    {
        Success = 0,
        UnableToGetDocNo,
        MissingCustomerCode,
        CustomerCodeNotFound,
        MissingItemNo,
        DuplicateItemNo,
        MissingCreationDetails,
        StockItemNotFound,
        ContractNotFound,
        ContractItemNotFound,
        MissingCompletionDetails,
        WorksOrderNotFound,
        WorksOrderLocked,
        WorksOrderCompleted,
        WOPNotAtWIP,
        OutstandingTests,
        TestsInProgressInElsaRa,
        InvalidMeterReading,
        NoStock,
        ItemNotSaleItem,
        EmployeeNotFound,
        /// <summary>
        /// Exception is 21 and sits among the validation codes, while Unknown 29 and Error 30 come
        /// last.
        /// </summary>
        Exception,
        JobTypeNotFound,
        MissingSignatureParameters ,
        UnableToCreateMobileAction,
        UnableToCreateMobileActionImage,
        TestAlreadyExists,
        UnableToCreateTestResMobileAction,
        UnableToCreateTestResMobileActionImage,
        Unknown,
        Error
    }
}
