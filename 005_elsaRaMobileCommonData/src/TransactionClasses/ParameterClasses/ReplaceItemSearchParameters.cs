namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

/// <summary>
/// Base class that carries the current item record id for the replace item searches.
/// </summary>
public class ReplaceItemSearchParametersBase
    //Needed because of the way the webservices handle POST requests... We need to make the following inherit form this class for replacedbu& replacefrom item searches (both Different item numbers, so specified in the methods in the CommonDataSource)...
{
    public string CurrentItemRecId { get; set; }
}

/// <summary>
/// Adds the searched item number to the base record id.
/// </summary>
public class ReplaceItemSearchParameters : ReplaceItemSearchParametersBase
{
    public string ItemNumber { get; set; }
}
