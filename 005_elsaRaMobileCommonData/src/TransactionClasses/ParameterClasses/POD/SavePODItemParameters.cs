namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.POD
{
    /// <summary>
    /// Transaction parameters class for pod.saveitem
    /// </summary>
    public class SavePODItemParameters
    {
        /// <summary>
        /// Record id of item.
        /// </summary>
        public string Recid { get; set; }
        /// <summary>
        /// New item quantity to save.
        /// </summary>
        public double Quantity { get; set; }
        /// <summary>
        /// New damage quantity to save.
        /// </summary>
        public double DamageQuantity { get; set; }
        /// <summary>
        /// Item number.
        /// </summary>
        public string ItemNo { get; set; }
        /// <summary>
        /// Contract number.
        /// </summary>
        public string ContractNumber { get; set; }
        /// <summary>
        /// Username of user.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// New unwanted quantity to save.
        /// </summary>
        public double UnwantedQuantity { get; set; }
        /// <summary>
        /// Origianl quantity of the item to enable correct stock checking.
        /// </summary>
        public double OriginalQuantity { get; set; }
        /// <summary>
        /// Flag on whether stock check or book out should be overriden.
        /// </summary>
        public bool OverrideStockCheck { get; set; }
        /// <summary>
        /// Depot.
        /// </summary>
        public string Depot { get; set; }
        /// <summary>
        /// Flag to say whether an attempt was made to update the quantity or remove a prebcheked item.
        /// </summary>
        public bool UpdateAndRemoveItemsOnContractOption { get; set; }

        /// <summary>
        /// Parent recid of the service charge seq7 ci.
        /// </summary>
        public string ParentContItemRecId { get; set; }
        /// <summary>
        /// POD number that the item belongs to.
        /// </summary>
        public string PODNo { get; set; }
    }
}
