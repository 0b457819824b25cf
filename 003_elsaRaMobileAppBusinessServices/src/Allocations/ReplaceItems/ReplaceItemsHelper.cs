/*
 * Applies an item replacement, received as a JSON ReplaceItemsDTO, to the hire loading controller
 * and the local contract data. In live mode the server transaction runs first, and the local
 * change is applied and saved only if it succeeds. In standard mode the change is applied locally
 * at once and the DTO is queued in the controller state for later sending. The local change swaps
 * the stored ContractItem row for a new one under the new item number and recid, swaps the old
 * list line for the new one, and refreshes the summary.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using static elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ReplaceItems
{
    public class ReplaceItemsHelper
    {
        private readonly IAppServices session;
        private readonly IHireAllocationTextManager textManager;
        public ReplaceItemsHelper(IAppServices session, IHireAllocationTextManager textManager)
        {
            this.session = session ?? throw new NullReferenceException(nameof(session));
            this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
        }

        /// <summary>
        /// Parallel.Invoke returns only after the action finishes, so the caller waits for the
        /// server round trip. Offline, nothing is applied and no message is shown. Failures and
        /// exceptions are reported to the controller rather than thrown.
        /// </summary>
        public void ReplaceItemsLive(string replaceItemsDtoJson, HireLoadingController controller)
        {
            var replaceItemsDto = JsonConvert.DeserializeObject<ReplaceItemsDTO>(replaceItemsDtoJson);
            var parameters = BuildParameters(replaceItemsDto, true);

            System.Threading.Tasks.Parallel.Invoke(() =>
            {
                try
                {
                    if (session.Online)
                    {
                        var result = session.ExecuteTransaction(TransactionType.HireAllocationReplaceItems, parameters);
                        if (result.Success)
                        {
                            ReplaceItemsLocally(replaceItemsDto, controller);
                            controller.SaveState();
                        }
                        else
                            controller.RaiseShowMessage(MessageType.Warning, textManager.GetReplaceItems(), result.Details);
                    }
                }
                catch (Exception ex)
                {
                    controller.RaiseShowMessage(MessageType.Error, textManager.GetReplaceItems(), $"{textManager.GetErrorReplacingItemMessage()} {ex.Message}");
                }
            });
        }

        /// <summary>
        /// Nothing is sent to the server here. The queued DTO in State.ReplaceItems carries the
        /// replacement, and the state is saved after the local change.
        /// </summary>
        public void ReplaceItemsStandard(string replaceItemsDtoJson, HireLoadingController controller)
        {
            var replaceItemsDto = JsonConvert.DeserializeObject<ReplaceItemsDTO>(replaceItemsDtoJson);
            ReplaceItemsLocally(replaceItemsDto, controller);

            controller.State.ReplaceItems.Add(replaceItemsDto);
            controller.SaveState();
        }

        /// <summary>
        /// The container item group is sent only when the new line is a container. Otherwise an
        /// empty string is sent.
        /// </summary>
        public ReplaceItemsParameters BuildParameters(ReplaceItemsDTO replaceItemsDto, bool liveAlloc)
        {
            return new ReplaceItemsParameters
            {
                ReplaceItems = replaceItemsDto,
                Username = session.Userlicence.Username,
                ContainerItemGroup = replaceItemsDto.NewItem.IsContainer ? session.MobileSystemOptions.ContainerItemGroup : string.Empty,
                LiveAlloc = liveAlloc
            };
        }

        /// <summary>
        /// The order is contract data first, then the list line, then the summary, so the summary
        /// refresh sees the swapped line.
        /// </summary>
        private void ReplaceItemsLocally(ReplaceItemsDTO replaceItemsDto, HireLoadingController controller)
        {
            ChangeInternalContItem(replaceItemsDto);
            UpdateDetailItems(replaceItemsDto, controller);
            controller.RefreshSummaryItems();
        }

        /// <summary>
        /// If no ContractItem matches the old line's recid, nothing changes. Otherwise the
        /// replacement copies the row but takes the new item number and recid, and resets the
        /// quantities to 1 ordered and 1 picked with none on site.
        /// </summary>
        private void ChangeInternalContItem(ReplaceItemsDTO replaceItemsDto)
        {
            var current = replaceItemsDto.OldItem;
            var contItem = session.DBData.GetTable<ContractItem>().FirstOrDefault(x => x.InspRECID == current.InspRecId);
            if (contItem != null)
            {
                var newCont = new ContractItem
                {
                    Type = contItem.Type,
                    ItemNo = replaceItemsDto.NewItem.ItemNo,
                    InspRECID = replaceItemsDto.NewItem.InspRecId,
                    Active = contItem.Active,
                    AnlCode = contItem.AnlCode,
                    BCOffHire = contItem.BCOffHire,
                    Barcode = contItem.Barcode,
                    Bay = contItem.Bay,
                    ColQty = contItem.ColQty,
                    ContNo = contItem.ContNo,
                    Container = contItem.Container,
                    ContractStatus = contItem.ContractStatus,
                    DaysUnav = contItem.DaysUnav,
                    DefectChecked = contItem.DefectChecked,
                    Depot = contItem.Depot,
                    Description = contItem.Description,
                    DocDate2 = contItem.DocDate2,
                    DocDate4 = contItem.DocDate4,
                    DocDate5 = contItem.DocDate5,
                    DocNo2 = contItem.DocNo2,
                    DocNo4 = contItem.DocNo4,
                    DocNo5 = contItem.DocNo5,
                    DriverFlag = contItem.DriverFlag,
                    EmployeeFlag = contItem.EmployeeFlag,
                    EstRetDate = contItem.EstRetDate,
                    HasDefectChecks = contItem.HasDefectChecks,
                    HireDate = contItem.HireDate,
                    InspPARITEM = contItem.InspPARITEM,
                    IsResource = contItem.IsResource,
                    ItemGroupCode = contItem.ItemGroupCode,
                    ItemGroupName = contItem.ItemGroupName,
                    KitFlag = contItem.KitFlag,
                    LevelNo = contItem.LevelNo,
                    MarkedForOffHire = contItem.MarkedForOffHire,
                    Memo = contItem.Memo,
                    Meter = contItem.Meter,
                    MobileImages = contItem.MobileImages,
                    Qty = 1,
                    QtyOHNC = 0,
                    QtyOnSite = 0,
                    QtyPicked = 1,
                    Status = contItem.Status,
                    RowOrder = contItem.RowOrder,
                    SubGroup = contItem.SubGroup,
                    SubGrpDesc = contItem.SubGrpDesc,
                    SupplierRecalls = contItem.SupplierRecalls,
                    TsNo = contItem.TsNo,
                    Unique = contItem.Unique,
                    XHSupp = contItem.XHSupp
                };
                // The old row is deleted before the new one is saved, so the two rows never both
                // exist for the replaced line.
                session.DBData.Delete(contItem);
                session.DBData.Save(newCont);
            }
        }

        /// <summary>
        /// The new line is appended at the end rather than put in the old line's place. If the old
        /// line is not found, List.Remove(null) removes nothing and the new line is still added.
        /// </summary>
        private void UpdateDetailItems(ReplaceItemsDTO replaceItemsDto, HireLoadingController controller)
        {
            var item = controller.State.ListItems.FirstOrDefault(a => a.InspRecId == replaceItemsDto.OldItem.InspRecId);
            controller.State.ListItems.Remove(item);
            controller.State.ListItems.Add(replaceItemsDto.NewItem);
        }
    }
}
