/*
 * Loads and saves the state of one group code from two stores. Paused controller snapshots live in
 * session.DBApp, keyed by controller type name. Per-group serialized data lives in session.DBData,
 * keyed by group code. GetGroupDetails prefers a snapshot and falls back to the group data.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public class ComposedItemStateManager
    {
        private readonly IAppServices session;
        private readonly string grpCode;

        public ComposedItemStateManager(IAppServices session, string grpCode)
        {
            if (string.IsNullOrWhiteSpace(grpCode))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(grpCode));
            }

            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.grpCode = grpCode;
        }

        /// <summary>
        /// TController only supplies the lookup tag; TState is the type the JSON is deserialized
        /// into.
        /// </summary>
        public TState GetGroupDetails<TController, TState>()
            where TState : ComposedSubGroupDetails
        {
            SerializedController pausedController = GetSavedState<TController>();

            if (pausedController == null)
            {
                return GetSavedDetails<TState>();
            }

            return JsonConvert.DeserializeObject<TState>(pausedController.Data);
        }

        public void SaveData(ComposedSubGroupDetails details)
        {
            SerializedData data = GetSavedData();
            // Merges the details into the stored record before writing it back, so a record for
            // this group code must already exist.
            data.UpdateData(details);

            session.DBData.Save(data);
        }

        private SerializedController GetSavedState<TController>()
        {
            Type type = typeof(TController);
            string tag = type.Name;

            // SingleOrDefault throws if more than one snapshot carries the same tag.
            return session.DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == tag).AsEnumerable()
                    .SingleOrDefault();
        }

        private T GetSavedDetails<T>()
        {
            SerializedData data = GetSavedData();
            return JsonConvert.DeserializeObject<T>(data.Data);
        }

        private SerializedData GetSavedData()
        {
            return session.DBData.GetTable<SerializedData>()
                .Where(a => a.Identifier == grpCode).AsEnumerable().SingleOrDefault()
                ?? throw new NullReferenceException("No saved serialized data");
        }
    }
}
