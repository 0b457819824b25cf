/*
 * Declares contract lookups and the committing of added items, as a base interface and two
 * extensions. One extension adds allocation members and the other adds off-hire members. Every
 * GetContract overload returns a Contract, built either from a contract number or from a
 * ProofOfDel. A class that implements either extension must also supply every base member.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IContractHelper
{
    /// <summary>
    /// This single-argument form leaves the data source to the implementation, unlike the overload
    /// with an explicit offline flag.
    /// </summary>
    Contract GetContract(string contNo);
    Contract GetContract(string contNo, bool useOfflineData);
    Contract GetContract(ProofOfDel pod, bool useOfflineData);
    Contract GetContract(string contNo, ContractItemDataFilter filter);
    /// <summary>
    /// PODNo defaults to the string "0" when the caller does not pass one.
    /// </summary>
    void CommitAddItem(Contract contract, AddedItem item, string bay, string PODNo = "0");

    List<Contract> LoadChildContracts(Contract contract);
}

public interface IContractHelperAllocations : IContractHelper
{
    /// <summary>
    /// Here the child contracts arrive as one string, whereas GetContractForOffhire takes them as a
    /// List&lt;string&gt;.
    /// </summary>
    Contract GetContractForAllocation(string contNo, string childContracts);
    string GetGroupFilterAllocations();
    List<string> GetItemFilterParameter();
    void SetItemFilterParameter(Transaction tran);
}

public interface IContractHelperOffHire : IContractHelper
{
    /// <summary>
    /// This overload joins the inherited GetContract overloads. useparentasfilter defaults to false
    /// here and in every other member that takes it.
    /// </summary>
    Contract GetContract(string contNo, OffhireTypeEnum type, string poddocno, bool useparentasfilter = false);
    Contract GetContractFilters(string contNo, OffhireTypeEnum type, string poddocno, bool useparentasfilter = false);
    bool ItemAvailableForOffHire(ContractItem item, bool offHireNotConfirmed);
    Contract GetContractForOffhire(string contNo, List<string> childContracts, bool useparentatoffhire = false);
    Contract GetContractForItemOffhire(string contNo);
    
    /// <summary>
    /// Returns a System.Data.DataTable rather than a Contract. A bool and a separate string filter
    /// both govern the child contracts.
    /// </summary>
    System.Data.DataTable GetContractItemsForRefresh(string contNo, SearchForOrderBy searchBy, string groupFilter,
        ContractItemDataFilter filter,
        bool includeChildContracts, string childContractFilter, bool useparentasfilter = false);

    string GetGroupFilterOffHire();
    bool ChecklistsExist();
    /// <summary>
    /// The online and offline variants share one signature, so the caller chooses the source by the
    /// method it calls.
    /// </summary>
    List<PODFormStateChecklist> SearchforCollectionChecklistsOnline(long podNo, string contNo, string itemNo, bool isXHire);
    List<PODFormStateChecklist> SearchforCollectionChecklistsOffline(long podNo, string contNo, string itemNo, bool isXHire);
}
