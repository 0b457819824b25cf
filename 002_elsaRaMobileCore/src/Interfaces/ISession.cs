using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.MobileWorkingService;

namespace elsaRa.Mobile.Core.Interfaces
{
    /// <summary>
    /// The public interface exposed through the Session singleton class that will be pushed down to the all presenters and other business classes requiring access
    /// to the session and settings manager.    
    /// </summary>
    public interface ISession : IAppServices, IInternalDatabaseWrapper, ITransactionManager, ISettingsManager
    {
        ElsaRaWebService WebService { get; set; }
        string SessionId { get; set; }
        /// <summary>
        /// The caller supplies the endpoint through the delegate. The raiseWSErrors flag controls
        /// whether web service errors are raised, and T must have a parameterless constructor.
        /// </summary>
        ElsaRaTranResult ExecuteTransaction(Transaction transaction);
        void RaiseMessagesUpdatedEvent();
        T ExecuteTransaction<T>(Transaction transaction, bool raiseWSErrors, WebServiceEndpointDelegate<T> transactionMethod) where T : ElsaRaTranResultBase, new();
    }
}
