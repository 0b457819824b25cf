/*
 * Points the app's SQLite database at a Data.db3 file in the user's documents folder, and creates
 * the Transaction and Parameter tables when the base class asks for its tables to be updated.
 */
using System.IO;
using System;
using SQLite;
using elsaRa.Mobile.AppBusinessServices.Database;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Database
{
    public class AppBusinessDataBase : DBBase
    {
        protected override string FilePath
        {
            get
            {
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // The path is rebuilt each time the property is read.
                return Path.Combine(documentsPath, "Data.db3");
            }
        }

        protected override void UpdateTables()
        {
            // Documentary Database tables are to be added below this comment
            DB.CreateTable<Transaction>();
            DB.CreateTable<Parameter>();
        }
    }
}
