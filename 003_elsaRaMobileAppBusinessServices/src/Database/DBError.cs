/*
 * Error-log database kept in the user's documents folder, opened with its Error table created as
 * soon as it is constructed.
 */
using System;
using System.IO;
using elsaRa.Mobile.AppBusinessServices.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Database
{
    public class DBError : DBBase
    {
        public DBError()
        {
            Init();
        }

        protected override string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ErrorLog.db3");

        protected override void UpdateTables()
        {
            DB.CreateTable<Error>();
        }
    }
}
