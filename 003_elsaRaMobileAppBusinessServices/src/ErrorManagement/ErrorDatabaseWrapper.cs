/*
 * Stores error records in the local error database and runs their auto-email cycle. SaveError and
 * ManualLog write Unprocessed records, and only SaveError sets ProcessAutoEmail.
 * HandleErrorsFromPreviousSession later takes every record still flagged. For each one it queues
 * an ErrorEmail transaction when the session's options allow auto email, then clears the flag and
 * sets the status to Emailed or NotEmailed. Each method opens and disposes its own DBError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Database;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.ErrorManagement
{
    public static class ErrorDatabaseWrapper
    {
        /// <summary>
        /// Manual entries have ProcessAutoEmail false, so the auto-email pass never picks them up.
        /// They also have empty Type and MobileVersion.
        /// </summary>
        public static void ManualLog(string title, string log)
        {
            Error error = new Error
            {
                TimeStamp = DateTime.Now,
                Message = title,
                StackTrace = log,
                Type = "",
                Status = Error.ErrorStatus.Unprocessed,
                Source = ErrorSource.Source.Log,
                ProcessAutoEmail = false,
                MobileVersion = ""
            };

            using (var db = new DBError())
            {
                db.Save(error);
            }
        }

        /// <summary>
        /// ex is dereferenced, so it must not be null. Its message, stack trace and runtime type
        /// name are copied into a record flagged for the next auto-email pass.
        /// </summary>
        public static void SaveError(Exception ex, ErrorSource.Source source, string mobileVersion = "")
        {
            Error error = new Error
            {
                TimeStamp = DateTime.Now,
                Message = ex.Message,
                StackTrace = ex.StackTrace,
                Type = ex.GetType().ToString(),
                Status = Error.ErrorStatus.Unprocessed,
                Source = source,
                ProcessAutoEmail = true,
                MobileVersion = mobileVersion
            };

            using (var db = new DBError())
            {
                db.Save(error);
            }
        }

        public static void HandleErrorsFromPreviousSession(IAppServices session)
        {
            // The flagged list is loaded once before the loop. Each record is then updated in its
            // own database scope.
            List<Error> errorsToEmail = GetErrorsForEmailing();

            foreach (Error error in errorsToEmail)
            {
                // The AutoEmailErrors option is read again for each record. In both branches the
                // flag is cleared, so later passes skip the record.
                if (session.MobileSystemOptions.AutoEmailErrors)
                {
                    ErrorEmailParameters parameters = BuildEmailParameters(error, session.Depot);
                    // The transaction is saved before the record is marked. If saving throws, the
                    // record keeps its flag and is picked up again on a later call.
                    session.SaveTransaction(TransactionType.ErrorEmail, parameters);
                    MarkErrorAsAutoEmailProcessed(error.Id, true);
                }
                else
                {
                    MarkErrorAsAutoEmailProcessed(error.Id, false);
                }
            }
        }

        public static bool AreThereAnyUnProcessedErrors()
        {
            using (var db = new DBError())
            {
                // Only the Unprocessed status counts. Emailed and NotEmailed records do not.
                return db.GetTable<Error>().Any(a => a.Status == Error.ErrorStatus.Unprocessed);
            }
        }

        public static void UpdateStatus(int errorId, Error.ErrorStatus status)
        {
            using (var db = new DBError())
            {
                // An unknown id is ignored. SingleOrDefault throws if two records share the id.
                Error error = db.GetTable<Error>().SingleOrDefault(a => a.Id == errorId);

                if (error != null)
                {
                    error.Status = status;
                    db.Save(error);
                }
            }
        }

        public static List<Error> GetErrorCollection()
        {
            using (var db = new DBError())
            {
                return db.LoadAll<Error>();
            }
        }

        public static void DeleteErrorCollection()
        {
            using (var db = new DBError())
            {
                // Deletes every stored record, whatever its status.
                var errorList = db.GetTable<Error>();
                db.DeleteCollection(errorList);
            }
        }

        public static void DeleteError(Error errorMessage)
        {
            using (var db = new DBError())
            {
                // The record is looked up again by Id in this database scope, so only the Id of
                // the argument is used.
                Error error = db.GetTable<Error>().SingleOrDefault(a => a.Id == errorMessage.Id);
                db.Delete(error);
            }
        }

        private static List<Error> GetErrorsForEmailing()
        {
            using (var db = new DBError())
            {
                // Filters on ProcessAutoEmail alone, not on Status. ToList runs the query before
                // the database is disposed.
                return db.GetTable<Error>()
                         .Where(a => a.ProcessAutoEmail)
                         .ToList();
            }
        }

        /// <summary>
        /// Source is sent as the enum member's name. The depot comes from the current session, not
        /// from the stored record.
        /// </summary>
        private static ErrorEmailParameters BuildEmailParameters(Error error, string depot) =>
            new ErrorEmailParameters
            {
                Type = error.Type,
                Message = error.Message,
                StackTrace = error.StackTrace,
                MobileVersionNumber = error.MobileVersion,
                Source = error.Source.ToString(),
                Depot = depot
            };

        private static void MarkErrorAsAutoEmailProcessed(int errorId, bool emailSent)
        {
            using (var db = new DBError())
            {
                Error error = db.GetTable<Error>().SingleOrDefault(a => a.Id == errorId);

                if (error == null)
                {
                    return;
                }

                // emailSent true gives Emailed and false gives NotEmailed. Clearing
                // ProcessAutoEmail removes the record from later auto-email passes.
                error.Status = emailSent ? Error.ErrorStatus.Emailed : Error.ErrorStatus.NotEmailed;
                error.ProcessAutoEmail = false;
                db.Save(error);
            }
        }
    }
}
