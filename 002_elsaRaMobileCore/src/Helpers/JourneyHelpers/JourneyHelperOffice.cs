/*
 * Fetches a user's journeys for a date from the server when online and rebuilds the device's
 * stored copy from them, then always returns what LoadJourneys reads back locally. On a successful
 * call the stored journeys for that date and user are deleted first. Rows from the result's three
 * tables are then saved in a fixed order: journeys, then steps, then items. Each Save*Internally
 * method maps one DataRow onto a model and hands it to session.DBData.Save. When offline, when
 * offline data is requested, or when the call fails, nothing is deleted and the existing stored
 * copy is returned. OrderJourneys sorts journeys by their smallest order index.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;


namespace elsaRa.Mobile.Core.Helpers.JourneyHelpers
    {
    class JourneyHelperOffice : JourneyHelper
        {
        public JourneyHelperOffice(ISession session) : base(session) { }

        public override List<Journey> GetJourneys(DateTime date, string username, bool useOfflineDate)
            {
            // The server is only contacted when the session is online and the caller has not asked
            // for offline data; otherwise control falls straight through to the local load.
            if (session.Online && !useOfflineDate)
                {
                Transaction transaction = new Transaction(TransactionType.GetMobileJourneysExperimental);
                transaction.Parameters.AddAsLocal(ParameterType.Date,date);
                transaction.Parameters.Add(ParameterType.UserName, username);
                transaction.Parameters.Add(ParameterType.CheckForDepotOnTrans, session.Depot);
                // The flag is the inverse of the DontFilterPODByDepot option, so filtering by
                // depot is on unless that option is set.
                transaction.Parameters.Add(ParameterType.PODFilterByDepot,
                    !session.MobileSystemOptions.DontFilterPODByDepot);


                MobileWorkingService.ElsaRaTranResult result = session.ExecuteTransaction(transaction);

                if (result.Success)
                    {
                    // Deletion happens only after a successful result, so a failed call leaves the
                    // previously stored journeys in place.
                    DeleteJourneys(date, username);

                    //Save the Journeys
                    foreach (DataRow dr in result.Data.Tables[0].Rows)
                        {
                        // Tables are read by position: table 0 holds journeys, 1 holds steps and 2
                        // holds items, so the server must return them in that order.
                        SaveJourneyInternally(dr);
                        }

                    //Save the steps
                    foreach (DataRow dr in result.Data.Tables[1].Rows)
                        {
                        SaveJourneyStepInternally(dr);
                        }

                    //Save the items
                    foreach (DataRow dr in result.Data.Tables[2].Rows)
                        {
                        SaveJourneyItemInternally(dr);
                        }
                    }
                }

            return LoadJourneys(date, username);
            }

        protected void SaveJourneyInternally(DataRow dr)
            {
            // A DBNull InYard or DeliveredToDepot is stored as "0", and Date keeps only the date
            // part of JrnDate. Status is read as a 16-bit integer and cast to the enum.
            Journey journey = new Journey
                {
                Date = Convert.ToDateTime(dr["JrnDate"]).Date,
                Number = dr["JrnNo"].ToString(),
                Description = dr["Descr"].ToString(),
                Memo = dr["Memo"].ToString(),
                Status = (Journey.JourneyStatus) Convert.ToInt16(dr["Status"]),
                Username = dr["Username"].ToString(),
                InYard = dr["InYard"] == DBNull.Value ? "0" : dr["InYard"].ToString(),
                DeliveredToDepot =
                    dr["DeliveredToDepot"] == DBNull.Value
                        ? "0"
                        : dr["DeliveredToDepot"].ToString()
                };

            session.DBData.Save(journey);
            }

        protected void SaveJourneyStepInternally(DataRow dr)
            {
            JourneyStep journeyStep = new JourneyStep
                {
                    StepId = dr["StepId"].ToString(),
                    JourneyNumber = dr["JrnNo"].ToString(),
                    StepNumber = Convert.ToInt32(dr["StepNo"]),
                    StepDesc = dr["StepDesc"].ToString(),
                    Postcode = dr["PostCode"].ToString(),
                    Memo = dr["Memo"].ToString(),
                    OrdType = GetOrderType(dr["OrdType"].ToString(), dr["ItemOrdType"].ToString()),
                    Reference = dr["Reference"].ToString(),
                    Complete = Convert.ToBoolean(dr["MobileComplete"]),
                    DelAddr1 = dr["DelAddr#1"].ToString(),
                    ContNo = dr["ContNo"].ToString()
            };


            // DBNull.ToString() gives an empty string, so a null DELTIME or COLLECTIONTIME column
            // leaves the property at its default instead of setting it to an empty string.
            string DelTime = dr["DELTIME"].ToString();

            if (DelTime != string.Empty)
                {
                journeyStep.DelTime = DelTime;
                }

            string CollTime = dr["COLLECTIONTIME"].ToString();

            if (CollTime != string.Empty)
                {
                journeyStep.CollTime = CollTime;
                }

            // This runs before the save, so any change it makes to journeyStep is what gets
            // stored.
            CheckForPendingCompletionTrans(journeyStep);
	
            session.DBData.Save(journeyStep);
            }

        protected void SaveJourneyItemInternally(DataRow dr)
            {
            JourneyItem journeyItem = new JourneyItem
                {
                StepId = dr["StepId"].ToString(),
                ItemNo = dr["ItemNo"].ToString(),
                ItemDesc = dr["ItemDesc"].ToString(),
                ItemDesc2 = dr["ItemDesc#2"].ToString(),
                ItemDesc3 = dr["ItemDesc#3"].ToString(),
                Notes = dr["Notes"].ToString(),
                OrderIndex = Convert.ToInt32(dr["RecIndex"]),
                TargetId = dr["TargetId"].ToString()
                };

            session.DBData.Save(journeyItem);
            }

        public override List<Journey> OrderJourneys(List<Journey> journeys)
            {
            // OrderBy sorts ascending and keeps the input order for ties; session.IsOffice is
            // passed to each journey's GetMinOrderIndex.
            return journeys.OrderBy(x => x.GetMinOrderIndex(session.IsOffice)).ToList();
            }



        }
    }
