/*
 * Fetches push messages for the logged-in user through a server transaction, keeps the
 * non-signature ones in the handheld database, and reports every status change back to the server.
 * DownloadNewMessages builds PushMessage objects from the first result table. It skips rows
 * already stored under the same ServerId and skips signature types, then saves the rest as
 * Received, handles reassignments, flags journey and fitter-booking refreshes, and can fetch the
 * documents each message targets. GetOverTheCounterSignatureMessage reads the same server rows but
 * keeps only signature types, marks each one Completed and returns the newest. All status changes
 * end in SaveMessageStatus, which stamps a time, saves locally and then hands an
 * UpdateMessageStatus transaction to the session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.Models;

namespace elsaRa.Mobile.Core.Controllers
{
    /// <summary>
    /// Provides functionality to manage push messages in elsaRa.
    /// </summary>
    public class MessageController : CoreControllerBase
    {
        /// <summary>
        /// Creates a new instance of the MessageController class.
        /// </summary>
        /// <param name="session">Reference to the application's primary session</param>
        public MessageController(ISession session) : base(session) { }

        /// <summary>
        /// Downloads new push message from server and saves them to handheld database.
        /// </summary>
        /// <returns>Number of new messages received. Returns 0 if no new messages.</returns>
        public int DownloadNewMessages()
        {
            // Collects only messages that are new to this device; its count is the return value,
            // so it stays 0 when offline or when the transaction fails.
            List<PushMessage> messages = new List<PushMessage>();

            if (Session.Online)
            {
                // The same DownloadPushMessages request, keyed by user name, is sent by
                // GetOverTheCounterSignatureMessage; the two methods split the returned rows by
                // type.
                CommonData.TransactionClasses.LegacyTransactionClasses.Transaction t = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.DownloadPushMessages);
                t.Parameters.Add(CommonData.Enums.ParameterType.Username, Session.Userlicence.Username);
                MobileWorkingService.ElsaRaTranResult res = Session.ExecuteTransaction(t);

                if (res.Success)
                {
                    foreach (DataRow row in res.Data.Tables[0].Rows)
                    {
                        // Server IDs are upper-cased so that they match stored ServerId values and
                        // the upper-cased Target used in HandleReassignedMessage, whatever case
                        // the server sends.
                        string serverId = row["ID"].ToString().ToUpper();

                        // Convert.ToInt16 throws FormatException on a non-numeric Type, which ends
                        // the whole download rather than skipping the row.
                        PushMessage.MessageTypeEnum messageType = (PushMessage.MessageTypeEnum)Convert.ToInt16(row["Type"].ToString());

                        // don't recreate existing records or store signatures
                        if (Session.DBData.GetTable<PushMessage>().Any(x => x.ServerId == serverId)
                            || messageType == PushMessage.MessageTypeEnum.ContractSignature
                            || messageType == PushMessage.MessageTypeEnum.SalesSignature
                            || messageType == PushMessage.MessageTypeEnum.OffHireSignature) continue;

                        // Sent is a direct cast, so the TimeStampSent column must hold a DateTime;
                        // a DBNull there throws InvalidCastException.
                        PushMessage message = new PushMessage
                        {
                            ServerId = serverId,
                            From = row["From"].ToString(),
                            To = row["To"].ToString(),
                            Parameters = row["Parameters"].ToString(),
                            Description = row["Description"].ToString(),
                            Sent = (DateTime)row["TimeStampSent"],
                            Type = (PushMessage.MessageTypeEnum)Convert.ToInt16(row["Type"].ToString()),
                            Target = row["Target"].ToString()
                        };
                        
                        // Only office sessions keep the serialized items and contract account name
                        // and reference, and only when PushMessageItems is non-empty.
                        if (Session.IsOffice && row["PushMessageItems"].ToString() != "")
                        {
                            message.SerializedPushMessageItems = row["PushMessageItems"].ToString();
                            message.ContractAcctName = row["AcctName"].ToString();
                            message.ContractTheirRef = row["TheirRef"].ToString();
                        }

                        messages.Add(message);
                    }
                }
                
                // Order matters: saving first gives every new message a local record and Received
                // status, and CheckReassignedMessages then moves reassignment messages on to
                // Accepted. When the transaction failed, the list is empty and these calls do
                // nothing.
                SaveReceivedMessages(messages);
                CheckReassignedMessages(messages);
                CheckJourneysChanged(messages);
                CheckFitterBookingsChanged(messages);
                // Related documents are fetched only when the system option asks for it, since
                // each fetch is another server call per message.
                if (Session.MobileSystemOptions.DownloadPushMessageRelatedData) DownloadRelatedData(messages);
            }

            // The event is raised here only when something new arrived; reassignment handling has
            // already raised it through SetMessageStatus.
            if (messages.Count > 0) Session.RaiseMessagesUpdatedEvent();
            return messages.Count;
        }

        /// <summary>
        /// Downloads new 'over-the-counter' signature messages, completes the message, and returns the details of the signature to be processed.
        /// </summary>
        /// <returns>A populated PushMessage instance if a new signature exists. Returns null if no signature exists.</returns>
        public PushMessage GetOverTheCounterSignatureMessage()
        {
            // Offline sessions get null without any server call.
            if (!Session.Online) return null;

            List<PushMessage> messages = new List<PushMessage>();

            CommonData.TransactionClasses.LegacyTransactionClasses.Transaction t = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.DownloadPushMessages);
            t.Parameters.Add(CommonData.Enums.ParameterType.Username, Session.Userlicence.Username);
            MobileWorkingService.ElsaRaTranResult res = Session.ExecuteTransaction(t);

            if (res.Success)
            {
                foreach (DataRow row in res.Data.Tables[0].Rows)
                {
                    string serverId = row["ID"].ToString().ToUpper();

                    PushMessage.MessageTypeEnum messageType = (PushMessage.MessageTypeEnum)Convert.ToInt16(row["Type"].ToString());

                    // only signature messages are processed here
                    if (messageType != PushMessage.MessageTypeEnum.ContractSignature
                        && messageType != PushMessage.MessageTypeEnum.SalesSignature
                        && messageType != PushMessage.MessageTypeEnum.OffHireSignature) continue;

                    PushMessage message = new PushMessage
                    {
                        ServerId = serverId,
                        From = row["From"].ToString(),
                        To = row["To"].ToString(),
                        Parameters = row["Parameters"].ToString(),
                        Description = row["Description"].ToString(),
                        Sent = (DateTime)row["TimeStampSent"],
                        Type = messageType,
                        Target = row["Target"].ToString()
                    };

                    messages.Add(message);
                    // Every signature row is completed at once, which saves it locally and hands
                    // off a status update, although only the newest is returned. Older signatures
                    // in the same batch are therefore completed without being returned, and the
                    // updated event is raised once per row.
                    SetMessageStatus(message, PushMessage.MessageStatus.Completed, string.Empty);
                }
            }
            
            // Picks the latest Sent time; with no signature rows the list is empty and null is
            // returned.
            return messages.OrderByDescending(a => a.Sent).FirstOrDefault();
        }
        
        /// <summary>
        /// Returns all push messages stored in handheld database which are addressed to current user.
        /// </summary>
        public List<PushMessage> GetMessages()
        {
            // Sorting by Sent happens before the list is materialised, and the recipient filter
            // then runs in memory, comparing upper-cased names so case differences still match.
            return Session.DBData.GetTable<PushMessage>().OrderBy(m => m.Sent).ToList().Where(x => x.To.ToUpper() == Session.Userlicence.Username.ToUpper()).ToList();
        }

        /// <summary>
        /// Retrieves push message with specified table ID.
        /// </summary>
        /// <param name="messageId">elsaRa internal table ID of push message to retrieve</param>
        public PushMessage GetMessage(int messageId)
        {
            // Looks up by the local table ID, not by ServerId.
            return Session.DBData.LoadSingle<PushMessage>(messageId);
        }

        /// <summary>
        /// Sets status of a specified push message to one of standard status values.
        /// </summary>
        /// <param name="message">Instance of a PushMessage to change status</param>
        /// <param name="status">Status of push message to set</param>
        /// <param name="comment">Reason for decline (Optional - use string.Empty if not required)</param>
        public void SetMessageStatus(PushMessage message, PushMessage.MessageStatus status, string comment)
        {
            // Public path for status changes: unlike the private SaveMessageStatus, it also raises
            // the updated event so listeners refresh.
            SaveMessageStatus(message, status, comment);
            Session.RaiseMessagesUpdatedEvent();
        }

        /// <summary>
        /// Returns preconfigured list of reasons to be displayed when rejecting message.
        /// </summary>
        public string[] GetDeclineReasons()
        {
            List<string> reasons = new List<string>();
            // The leading empty entry gives a "no reason" choice at index 0.
            reasons.Add(string.Empty);

            string reasonsSetting = Session.MobileSystemOptions.MessageDeclineReasons;
            // Splitting on both CR and LF with RemoveEmptyEntries copes with CRLF, LF or CR line
            // ends and drops blank lines; for example "Busy\r\nWrong job" gives ["", "Busy",
            // "Wrong job"].
            if (!string.IsNullOrEmpty(reasonsSetting)) reasons.AddRange(reasonsSetting.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));

            return reasons.ToArray();
        }

        /// <summary>
        /// Deletes all Completed and Declined messages from local data store
        /// </summary>
        public void DeleteCompletedMessages()
        {
            // Selects by the raw numeric statuses 4 and 5; within those, only messages addressed
            // to the current user are deleted, and other users' messages stay.
            foreach (PushMessage message in Session.DBData.GetTable<PushMessage>().Where(m => (int)m.Status == 5 || (int)m.Status == 4).ToList())
            {
                if (message.To.ToUpper() == Session.Userlicence.Username.ToUpper())
                    Session.DBData.Delete(message);
            }
        }
        
        /// <summary>
        /// Called only from DownloadNewMessages, for messages that passed the duplicate and
        /// signature checks.
        /// </summary>
        private void SaveReceivedMessages(List<PushMessage> messages)
        {
            foreach (PushMessage message in messages)
            {
                SaveMessageStatus(message, PushMessage.MessageStatus.Recieved);
            }
        }
        
        /// <summary>
        /// Convenience overload that sends an empty comment.
        /// </summary>
        private void SaveMessageStatus(PushMessage message, PushMessage.MessageStatus status)
        {
            SaveMessageStatus(message, status, string.Empty);
        }

        private void SaveMessageStatus(PushMessage message, PushMessage.MessageStatus status, string comment)
        {
            // Only Received, Read, SetOff and Arrived record a timestamp; any other status changes
            // Status alone. Times use local DateTime.Now.
            if (status == PushMessage.MessageStatus.Recieved) message.Recieved = DateTime.Now;
            else if (status == PushMessage.MessageStatus.Read) message.Read = DateTime.Now;
            else if (status == PushMessage.MessageStatus.SetOff) message.SetOff = DateTime.Now;
            else if (status == PushMessage.MessageStatus.Arrived) message.Arrived = DateTime.Now;

            message.Status = status;

            // The local save comes before the server update, so the device keeps the new status
            // even if the update is never sent.
            Session.DBData.Save(message);

            // Handed to Session.SaveTransaction rather than ExecuteTransaction, and no result is
            // checked here.
            CommonData.TransactionClasses.LegacyTransactionClasses.Transaction t = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.UpdateMessageStatus);
            // The server identifies the message by its ServerId, not by the local table ID.
            t.Parameters.Add(CommonData.Enums.ParameterType.MessageId, message.ServerId);
            t.Parameters.Add(CommonData.Enums.ParameterType.Status, (int)message.Status);
            t.Parameters.Add(CommonData.Enums.ParameterType.TimeStamp, DateTime.Now);
            t.Parameters.Add(CommonData.Enums.ParameterType.Comment, comment);
            Session.SaveTransaction(t);
        }

        private void CheckReassignedMessages(List<PushMessage> newMessages)
        {
            // Only MessageReassigned messages are handled; other types pass through untouched.
            foreach (PushMessage reassignMessage in newMessages.Where(x => x.Type == PushMessage.MessageTypeEnum.MessageReassigned))
            {
                HandleReassignedMessage(reassignMessage);
            }
        }

        private void HandleReassignedMessage(PushMessage reassignMessage)
        {
            // The reassignment notice itself is accepted first, which also raises the updated
            // event.
            SetMessageStatus(reassignMessage, PushMessage.MessageStatus.Accepted, string.Empty);

            string targetId = reassignMessage.Target.ToUpper();
            // Target holds the upper-cased server ID of the message being reassigned. It is
            // declined only if stored with raw status 0, 1 or 2; otherwise, or if it is not
            // stored, nothing changes.
            PushMessage originalMessage = Session.DBData.GetTable<PushMessage>().Where(m => m.ServerId == targetId && ((int)m.Status == 2 || (int)m.Status == 1 || (int)m.Status == 0)).FirstOrDefault();
            if (originalMessage != null) SetMessageStatus(originalMessage, PushMessage.MessageStatus.Declined, string.Empty);
        }

        private void DownloadRelatedData(List<PushMessage> messages)
        {
            foreach (PushMessage message in messages)
            {
                // Types not listed here are ignored. For the three POD types, long.Parse throws if
                // Target is not a whole number, which stops the remaining downloads.
                switch(message.Type)
                {
                    case PushMessage.MessageTypeEnum.CollectionAssignedToUser:
                        DownloadPOD(AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Collection, long.Parse(message.Target)); break;
                    case PushMessage.MessageTypeEnum.DeliveryAssignedToUser:
                        DownloadPOD(AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Delivery, long.Parse(message.Target)); break;
                    case PushMessage.MessageTypeEnum.ExchangeAssignedToUser:
                        DownloadPOD(AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Exchange, long.Parse(message.Target)); break;
                    case PushMessage.MessageTypeEnum.HOPAssignedToUser:
                        DownloadContract(message.Target); break;
                    case PushMessage.MessageTypeEnum.SOPAssignedToUser:
                        DownloadSalesOrder(message.Target); break;
                    case PushMessage.MessageTypeEnum.StockAssignedToUser:
                        DownloadItem(message.Target); break;
                    case PushMessage.MessageTypeEnum.WOPAssignedToUser:
                        DownloadWorksOrder(message.Target); break;
                }
            }
        }

        private void DownloadWorksOrder(string orderNo)
        {
            // The returned job is discarded; the call is made for the fetch it performs.
            Core.Helpers.WorkshopLoadHelper.GetProductSpecificInstance(Session).GetJob(orderNo, false, false);
        }

        private void DownloadItem(string itemNo)
        {
            // Target is looked up as an item number.
            AppBusinessServices.Helpers.StockItemHelpers.ItemHelper.GetProductSpecificInstance(Session).GetItem(itemNo, CommonData.Enums.StockItemIdentifierEnum.ItemNumber, false);
        }

        /// <summary>
        /// A new OrderHelper is created per call, bound to the current session.
        /// </summary>
        private void DownloadSalesOrder(string orderNo)
        {
            Core.Helpers.OrderHelper orderHelper = new Core.Helpers.OrderHelper(Session);
            orderHelper.GetOrder(orderNo);
        }

        private void DownloadContract(string contractNo)
        {
            Core.Helpers.ContractHelper contractHelper = new Core.Helpers.ContractHelper(Session);
            contractHelper.GetContract(contractNo);
        }

        private void DownloadContract(AppBusinessServices.Models.ProofOfDel pod)
        {
            Core.Helpers.ContractHelper contractHelper = new Core.Helpers.ContractHelper(Session);
            contractHelper.GetContract(pod, false);
        }

        /// <summary>
        /// Fetches the proof of delivery and then the order it belongs to, using the POD's ContNo
        /// for either kind of order.
        /// </summary>
        private void DownloadPOD(AppBusinessServices.Models.ProofOfDel.ProofOfDelType type, long docNo)
        {
            Core.Helpers.PODHelper podHelper = new Core.Helpers.PODHelper(Session);
            // A null result means no linked order is fetched.
            AppBusinessServices.Models.ProofOfDel pod = podHelper.GetProofOfDel(docNo, type, false, false);
            if (pod != null)
            {
                // For the ElsaRa product the linked document is always fetched as a contract,
                // whatever the order type. Otherwise only Contract orders do so, and the rest are
                // fetched as sales orders.
                if (Session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRa || pod.OrderType == AppBusinessServices.Models.ProofOfDel.OrderTypeEnum.Contract)
                {
                    DownloadContract(pod.ContNo);
                }
                else
                {
                    DownloadSalesOrder(pod.ContNo);
                }                
            }
        }

        private void CheckJourneysChanged(List<PushMessage> newMessages)
        {
            if (newMessages.Any(x => x.Type == PushMessage.MessageTypeEnum.Journey))
            {
                // The journey list state lives in the DBApp store; setting RefreshRequired makes
                // the list reload rather than fetching journeys here.
                var formState = Session.DBApp.LoadSingle<Core.POD.JourneyListFormState>();
                formState.RefreshRequired = true;
                Session.DBApp.Save(formState);
            }
        }

        private void CheckFitterBookingsChanged(List<PushMessage> newMessages)
        {
            // Any FitterBooking message in the batch sets the flag once, however many arrived.
            if (newMessages.Any(x => x.Type == PushMessage.MessageTypeEnum.FitterBooking))
            {
                // The refresh flags are held in a single RefreshRecord in the DBData store,
                // loaded, changed and saved back.
                var recs = Session.DBData.LoadSingle<Core.Models.RefreshRecord>();
                recs.RefreshFitterBookings = true;
                Session.DBData.Save(recs);
            }
        }


        /// <summary>
        /// Returns text such as "- 01/02/2024 09:30" from the job's short date and JobTime, or an
        /// empty string when no job is found; the job is fetched again on each call.
        /// </summary>
        public string GetJobTime(string orderNo)
        {
            var job = Core.Helpers.WorkshopLoadHelper.GetProductSpecificInstance(Session).GetJob(orderNo, false, false);
            if (job != null) return string.Format("- {0} {1}", job.JobDate.ToShortDateString(), job.JobTime);
            else return string.Empty;
        }
    }
}
