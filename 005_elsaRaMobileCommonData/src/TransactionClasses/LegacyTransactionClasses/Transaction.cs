/*
 * Represents one queued transaction row whose columns are mapped through SQLite attributes. The
 * typed constructor starts it as Waiting and stamps it with the local time. Parameters is kept out
 * of the table by Ignore and is rebuilt by LoadParameters from the Parameter rows whose
 * TransactionId matches this Id. After reading a row, call LoadParameters, or Parameters stays as
 * the empty list the parameterless constructor sets. RequiresActions and RequiresWarning each turn
 * a result code into a decision for this transaction's Type. Only RequiresActions also records
 * that code in ResultDataValue.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System;
using System.Linq;

namespace elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses
{
    public class Transaction : ModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Type of the Transaction</param>
        public Transaction(TransactionType type) : this()
        {
            // Runs after the parameterless constructor through this(), so Parameters is already an
            // empty list here.
            Status = StatusEnum.Waiting;
            // DateTime.Now is local time, whereas Parameters.Add(DateTime) converts values to UTC.
            Date = DateTime.Now;
            Type = type;
        }

        /// <summary>
        /// When only this constructor runs, Status stays 0, which matches no named StatusEnum
        /// member, and Date stays DateTime.MinValue.
        /// </summary>
        public Transaction()
        {
            Parameters = new Parameters();
        }

        /// <summary>
        /// Kind of document a transaction sends with ParameterType.DocType.
        /// </summary>
        public enum DocumentType
        {
            ActionImage,
            Offhire
        }

        /// <summary>
        /// Values 1 to 7 are the distinct states and the later names are aliases of them: Failed
        /// equals Error (3), and Complete, Saved, CompletedOk and Processed all equal Completed
        /// (2). Because of the aliases, ToString on such a value may return any of the equal names.
        /// </summary>
        public enum StatusEnum
        {
            Waiting = 1,
            Completed = 2,
            Error = 3,
            Executing = 4,
            Excluded = 5,
            Action = 6,
            Warning = 7,
            Failed = Error,
            Complete = Completed,
            Saved = Completed,
            CompletedOk = Completed,
            NeedsUserInput = Action,
            NeedsWarningMessage = Warning,
            InProgress = Executing,
            NEW = Waiting,
            Processed = Completed
        }

        public StatusEnum Status { get; set; }
        public TransactionType Type { get; set; }
        /// <summary>
        /// The nocase collation makes SQL comparisons and sorts on this column ignore letter case.
        /// </summary>
        [Collation("nocase")]
        public string Details { get; set; }
        [Collation("nocase")]
        public string Details2 { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Keeps xml data for the transaction
        /// </summary>
        public byte[] Binary { get; set; }
        /// <summary>
        /// True if transaction is already processed and can be executed as-is
        /// </summary>
        public bool Executable { get; set; }
        public string ContNo { get; set; }

        /// <summary>
        /// Keeps transaction parameters
        /// </summary>
        [Ignore] public Parameters Parameters { get; set; }

        public enum ResultEnum
        {
            None = 0,
            Success = 1
        }

        /// <summary>
        /// Stores dataValue in ResultDataValue before checking the type, so it is recorded even
        /// when the result is false. It returns true only for these pairs: TakeItemOutOfService,
        /// CompleteWOP or PartiallyCompleteWOP with 4; ProcessWorkShopJobCompletions with 3 or 5;
        /// CreateWorkshopJob or EditWorkshopJob with 5 or 12. For example, a CreateWorkshopJob with
        /// 12 gives true, and with 4 gives false.
        /// </summary>
        public bool RequiresActions(int dataValue)
        {
            ResultDataValue = dataValue;

            bool actionStatus = false;

            switch (Type)
            {
                case TransactionType.TakeItemOutOfService:
                    if (dataValue == 4)
                    {
                        actionStatus = true;
                    }
                    break;
                case TransactionType.CompleteWOP:
                // The empty case label above falls through, so both WOP completion types share the
                // check for 4.
                case TransactionType.PartiallyCompleteWOP:
                    {
                        if(dataValue == 4)
                        {
                            actionStatus = true;
                        }
                    }
                    break;
                case TransactionType.ProcessWorkShopJobCompletions:
                {
                        if(dataValue == 5 || dataValue == 3)
                        {
                            actionStatus = true;
                        }
                } break;
                case TransactionType.CreateWorkshopJob:
                {
                        if(dataValue == 12 || dataValue == 5)
                        {
                            actionStatus = true;
                        }
                } break;
                case TransactionType.EditWorkshopJob:
                {
                        if (dataValue == 12 || dataValue == 5)
                        {
                            actionStatus = true;
                        }
                } break;
            }

            return actionStatus;
        }

        /// <summary>
        /// Has no side effects. CompleteSequenceGroup and UpdateRouteItemStatus warn on 10,
        /// CreateWorkshopJob and EditWorkshopJob warn on 15, and every other type returns false.
        /// </summary>
        public bool RequiresWarning(int dataValue)
        {
            switch (Type)
            {
                case TransactionType.CompleteSequenceGroup:
                {
                    return (dataValue == 10);
                }
                case TransactionType.CreateWorkshopJob:
                {
                    return (dataValue == 15);
                }
                case TransactionType.EditWorkshopJob:
                {
                    return (dataValue == 15);
                }
                case TransactionType.UpdateRouteItemStatus:
                {
                    return (dataValue == 10);
                }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Holds the last value passed to RequiresActions. As a public property without Ignore, it
        /// is stored as a column like the others.
        /// </summary>
        public int ResultDataValue { get; set; }

        /// <summary>
        /// Loads parameters when read from the DB.
        /// </summary>
        /// <param name="session">Session to work within.</param>
        public void LoadParameters(IInternalDatabaseWrapper session)
        {
            // The TransactionId filter is part of the query, and ToList runs it before the rows
            // are wrapped. GetValue and GetParameter use SingleOrDefault, so they expect at most
            // one row per ParameterType.
            var parameterList = session.DBData.GetTable<Parameter>().Where(x => x.TransactionId == this.Id).ToList();

            // Replaces the whole collection, so any parameters added before loading are discarded.
            Parameters = new Parameters(parameterList);
        }
    }
}
