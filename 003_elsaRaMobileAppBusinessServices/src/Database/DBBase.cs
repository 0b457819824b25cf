/*
 * Wraps one sqlite-net SQLite connection with generic load, save, delete and table-replace
 * helpers. Subclasses supply the file path and create their tables. Init must run before any other
 * member: it opens the connection, then calls UpdateTables. Save and BulkSave choose insert or
 * update by Id, with 0 meaning a row not yet stored. The Flush methods replace a table's contents,
 * and the LoadSingle overloads return one row by position, id or key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Database
{
    public abstract class DBBase : IDisposable, IInternalDatabase
    {
        protected SQLiteConnection DB { get; set; }

        protected abstract string FilePath { get; }

        public void Init()
        {
            // The connection must exist before UpdateTables, which issues table commands on it.
            CreateConnection();
            UpdateTables();
        }

        protected abstract void UpdateTables();

        public List<T> LoadAll<T>() where T : new()
        {
            return DB.Table<T>().ToList();
        }

        public void Save(ModelBase model)
        {
            // Id 0 marks a model that has not been stored yet.
            if (model.Id == 0)
            {
                DB.Insert(model);
            }
            else
            {
                DB.Update(model);
            }
        }

        public void Insert(ModelBase model)
        {
            DB.Insert(model);
        }

        public void BulkSave(IEnumerable<ModelBase> models)
        {
            // Each call runs in its own transaction, so the inserts commit before the updates
            // start. The models sequence is enumerated once per call.
            DB.InsertAll(models.Where(a => a.Id == 0), true);
            DB.UpdateAll(models.Where(a => a.Id != 0), true);
        }

        public TableQuery<T> GetTable<T>() where T : new()
        {
            return DB.Table<T>();
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return DB.Query<T>(query, args);
        }

        public void Delete(object target)
        {
            if (target == null)
            {
                return;
            }

            DB.Delete(target);
        }

        public void DeleteCollection<T>(IEnumerable<T> items) where T : ModelBase
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    Delete(item);
                }
            }
        }

        public void DeleteCollection<T>(Func<T, bool> filter) where T : new()
        {
            // The filter is a delegate, so every row of T is read and tested in memory.
            foreach (var item in DB.Table<T>().Where(filter))
            {
                Delete(item);
            }
        }

        public void DeleteByFilter<T>(Expression<Func<T, bool>> filter) where T : ModelBase, new()
        {
            // An expression filter lets sqlite-net's TableQuery apply it as a query instead of
            // testing every row in memory.
            var objects = DB.Table<T>()
                .Where(filter);
            DeleteCollection(objects);
        }

        public void FlushSingle<T>(T target) where T : ModelBase
        {
            // Empties the whole table of T, not only matching rows, and leaves just the one
            // object.
            DB.DeleteAll<T>();
            DB.Insert(target);
        }

        public void Flush<T>(IEnumerable<T> objects)
        {
            DB.DeleteAll<T>();
            // Replaces the table's contents; the inserts run in one transaction.
            DB.InsertAll(objects, true);
        }

        public void FlushSingleByFilter<T>(T target, Expression<Func<T, bool>> filter) where T : ModelBase, new()
        {
            var objects = DB.Table<T>()
                .Where(filter);
            DeleteCollection(objects);
            DB.Insert(target);
        }

        public void ExecuteNonQuery(string query, params object[] args)
        {
            DB.Execute(query, args);
        }

        /// <summary>
        /// Reterives an instance of the singleton object stored in the database.
        /// Creates the object if not present.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T LoadSingle<T>() where T : new()
        {
            var data = DB.Table<T>().ToList();
            // On an empty table a new T is returned without being written to the database.
            return data.Count > 0 ? data.First() : new T();
        }

        public T LoadSingle<T>(int id) where T : ModelBase, new()
        {
            // Rows are read and matched in memory; First throws InvalidOperationException when no
            // row has the id.
            return DB.Table<T>().AsEnumerable().First(x => x.Id == id);
        }

        public T LoadSingle<T>(string key) where T : ModelBase, new()
        {
            // T must derive from KeyedModelBase, or the cast throws InvalidCastException on the
            // first row checked.
            return DB.Table<T>().AsEnumerable().First(x => ((KeyedModelBase)(object)x).Key == key);
        }

        public void Dispose()
        {
            // Null-conditional, so disposing before Init does nothing.
            DB?.Close();
        }

        public void DropDB()
        {
        }

        private void CreateConnection()
        {
            // ReadWrite with Create makes the file when absent, and FullMutex serialises use of
            // the connection across threads. False stores DateTime values as text rather than
            // ticks.
            DB = new SQLiteConnection(FilePath,
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                false);
        }
    }
}
