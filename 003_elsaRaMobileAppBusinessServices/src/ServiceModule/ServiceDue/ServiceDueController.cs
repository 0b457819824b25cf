/*
 * Holds the service-due screen's form state and persists it through Session.DBApp. The constructor
 * keeps the values passed in; Initialise then either restores a saved ServiceDueFormState with its
 * items or builds a fresh state from those values and saves it. SaveState writes the form row and
 * its item list separately, because the item list is not a column of the row. Reset,
 * ProcessResults and AreItemsCheckedForService work on that state and notify listeners through the
 * two events.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceDue
{
    public class ServiceDueController : ViewModelBase, IMVVMController
    {
        public List<ServiceDueSearchResult> ServiceDueItems { get; set; }

        public ServiceDueController(IAppServices session, string itemDesc, string itemNo, ServiceDueEnums.ScreenServiceDueFrom screenFrom, List<ServiceDueSearchResult> servicesDue, string dTItemJSON)
        {
            // Starts as an empty list. A null or empty servicesDue leaves this list in place
            // rather than using the caller's.
            ServiceDueItems = new List<ServiceDueSearchResult>();

            // A null session throws NullReferenceException, with the parameter name as the
            // message.
            Session = session ?? throw new NullReferenceException(nameof(session));

            ItemDesc = itemDesc;
            ItemNo = itemNo;
            ScreenFrom = screenFrom;

            if (servicesDue != null && servicesDue.Count > 0)
            {
                ServiceDueItems = servicesDue;
            }
            DTItemJSON = dTItemJSON;
        }

        public event EventHandler FormStateChanged;
        public event EventHandler ReturnResults;

        public string ItemDesc { get; set; }
        public string ItemNo { get; set; }

        public ServiceDueEnums.ScreenServiceDueFrom ScreenFrom { get; set; }
        public string DTItemJSON { get; set; }

        public ServiceDueFormState State { get; private set; }

        public IAppServices Session { get; set; }

        public void Initialise()
        {
            try
            {
                State = Session.DBApp.LoadSingle<ServiceDueFormState>();
                State.ServiceDueItems = Session.DBApp.LoadAll<ServiceDueSearchResult>();
                // No saved item number and no saved items means there is no previous state, so the
                // constructor values, including its item list, become the state and are saved at
                // once.
                if (string.IsNullOrEmpty(State.ItemNo) && State.ServiceDueItems.Count == 0)
                {
                    State.ItemNo = ItemNo;
                    State.ItemDesc = ItemDesc;
                    State.ServiceDueItems = ServiceDueItems;
                    State.ScreenFrom = ScreenFrom;
                    State.DepotTransferItemJSON = DTItemJSON;
                    SaveState();
                }
                else
                {
                    // Saved items are kept, but the item details, source screen and JSON always
                    // come from the constructor. This branch does not save them.
                    State.ItemNo = ItemNo;
                    State.ItemDesc = ItemDesc;
                    State.ScreenFrom = ScreenFrom;
                    State.DepotTransferItemJSON = DTItemJSON;
                }
            }
            catch
            {
                // Any failure above, including the NullReferenceException raised when LoadSingle
                // returns null, falls back to a fresh state built from the constructor values,
                // which is then saved.
                State = new ServiceDueFormState();
                State.ItemNo = ItemNo;
                State.ItemDesc = ItemDesc;
                State.ServiceDueItems = ServiceDueItems;
                State.ScreenFrom = ScreenFrom;
                State.DepotTransferItemJSON = DTItemJSON;
                SaveState();
            }
        }

        public void SaveState()
        {
            Session.DBApp.FlushSingle<ServiceDueFormState>(State);
            // Items need their own write because ServiceDueFormState marks ServiceDueItems as
            // Ignore.
            Session.DBApp.Flush<ServiceDueSearchResult>(State.ServiceDueItems);
        }

        public void Reset()
        {
            // The new empty state is not saved here, so the stored state stays as it was until
            // SaveState runs.
            State = new ServiceDueFormState();
            RaiseStateChanged();
        }

        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public void ProcessResults()
        {
            RaiseReturnResults();
        }

        public void RaiseReturnResults()
        {
            if (ReturnResults != null)
            {
                ReturnResults(this, new EventArgs());
            }
        }

        public bool AreItemsCheckedForService()
        {
            // Returns false before Initialise has run or when the list is null. Otherwise it
            // returns true as soon as one item has ServiceChecked set.
            if (State?.ServiceDueItems == null)
            {
                return false;
            }

            foreach (var serviceDueItem in State.ServiceDueItems)
            {
                if (serviceDueItem.ServiceChecked)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
