namespace elsaRa.Mobile.AppBusinessServices.Utils
{
    /// <summary>
    /// What an off-hire contract action transaction does to the action it names.
    /// </summary>
    public enum ContractActionsActionType
    {
        Update
    }

    /// <summary>
    /// The stage an off-hire action has reached; damage images are sent while the action is
    /// still incomplete.
    /// </summary>
    public enum OffhireActionStatusType
    {
        IncompleteDamageImage
    }
}
