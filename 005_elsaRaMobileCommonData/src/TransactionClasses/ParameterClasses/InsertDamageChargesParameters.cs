using System;
using System.Collections.Generic;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

/// <summary>
/// Damage charge line to insert, optionally coming from an off-hire and carrying images.
/// </summary>
public class InsertDamageChargesParameters
{
    public string InternalID { get; set; }
    public string Key { get; set; }
    public string Acct { get; set; }
    public string AcctName { get; set; }
    public string Code { get; set; }
    public string ContNo { get; set; }
    public DateTime Date { get; set; }
    public string Depot { get; set; }
    public string ItemNumber { get; set; }
    public string IntMemo { get; set; }
    public string Memo { get; set; }
    public bool Misc { get; set; }
    public string Name { get; set; }
    public string ParId { get; set; }
    /// <summary>
    /// A decimal value, so fractional quantities can be sent.
    /// </summary>
    public decimal Quantity { get; set; }
    public bool ReadyForInv { get; set; }
    /// <summary>
    /// Set when the charge comes from an off-hire. OHInfoMobileRecid links it to that off-hire.
    /// </summary>
    public bool FromOffHire { get; set; }
    public string OHInfoMobileRecid { get; set; }
    public string SplitID { get; set; }
    public string CIRecId { get; set; }

    /// <summary>
    ///     So, the contract item rec id is essentially the foreign key for the charge lines of the appropriate contract the
    ///     current contract item belongs to.
    ///     When performing the items replaced feature in the web, the jobitem rec id that is linked to the item, are recycled
    ///     as the parent job item rec id for the two DamageHistory entities therein created.
    ///     The intent behind this configuration is that the damage rec id of the damage history records can become the
    ///     foreign key for the image references parsed on the web.
    ///     Such that the image references therein of the image reference table in question is connected to the appropriate
    ///     damage history.
    ///     A damage history rec id is added to the table in order to know which damage history rec id the image namely is
    ///     associated with.
    ///     Previous to this version, the image(s) were indistinctly linked to the first job item rec which was discovered
    ///     associated with an item.
    ///     The mobile application in the did not perform its damage investigation by job item rec id, consequently the context
    ///     relating such jobitem rec ids were ambiguous.
    ///     By performing it by job item rec ids now and migrating it to the image reference entity, removes this ambiguity and
    ///     simultaneously links the image to the appropriate entity.
    /// </summary>
    public string JIRecId { get; set; } = string.Empty;

    /// <summary>
    ///     A collection of bytes representing the bytes of an image through the array of bytes.
    ///     This is used when defects are made against item numbers in the item off hire part.
    /// </summary>
    public List<byte[]> Images { get; set; } = new();
}
