/*
 * Holds the persisted state of the allocation controller, including the signature fields required
 * by ISignatureControllerState. SQLite skips DepotTransfer because of Ignore. The nocase collation
 * makes SQLite compare the tagged strings case-insensitively.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation
{
    public class DepotTransferAllocationControllerState : ModelBase, ISignatureControllerState
    {
        [Ignore]
        public DepotTransfer DepotTransfer { get; set; }
        public bool DepotTransferLoaded { get; set; }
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
