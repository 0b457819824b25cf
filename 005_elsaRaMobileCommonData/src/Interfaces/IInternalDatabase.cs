/*
 * Storage contract over SQLite models. Writes take ModelBase objects, reads return new()
 * instances, and GetTable exposes a sqlite-net TableQuery for composing queries.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.CommonData.Interfaces
{
    public interface IInternalDatabase
    {
        void BulkSave(IEnumerable<ModelBase> models);

        void Delete(object target);

        void DeleteCollection<T>(IEnumerable<T> items) where T : ModelBase;

        /// <summary>
        /// Takes a compiled Func rather than an expression, so the filter can only be run in memory
        /// on loaded objects.
        /// </summary>
        void DeleteCollection<T>(Func<T, bool> filter) where T : new();

        /// <summary>
        /// Takes an expression tree, which a query provider can translate, and requires T to be a
        /// ModelBase.
        /// </summary>
        void DeleteByFilter<T>(Expression<Func<T, bool>> filter) where T : ModelBase, new();

        /// <summary>
        /// Declared here rather than through IDisposable, so a using statement cannot take a value
        /// typed as this interface.
        /// </summary>
        void Dispose();

        void DropDB();

        /// <summary>
        /// Marked Obsolete, so every call to it compiles with a warning.
        /// </summary>
        [Obsolete]
        void ExecuteNonQuery(string query, params object[] args);

        void Flush<T>(IEnumerable<T> objects);

        void FlushSingle<T>(T target) where T : ModelBase;

        TableQuery<T> GetTable<T>() where T : new();

        void Init();

        List<T> LoadAll<T>() where T : new();

        T LoadSingle<T>() where T : new();

        T LoadSingle<T>(int id) where T : ModelBase, new();

        T LoadSingle<T>(string key) where T : ModelBase, new();

        [Obsolete]
        List<T> Query<T>(string query, params object[] args) where T : new();

        void Save(ModelBase model);

        void Insert(ModelBase model);

        void FlushSingleByFilter<T>(T target, System.Linq.Expressions.Expression<Func<T, bool>> filter) where T : ModelBase, new();
    }
}
