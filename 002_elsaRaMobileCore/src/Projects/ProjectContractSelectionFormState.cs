using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.App;
using Android.Util;

using SQLite;
using elsaRa.Mobile.AppBusinessServices.Project;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.Core.Projects
{
    /// <summary>
    /// This is the persisted state of the selection screen. Project and Items are ignored by SQLite
    /// and must be loaded or saved separately.
    /// </summary>
    public class ProjectContractSelectionFormState : ModelBase
    {
        public enum StateEnum
        {
            Initial = 1,
            /// <summary>
            /// Scenario: Stock Allowed
            ///	Start Screen is Bay
            ///	Field 1 Bay
            ///	Field 2 Project or Contract searfield.
            /// </summary>
            BaySearch = 2,
            BayProjectSearch = 3,
            /// <summary>
            /// Scenario: 
            ///	Start Screen is Project or Contract
            ///	Field 1 is Project/Contract.
            ///	Allow Stock on screen.  
            /// </summary>
            ProjectSearch = 4,
            /// <summary>
            /// Scenario: 
            ///	Project or Contract chosen
            ///  Bay mode, bay is set, field1 is project/contract, field 2 is bay on start up
            ///  Bay mode, no bay is set, field1 is project/contract, field 2 is empty
            ///  no bay mode, field 1 is project/contract, field 2 is empty
            /// </summary>
            ProjectLoaded = 5
        }
        public ProjectContractSelectionFormState()
        {
            State = StateEnum.Initial;
            Items = new List<ProjectContractSelectionFormStateItem>();
        }

        public StateEnum State { get; set; }

        /// <summary>
        /// Case-insensitive collation makes stored project numbers match regardless of scanned
        /// case.
        /// </summary>
        [Collation("nocase")]
        public string ProjNo { get; set; }

        /// <summary>
        /// Should un-dispatched bays in a project with bays be shown
        /// </summary>
        public bool ShowBays { get; set; }

        [Collation("nocase")]
        public string Bay { get; set; }

        /// <summary>
        /// Set when a bay is scanned before any project is loaded. SetBay consumes it and then
        /// clears it.
        /// </summary>
        public bool SetBayOnStart { get; set; }

        /// <summary>
        /// Not stored. Rebuilt from ProjNo when the state is ProjectLoaded.
        /// </summary>
        [Ignore]
        public Project Project { get; set; }

        [Ignore]
        public List<ProjectContractSelectionFormStateItem> Items { get; set; }
    }

    public class ProjectContractSelectionFormStateItem : ModelBase
    {
        public ProjectContractSelectionFormStateItem()
        {
        }

        /// <summary>
        /// Copies the contract and group name. The type code becomes display text through the
        /// localized strings below.
        /// </summary>
        public ProjectContractSelectionFormStateItem(ProjectGroup group)
        {
            ContNo = group.ContNo;
            GroupName = group.GroupName;

            ProjectGroupHelper projectGrpHelper = new ProjectGroupHelper(new ProjectGroupTextManager());
            TypeName = projectGrpHelper.GetTypeName(group.Type);
        }

        [Collation("nocase")]
        public string GroupName { get; set; }

        [Collation("nocase")]
        public string TypeName { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        public bool Selected { get; set; }
    }

    /// <summary>
    /// Supplies localized names for project group types to ProjectGroupHelper.
    /// </summary>
    public class ProjectGroupTextManager : IProjectGroupTextManager
    {
		public string HireEstimate()
		{
            return Strings.HireEstimate;
		}

		public string HireContract()
		{
            return Strings.HireContract;
		}

		public string SalesEstimate()
		{
            return Strings.SalesEstimate;
		}

		public string SalesOrder()
		{
            return Strings.SalesOrder;
		}
	}
}
