/*
 * Stored state for the depot transfer signature flow. DepotTransfer is marked Ignore and stored
 * separately by the controller in DBData, linked by StateKey, while signatures, notes and names
 * are columns.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Transfer
{
    public class DepotTransferControllerState : ModelBase, ISignatureControllerState
    {
        [Ignore]
        public DepotTransfer DepotTransfer { get; set; }

        public bool DepotTransferLoaded { get; set; }

        /// <summary>
        /// Compared without regard to case.
        /// </summary>
        [Collation("nocase")]
        public string TransNo { get; set; }

        public byte[] CustomerSignature { get; set; }

        public byte[] EmployeeSignature { get; set; }

        [Collation("nocase")]
        public string SignatureNotes { get; set; }

        [Collation("nocase")]
        public string CustomerName { get; set; }
    }
}
