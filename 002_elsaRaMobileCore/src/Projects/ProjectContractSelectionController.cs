/*
 * Backs the screen where the user picks project groups (or equipment-list contracts) by project
 * search or by bay. The session's product type sets the title, the naming and whether more than
 * one item may be selected. SetState picks the starting mode from the bay option and the target
 * activity. The search methods fill State.Items from the project's groups and mark the contracts
 * already on a bay. SetBay later queues one bay transaction for each selected contract. Results
 * reach the UI through FormStateChanged, error messages and a request to open the advanced project
 * search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;
using elsaRa.Mobile.AppBusinessServices.Project;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;


namespace elsaRa.Mobile.Core.Projects
{
    public class ProjectContractSelectionController
    {
        private Session session;
        private ProjectGroupFilterEnum filter;
        private MenuItemType targetActivityType;
        private ProjectHelper projectHelper;
        private BayHelper bayHelper;

        public event EventHandler FormStateChanged;

        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchProject;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public ProjectContractSelectionFormState State { get; private set; }

        public bool AllowMultiSelect { get; private set; }

        public string Title { get; set; }

        public string ProjectNomenclature { get; set; }

        public ProjectContractSelectionController(Session session, ProjectGroupFilterEnum filter, MenuItemType targetActivityType)
        {
            this.session = session;
            this.filter = filter;
            this.targetActivityType = targetActivityType;

            projectHelper = new elsaRa.Mobile.Core.Helpers.ProjectHelper(session);
            bayHelper = new BayHelper(session);

            // UnitHire works with single project groups; every other product works with equipment
            // lists and allows several to be selected.
            if (this.session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.UnitHire)
            {
                this.Title = Strings.ProjectGroupSelection;
                this.ProjectNomenclature = Strings.ProjectGroup;
                this.AllowMultiSelect = false;
            }
            else
            {
                this.Title = Strings.EquipmentListSelection;
                this.ProjectNomenclature = Strings.EquipmentList;
                this.AllowMultiSelect = true;
            }
        }

        public void Initialize()
        {
            this.State = this.session.DBApp.LoadSingle<ProjectContractSelectionFormState>();
            
            // Items are not part of the single stored state record, so they are loaded separately,
            // as SaveState flushes them separately.
            this.State.Items = this.session.DBApp.LoadAll<ProjectContractSelectionFormStateItem>();
            
            // The project is fetched again only when one was loaded before, using the saved
            // ProjNo.
            if (this.State.State == ProjectContractSelectionFormState.StateEnum.ProjectLoaded)
            {
                this.State.Project = projectHelper.GetProject(this.State.ProjNo, true);
            }
        }
        
        public void SaveState()
        {
            this.session.DBApp.FlushSingle<ProjectContractSelectionFormState>(this.State);
            this.session.DBApp.Flush<ProjectContractSelectionFormStateItem>(this.State.Items);
        }

        public void RaiseFormStateChanged()
        {
            if (this.FormStateChanged != null)
            {
                this.FormStateChanged(this, new EventArgs());
            }
        }

        public void Reset()
        {
            // The state constructor resets the mode to Initial with an empty item list, so
            // SetState can choose the mode again.
            this.State = new ProjectContractSelectionFormState();
            this.RaiseFormStateChanged();
        }
        
        public bool SearchForProject(string searchText)
        {
            bool projectFound = false;
            
            // Empty text skips the lookup and the state-changed event, and goes straight to the
            // advanced search request.
            if (!string.IsNullOrEmpty(searchText))
            {
                this.State.Project = projectHelper.GetProject(searchText, false);
                
                // The item list is replaced before the result is checked, so a failed search
                // leaves no items. On a hit, each project group becomes one unselected item.
                this.State.Items = new List<ProjectContractSelectionFormStateItem>();

                if (this.State.Project != null)
                {
                    projectFound = true;
                    this.State.State = ProjectContractSelectionFormState.StateEnum.ProjectLoaded;
                    this.State.ProjNo = this.State.Project.ProjectNo;

                    foreach (ProjectGroup item in this.State.Project.Groups)
                    {
                        State.Items.Add(new ProjectContractSelectionFormStateItem(item));
                    }
                }

                RaiseFormStateChanged();
            }
            
            if (!projectFound)
            {
                RaiseShowAdvancedSearchProject(searchText);
            }
            
            return projectFound;
        }

        public bool SearchForBay(string searchText)
        {
            bool bayFound = false;

            // A bay that is not found still raises FormStateChanged, and the method returns false.
            Bay bayModel = bayHelper.GetBay(searchText);
            if (bayModel != null)
            {
                bayFound = true;

                this.State.Bay = bayModel.Code;

                if (bayModel.BayContracts.Count > 0)
                {
                    // If any contract on the bay fails CheckBayStatus, the bay is reported as in
                    // use, naming the first contract, and the bay code is cleared.
                    if (bayModel.BayContracts.Any(a => !CheckBayStatus(a)))
                    {
                        string message = string.Format(Strings.BayIsInUse, bayModel.BayContracts[0].ContNo);

                        RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgs.MessageType.Error, string.Empty, message));
                        this.State.Bay = String.Empty;
                    }
                    else
                    {
                        this.State.State = ProjectContractSelectionFormState.StateEnum.ProjectSearch;

                        //Get the project no of the first contract on the bay
                        BayContract bayContract = bayModel.BayContracts[0];

                        // The project number comes from the bay's first contract: its parent
                        // contract if one is set, otherwise the contract itself. SearchForProject
                        // then raises its own events.
                        string projNo = string.IsNullOrEmpty(bayContract.ParentContNo) ? bayContract.ContNo : bayContract.ParentContNo;

                        this.SearchForProject(projNo);
                    }
                }
                else
                {
                    this.State.State = ProjectContractSelectionFormState.StateEnum.ProjectSearch;
                }

                // Any loaded project, whether found just now or earlier, gets its items that match
                // the bay's contracts ticked. Without a project, SetBayOnStart is set so SetBay
                // runs later.
                if (this.State.Project != null)
                {
                    //Mark all contracts that are on the bay as selected
                    foreach (BayContract bayContract in bayModel.BayContracts)
                    {
                        ProjectContractSelectionFormStateItem item = this.State.Items.FirstOrDefault(x => x.ContNo == bayContract.ContNo);
                        if (item != null)
                        {
                            item.Selected = true;
                        }
                    }
                }
                else
                {
                    this.State.SetBayOnStart = true;
                }
            }

            RaiseFormStateChanged();

            return bayFound;
        }

        public bool SearchForBaySingleContract(string searchText)
        {
            // Unlike SearchForBay, this returns true whenever the bay exists. It also appends
            // items to the current list without replacing it.
            Bay bayModel = bayHelper.GetBay(searchText);
            if (bayModel == null)
            {
                return false;
            }

            State.Bay = bayModel.Code;

            if (bayModel.BayContracts.Count > 0)
            {
                if (bayModel.BayContracts.Any(a => !CheckBayStatus(a)))
                {
                    string message = string.Format(Strings.BayIsInUse, bayModel.BayContracts[0].ContNo);

                    RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgs.MessageType.Error, string.Empty, message));
                    State.Bay = String.Empty;
                }
                else
                {
                    State.State = ProjectContractSelectionFormState.StateEnum.ProjectSearch;

                    //Get the project no of the first contract on the bay
                    BayContract bayContract = bayModel.BayContracts[0];

                    string projNo = string.IsNullOrEmpty(bayContract.ParentContNo) ? bayContract.ContNo : bayContract.ParentContNo;

                    Project project = projectHelper.GetProject(projNo, false);
                    if (project != null)
                    {
                        // Only groups whose contract is actually on the bay are added, matched
                        // through a set of the bay's contract numbers.
                        HashSet<string> bayContNos = new HashSet<string>(bayModel.BayContracts.Select(a => a.ContNo));

                        var bayContractsFilteredByProjectGroups = project.Groups
                            .Where(a => bayContNos.Contains(a.ContNo));

                        foreach (var item in bayContractsFilteredByProjectGroups)
                        {
                                State.Items.Add(new ProjectContractSelectionFormStateItem(item));
                        }
                    }
                }
            }
            else
            {
                State.State = ProjectContractSelectionFormState.StateEnum.ProjectSearch;
            }
            
            // State.Project is not assigned in this method, so the flag depends on whether an
            // earlier search loaded a project.
            if (State.Project == null)
            {
                State.SetBayOnStart = true;
            }

            RaiseFormStateChanged();

            return true;
        }

        public void SelectAll()
        {
            this.State.Items.ForEach(x => x.Selected = true);
            this.RaiseFormStateChanged();
        }

        public void SelectItem(string key, bool isChecked)
        {
            // An unknown key changes nothing and raises no event.
            ProjectContractSelectionFormStateItem item = this.State.Items.FirstOrDefault(x => x.Key == key);
            if (item != null)
            {
                item.Selected = isChecked;
                this.RaiseFormStateChanged();
            }
        }

        public void SetBay()
        {
            // The flag is cleared before the loop, so a second call does nothing until a search
            // sets it again.
            if (this.State.SetBayOnStart)
            {
                this.State.SetBayOnStart = false;
                
                foreach (ProjectContractSelectionFormStateItem item in this.State.Items.Where(x => x.Selected))
                {
                    Transaction bayTransaction = new Transaction(TransactionType.SetBayForContract);
                    bayTransaction.Parameters.Add(ParameterType.BayNumber, this.State.Bay);
                    bayTransaction.Parameters.Add(ParameterType.ContNo, item.ContNo);
                    
                    // KitOutContract is 1 for the quick-out-from-bay activity and 0 for any other.
                    if (this.targetActivityType == MenuItemType.QuickOutFromBay)
                    {
                        bayTransaction.Parameters.Add(ParameterType.KitOutContract, 1);
                    }
                    else
                    {
                        bayTransaction.Parameters.Add(ParameterType.KitOutContract, 0);
                    }

                    this.session.SaveTransaction(bayTransaction);
                }
            }
        }

        #region Private methods

        private void RaiseShowAdvancedSearchProject(string searchText)
        {
            if (this.ShowAdvancedSearchProject != null)
            {
                ShowAdvancedStockItemSearchEventArgs args = new ShowAdvancedStockItemSearchEventArgs();
                args.SearchText = searchText;
                this.ShowAdvancedSearchProject(this, args);
            }
        }

        private void AddNoProjectItem()
        {
            // The placeholder row has an empty contract number and type. It is labelled "no
            // project" for UnitHire and "single contract search" for other products.
            ProjectContractSelectionFormStateItem item = new ProjectContractSelectionFormStateItem();

            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.UnitHire)
            {
                item.GroupName = Strings.NoProject;
            }
            else
            {
                item.GroupName = Strings.SingleContractSearch;
            }
            
            item.TypeName = String.Empty;
            item.ContNo = String.Empty;

            State.Items.Add(item);
        }

        private bool CheckBayStatus(BayContract bayContract)
        {
            bool result = false;

            // A bay contract counts as usable only when it is on site for a manual bay check-out,
            // or incoming for a quick-out from bay. Every other pairing makes the bay "in use".
            if (bayContract.Status == BayContract.BayContractStatusEnum.Onsite && this.targetActivityType == MenuItemType.ManBayCheckOut)
            {
                result = true;
            }
            else if (bayContract.Status == BayContract.BayContractStatusEnum.Incoming && this.targetActivityType == MenuItemType.QuickOutFromBay)
            {
                result = true;
            }

            return result;
        }

        private void RaiseShowMessage(ShowMessageEventArgs args)
        {
            if (this.ShowMessage != null)
            {
                this.ShowMessage(this, args);
            }
        }

        #endregion

        #region State

        public void SetState()
        {
            // The mode is chosen only once, while the state is still Initial, so a restored state
            // keeps its mode.
            if (State.State != ProjectContractSelectionFormState.StateEnum.Initial)
                return;

            // With bays in use, a manual bay check-out starts on the bay search and other
            // activities start on the combined bay and project search. Without bays, the screen
            // starts on project search.
            if (this.session.MobileSystemOptions.UseBays)
            {
                State.ShowBays = true;
                
                if (this.targetActivityType == MenuItemType.ManBayCheckOut)
                {
                    State.State = ProjectContractSelectionFormState.StateEnum.BaySearch;
                }
                else
                {
                    State.State = ProjectContractSelectionFormState.StateEnum.BayProjectSearch;
                }
            }
            else
            {
                State.State = ProjectContractSelectionFormState.StateEnum.ProjectSearch;
            }

            // The placeholder row is added only without bays and only to an empty list, so it is
            // not duplicated.
            if (!State.Items.Any() && !this.session.MobileSystemOptions.UseBays)
            {
                this.AddNoProjectItem();
            }
        }

        #endregion
    }
}
