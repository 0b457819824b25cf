/*
 * Shared base for the assembly screens' view models. It checks stock for a search text and
 * provisionally issues stock by item number. Problems are reported by raising ShowMessage with a
 * MessageType rather than by throwing. Both server calls first check session.Online and then treat
 * a null JSONResult as a web error, so a caller gets either null or false with a message already
 * raised, or a result to act on. When a stock check comes back as Override, the derived class
 * decides what happens through HandleOverride. The derived class must set the session field before
 * any method here runs.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public abstract class AssemblyControllerBase : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Set by the derived constructor. Every method here dereferences it, so it must be
        /// assigned before they are called.
        /// </summary>
        protected IAppServices session;

        /// <summary>
        /// Every message is raised with the Warning category, and the optional yes callback travels
        /// in the event args alongside the code.
        /// </summary>
        public event EventHandler<DelegateMessageEnumEventArgs<MessageType>> ShowMessage;

        /// <summary>
        /// Returns null when offline or when the server gives no answer; otherwise the result goes
        /// back whatever its code, so callers must check ResultCode before acting on it.
        /// </summary>
        protected TemporaryComposedItemStockCheckResultDTO GetSearchResult(string searchText, bool showStockNotFound = true, bool showOverride = true, bool overrideSearchConfig = false)
        {
            if (!session.Online)
            {
                RaiseShowMessage(MessageType.Offline);
                return null;
            }

            // When overrideSearchConfig is true, the stored search config is not sent: an empty
            // string goes in its place and the OverrideSearchConfig flag is set with it.
            string serializedConfig = overrideSearchConfig ? string.Empty : JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());

            TextSearchWithDepotParameters param = new TextSearchWithDepotParameters()
            {
                SearchText = searchText,
                Depot = session.Depot,
                UserName = session.Userlicence.Username,
                SerializedSearchConfig = serializedConfig,
                OverrideSearchConfig = overrideSearchConfig,
                IsMultipleBarcodesOptionOn = session.SystemOptions.MultipleBarcodes
            };

            JSONResult result = session.ExecuteTransaction(TransactionType.TemporaryComposedItemStockCheck, param);

            if (result == null)
            {
                RaiseShowMessage(MessageType.WebError);
                return null;
            }

            // The stock check payload arrives as a JSON string inside the transaction result and
            // is turned into the DTO here.
            TemporaryComposedItemStockCheckResultDTO data = JsonConvert.DeserializeObject<TemporaryComposedItemStockCheckResultDTO>(result.DataString);

            // Only the three codes handled below can raise a message, and each raises at most one.
            // Any other code, Success included, is returned silently.
            if (data.ResultCode == TemporaryComposedStockCheckResult.Result.Override)
            {
                if (showOverride)
                {
                    // The override branch shows nothing itself; HandleOverride decides what to do.
                    // The data is returned either way, so the caller still sees the Override code.
                    HandleOverride(data);
                }

                return data;
            }
            else if (data.ResultCode == TemporaryComposedStockCheckResult.Result.NotSerializedTemporaryComposedOrAllocated)
            {
                // stock not found
                if (showStockNotFound)
                {
                    RaiseShowMessage(MessageType.StockNotFound);
                }

                return data;
            }
            else if (data.ResultCode == TemporaryComposedStockCheckResult.Result.Failed)
            {
                // Unlike the not-found case, Failed always raises StockUnavailable and has no flag
                // to suppress it.
                RaiseShowMessage(MessageType.StockUnavailable);
                return data;
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// Sends a CheckStockLevel transaction for the given quantity at the session depot. It
        /// returns true only when the server answered and reported success. Offline raises Offline
        /// without calling the server, a missing answer raises WebError, and an unsuccessful answer
        /// raises IssueStockFailed.
        /// </summary>
        protected bool TryAllocateStock(string itemNo, decimal activeItemQuantity)
        {
            if (!session.Online)
            {
                RaiseShowMessage(MessageType.Offline);
                return false;
            }

            AllocateItemParameters param = new AllocateItemParameters()
            {
                ItemNumber = itemNo,
                Depot = session.Depot,
                Quantity = activeItemQuantity
            };

            JSONResult result = session.ExecuteTransaction(TransactionType.CheckStockLevel, param);

            if (result == null)
            {
                RaiseShowMessage(MessageType.WebError);
                return false;
            }
            else if (!result.Success)
            {
                RaiseShowMessage(MessageType.IssueStockFailed);
                return false;
            }

            return true;
        }

        protected void RaiseShowMessage(MessageType type, Action yesListener = null)
        {
            // The null-conditional invoke means that with no subscriber the message is dropped and
            // the yes callback never runs.
            ShowMessage?.Invoke(this, new DelegateMessageEnumEventArgs<MessageType>(ShowMessageEventArgsBase.MessageType.Warning, type, yesListener, null));
        }

        /// <summary>
        /// GetSearchResult calls this only for an Override result, and only when showOverride is
        /// true.
        /// </summary>
        protected abstract void HandleOverride(TemporaryComposedItemStockCheckResultDTO data);

        public enum MessageType
        {
            Offline,
            StockNotFound,
            StockUnavailable,
            StockNotValid,
            FailedToSave,
            IssueStockFailed,
            WebError,
            OverrideRequested,
            ZeroQuantity,
            QuantityTooHigh,
            ContinueAssemblyAfterSave,
            EanNotValid,
            NoItemsMatchedTheSearch,
            FailedToSaveAssembly,
            TopLevelGroupItemExistsInAnotherGroup,
            CouldNotRetrieveAssemblyTest,
            TestedSuccessfully,
            UnableToAccessOfflineData,
            CodeNotRecognised,
            CurrentItemGroupHasCompleteAllocation,
            ExpirationDatesInvalid,
            ItemsExceedAllocation,
            MissingGroupRequirementsOnEntry,
            NenExpirableScanned,
            NewItemGroup,
            NoOfflineDataCantAccept,
            NotAllowed
        }
    }
}
