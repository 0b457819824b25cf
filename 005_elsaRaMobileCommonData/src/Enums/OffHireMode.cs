namespace elsaRa.Mobile.CommonData.Enums
{
    /// <summary>
    /// The off-hire a journey step raises, passed to the contract off-hire screen as its
    /// DocumentType, which reads it as an OffhireTypeEnum: a collection, an off-hire request
    /// taken to the depot (the hire ends), or an unauthorised off-hire (a plain contract off-hire).
    /// </summary>
    public enum OffHireMode
    {
        COLLECTION = OffhireTypeEnum.Collection,
        DELETEHIRE = OffhireTypeEnum.OffHire,
        UNAUTH = OffhireTypeEnum.Contract
    }
}
