/*
 * Holds the details of a supplier recall warning, namely the message type, the affected recalls
 * and an optional item number and description, together with two caller-supplied callbacks. The
 * user's answer is passed on through BookInToService or DontBookInToService. Neither path decides
 * anything itself; each simply runs the callback given to the constructor.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.SupplierRecalls
{
    public class SupplierRecallWarningPostBack
    {
        readonly Action dontBook;
        readonly Action doBook;

        /// <summary>
        /// The item number and description default to empty strings, and neither callback is
        /// checked for null.
        /// </summary>
        public SupplierRecallWarningPostBack(Action dontBook, Action doBook, SupplierRecallEnums.SupplierRecallMessageType messageType, List<SupplierRecallDTO> supplierRecalls, string itemNumber = "", string itemDescription = "")
        {
            this.dontBook = dontBook;
            this.doBook = doBook;
            MessageType = messageType;
            ItemNumber = itemNumber;
            ItemDescription = itemDescription;
            SupplierRecalls = supplierRecalls;
        }

        public string ItemNumber { get; set; }
        public string ItemDescription { get; set; }
        public SupplierRecallEnums.SupplierRecallMessageType MessageType { get; set; }
        public List<SupplierRecallDTO> SupplierRecalls { get; set; }

        /// <summary>
        /// Runs the dontBook callback given to the constructor.
        /// </summary>
        public void DontBookInToService()
        {
            dontBook();
        }

        /// <summary>
        /// Runs the doBook callback given to the constructor.
        /// </summary>
        public void BookInToService()
        {
            doBook();
        }
    }
}
