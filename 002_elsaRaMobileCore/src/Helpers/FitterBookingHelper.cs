/*
 * Builds a fitter's list of bookings for one day, each with its items and each item's faults, from
 * a local database that is refreshed from the server when possible. GetFitterBookings sends a
 * FitterBooking transaction when the session is online and offline data was not requested. On
 * success it clears the user's cached bookings for that day, then saves bookings, items and faults
 * from the reply's three tables in that order. The result is always read back through
 * LoadBookings, which numbers the bookings and fills their items and faults via PopulateBooking.
 * DeleteBooking removes a booking and then sweeps orphaned items and faults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Models;

namespace elsaRa.Mobile.Core.Helpers
{
	internal class FitterBookingHelper
    {
        private Session session;

        public FitterBookingHelper(Session session)
        {
            this.session = session;
        }

        /// <summary>
        /// This overload tries the server first whenever the session is online.
        /// </summary>
        public List<FitterBooking> GetFitterBookings(DateTime date)
        {
            return GetFitterBookings(date, false);
        }

        public List<FitterBooking> GetFitterBookings(DateTime date, bool useOfflineData)
        {
            // Passing true for useOfflineData skips the server even when online and returns only
            // cached rows.
            if (this.session.Online && !useOfflineData)
            {
                // Get data from server
                var t = new Transaction(TransactionType.FitterBooking);
                t.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
                t.Parameters.Add(ParameterType.BookingDate, date);
                t.Parameters.Add(ParameterType.GPAddressEnabled, this.session.SystemOptions.UseMultiLanguageItemDescriptions);
                t.Parameters.Add(ParameterType.LanguageId, this.session.Userlicence.LanguageId);
                var r = this.session.ExecuteTransaction(t);
                // On failure the cache is untouched and the cached bookings already held for the
                // day are returned.
                if (r.Success)
                {
                    // Remove any existing data for these bookings
                    DeleteBookings(this.session.Userlicence.Username, date);

                    // New bookings
                    foreach (System.Data.DataRow row in r.Data.Tables[0].Rows)
                    {
                        // Remove existing booking
                        DeleteBooking((string)row["BookingRecId"]);

                        // Save booking
                        var fb = new FitterBooking
                                     {
                                         JobNo = (string) row["JobNo"],
                                         Account = (string) row["Acct"],
                                         AccountName = (string) row["AcctName"]
                                     };
                        // The corporate product builds the address from five lines, the postcode
                        // and the GPAddresses option; the other product uses four lines and the
                        // postcode, leaving DelAddr#5 out.
                        if (this.session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.CorporateVersion)
                        {
                            fb.DeliveryAddress = AddressBuilder.BuildCorporateAddress(row["DelAddr#1"].ToString(), row["DelAddr#2"].ToString(),
                                row["DelAddr#3"].ToString(),
                                                                row["DelAddr#4"].ToString(), row["DelAddr#5"].ToString(), row["DelPCode"].ToString(),
                                                                this.session.SystemOptions.GPAddresses);
                        }
                        else
                        {
                            fb.DeliveryAddress = AddressBuilder.BuildOfficeAddress(row["DelAddr#1"].ToString(), row["DelAddr#2"].ToString(),
                                row["DelAddr#3"].ToString(),
                                row["DelAddr#4"].ToString(), row["DelPCode"].ToString());
                        }

                        // These fields are cast straight to string, so only ContNo, HireDepot and
                        // OnSiteTime below handle a DBNull value.
                        fb.DeliveryContact = (string) row["DelCont"];
                        fb.DeliveryTelephone = (string) row["DelTel"];
                        fb.OrderedBy = (string) row["OrdBy"];
                        fb.InternalMemo = (string) row["IntMemo"];
                        fb.Depot = (string) row["Depot"];
                        // A null contract number or hire depot is stored as an empty string.
                        fb.ContractNo = row["ContNo"] != DBNull.Value ? (string) row["ContNo"] : string.Empty;
                        fb.HireDepot = row["HireDepot"] != DBNull.Value ? (string) row["HireDepot"] : string.Empty;
                        fb.Username = (string) row["Username"];
                        fb.BookingRecId = (string) row["BookingRecId"];
                        fb.BookingDate = (DateTime) row["BookingDate"];
                        // OrderIndex is parsed from its text form, so a value of 3 becomes 3
                        // whatever numeric column type the server sends.
                        fb.OrderIndex = int.Parse(row["OrderIndex"].ToString());
                        fb.OnSiteTime = row["OnSiteTime"] == DBNull.Value
                                            ? (DateTime?) null
                                            : (DateTime?) row["OnSiteTime"];
                        fb.Complete = System.Convert.ToBoolean(row["Complete"]);
                        fb.JobDetail = (string) row["JobDetail"];
                        // RV is parsed from text into a 64-bit row version.
                        fb.RowVersion = long.Parse(row["RV"].ToString());
                        
                        /* set fb item status to complete if fb has outstanding transaction (newly creat transaction won't make this fb item as availble items'*/
                        if (!fb.Complete)
                        {
                            // Only the local copy is marked complete; the lookup uses the
                            // booking's own record id against CustTrans transactions held by the
                            // session.
                            fb.Complete = this.session.CheckTransactionExists(TransactionType.CustTrans,
                                                                               ParameterType.BookingRecID,
                                                                               fb.BookingRecId);
                        }
                        this.session.DBData.Save(fb);
                    }


                    // Items are saved only after every booking, because each DeleteBooking call
                    // above sweeps items whose booking is absent and would remove items saved
                    // earlier.
                    foreach (System.Data.DataRow row in r.Data.Tables[1].Rows)
                    {
                        // Save booking item
                        var by = new FitterBookingItem();
                        by.BookingItemRecId = (string) row["BookingItemRecId"];
                        by.BookingRecId = (string) row["BookingRecId"];
                        by.JobItemRecId = (string) row["JobItemRecId"];
                        by.ItemNo = (string) row["ItemNo"];
                        by.ItemDesc = row["ItemDesc"].ToString();
                        by.ItemMemo = (string) row["ItemMemo"];
                        by.Complete = System.Convert.ToBoolean(row["Complete"]);
                        this.session.DBData.Save(by);
                    }

                    // Faults link to items through FitterBookingItemRecId and are saved last for
                    // the same reason as items.
                    foreach (System.Data.DataRow row in r.Data.Tables[2].Rows)
                    {
                        // Save booking item fault
                        var dr = new FitterBookingItemFault();
                        dr.BookingItemFaultRecId = (string) row["FitterBookingItemFaultRecId"];
                        dr.BookingItemRecId = (string) row["FitterBookingItemRecId"];
                        dr.JobItemFaultRecId = (string) row["JobItemFaultRecId"];
                        // Priority and Status are converted to 16-bit numbers and cast to their
                        // enums.
                        dr.Priority = (FitterBookingItemFault.PriorityCode) System.Convert.ToInt16(row["Priority"]);
                        dr.Status = (FitterBookingItemFault.StatusCode) System.Convert.ToInt16(row["Status"]);
                        object faulttext = row["FaultText"];
                        // A null FaultText falls back to Notes, so a null FaultText with Notes
                        // "leak" stores "leak" in both fields.
                        dr.FaultText = faulttext != DBNull.Value ? (string) row["FaultText"] : (string) row["Notes"];
                        dr.Notes = (string) row["Notes"];
                        this.session.DBData.Save(dr);
                    }
                }
            }

            // Load from local db
            return LoadBookings(this.session.Userlicence.Username, date);
        }

        /// <summary>
        /// This reads only the cache, never the server, and returns null for an unknown id; Number
        /// is not set here.
        /// </summary>
        public FitterBooking LoadBooking(string bookingRecId)
        {
            var booking =
                this.session.DBData.GetTable<FitterBooking>().FirstOrDefault(x => x.BookingRecId == bookingRecId);

            if (booking != null)
                PopulateBooking(booking);

            return booking;
        }

        /// <summary>
        /// load booking information from cache db
        /// </summary>
        /// <param name="username">login fitter name</param>
        /// <param name="date">booking date</param>
        /// <returns></returns>
        private List<FitterBooking> LoadBookings(string username, DateTime date)
        {
            // The window covers date up to, but not including, the same time on the next day, so a
            // date carrying a 09:00 time covers 09:00 to 09:00.
            var nextDay = date.AddDays(1);
            
            // 1. load fitter bookings
            var bookings =
                this.session.DBData.GetTable<FitterBooking>().Where(
                    x => x.Username == username && x.BookingDate >= date && x.BookingDate < nextDay).OrderBy(x => x.BookingDate).OrderBy(x => x.OrderIndex).ToList();

            // 2. number bookings
            int i = 1;
            // The second OrderBy replaces the BookingDate key, so bookings are numbered from 1 in
            // OrderIndex order, recomputed on every load.
            foreach (var booking in bookings)
            {
                booking.Number = i;
                PopulateBooking(booking);
                i++;
            }

            // Done
            return bookings;
        }

        /// <summary>
        /// load booking items from cache db
        /// </summary>
        /// <param name="booking"></param>
        private void PopulateBooking(FitterBooking booking)
        {
            // Items
            booking.Items = this.session.DBData.GetTable<FitterBookingItem>().Where(x => x.BookingRecId == booking.BookingRecId).ToList();

            // item faults
            foreach (var item in booking.Items)
            {
                // One fault query runs per item.
                item.Faults =
                    this.session.DBData.GetTable<FitterBookingItemFault>().Where(x => x.BookingItemRecId == item.BookingItemRecId).ToList();
            }
        }

        /// <summary>
        /// remove all bookings from cache db with selected date and selected user
        /// </summary>
        /// <param name="username">fitter</param>
        /// <param name="date">booking date</param>
        private void DeleteBookings(string username, DateTime date)
        {
            // This uses the same window as LoadBookings, so exactly the bookings that would be
            // loaded are cleared.
            var tomorrow = date.AddDays(1);
            // The ids are copied into a list before any delete runs, so rows are not removed while
            // the table is still being read.
            foreach (var bookingRecId in
                this.session.DBData.GetTable<FitterBooking>().Where(
                    x => x.Username == username && x.BookingDate >= date && x.BookingDate < tomorrow).ToList().Select(x => x.BookingRecId).ToList()
                )
                DeleteBooking(bookingRecId);
        }

        /// <summary>
        /// The orphan sweeps scan whole tables, so any cached item without a booking is removed,
        /// not just this booking's. Faults are swept after items, so the faults of items just
        /// removed go too.
        /// </summary>
        private void DeleteBooking(string bookingRecId)
        {
            // Delete booking
            this.session.DBData.ExecuteNonQuery("Delete From FitterBooking Where BookingRecId = ?", bookingRecId);

            // Delete orpahned items
            this.session.DBData.ExecuteNonQuery(
                "Delete From FitterBookingItem Where Not Exists (Select * From FitterBooking Where FitterBooking.BookingRecId = FitterBookingItem.BookingRecId)");

            // Delete orphaned faults
            this.session.DBData.ExecuteNonQuery(
                "Delete From FitterBookingItemFault Where Not Exists (Select * From FitterBookingItem Where FitterBookingItem.BookingItemRecId = FitterBookingItemFault.BookingItemRecId)");
        }
    }
}
