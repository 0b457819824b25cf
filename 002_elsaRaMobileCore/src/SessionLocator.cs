/*
 * Keeps the current Session in a static property and, when it is absent, restores it from a JSON
 * copy stored as a SessionBackup row in the app database. GetSession returns the in-memory session
 * first, then falls back to the stored copy, calling WakeUpSession on it before caching it.
 */
using System.Linq;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Database;
using Newtonsoft.Json;

namespace elsaRa.Mobile.Core
{
    public class SessionBackup : ModelBase
    {
        public SessionBackup()
        {
            
        }

        public SessionBackup(Session session)
        {
            if (session == null) throw new System.NullReferenceException(nameof(session));
            SerializedSession =  JsonConvert.SerializeObject(session);
        }

        public string SerializedSession { get; set; }
    }

    public static class SessionLocator
    {
        public static Session Session
        {
            private get;
            set;
        }

        public static Session GetSession(bool fromLogin = false)
        {
            if (Session != null)
                return Session;
            
            // A login caller gets null rather than the stored copy.
            if (fromLogin)
                return null;

            Session session;
            using ( var db = new AppDB())
            {
                // SingleOrDefault throws if more than one backup row exists.
                var result = db.GetTable<SessionBackup>().SingleOrDefault();
                if (result?.SerializedSession == null)
                    return null;

                session = JsonConvert.DeserializeObject<Session>(result.SerializedSession);
            }
            session.WakeUpSession();
            Session = session;
            return session;
        }
    }
}
