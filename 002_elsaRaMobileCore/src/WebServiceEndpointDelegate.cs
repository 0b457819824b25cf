/*
 * Endpoint call shape that ISession.ExecuteTransaction<T> receives: a transaction plus a session
 * id, returning a result.
 */
using elsaRa.Mobile.Core.MobileWorkingService;

namespace elsaRa.Mobile.Core
{
    public delegate T WebServiceEndpointDelegate<T>(ElsaRaTran tran, string sessionId);
}
