/*
 * Holds a ReplaceItemsDTO with the container item group, a username and a LiveAlloc flag for an
 * item replacement.
 */
using elsaRa.Mobile.CommonData.Models;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class ReplaceItemsParameters
{
    public ReplaceItemsDTO ReplaceItems { get; set; }
    public string ContainerItemGroup { get; set; }
    public string Username { get; set; }
    public bool LiveAlloc { get; set; }
}
