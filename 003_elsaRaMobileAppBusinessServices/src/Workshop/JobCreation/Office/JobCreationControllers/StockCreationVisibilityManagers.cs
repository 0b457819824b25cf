/*
 * Strategy objects that set a job-creation controller's visibility and enable flags when the job
 * type changes, and that decide whether Start is allowed. The base rule requires a valid account
 * and test code. The customer-stock variant uses a fixed layout. The own-stock variant switches on
 * JobTypePip and JobTypeHireIn and on contract facts recorded on it, and adds period and contract
 * checks to the Start decision.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers
{
	public abstract class VisibilityManagerBase
	{
		protected readonly JobCreationControllerBase controller;
		abstract public void SetVisibilityOnTypeChange(WorkshopJobType newType);

		public VisibilityManagerBase(JobCreationControllerBase controller)
		{
			this.controller = controller ?? throw new ArgumentNullException(nameof(controller));
		}

		/// <summary>
		/// Called from each validity setter on the controller.
		/// </summary>
		public virtual bool IsStartEnabled()
		{
			return controller.IsAccountValid && controller.IsTestCodeValid;
		}
	}

	public class CustomerStockVisibilityManager : VisibilityManagerBase
	{
		public CustomerStockVisibilityManager(JobCreationControllerBase parent) :
			base(parent)
		{}

		override public void SetVisibilityOnTypeChange(WorkshopJobType newType)
		{
			controller.ServicePeriodVisible = false;
			controller.TestVisible = true;
			controller.AccountEnable = false;
			controller.ContractVisible = false;
			// Setting this through the controller property also recomputes StartEnabled.
			controller.IsAccountValid = true;
		}
	}

	public class OwnStockVisibilityManager : VisibilityManagerBase
	{
		private const decimal JobTypePip = 1;
		private const decimal JobTypeHireIn = 3;

		private bool itemOnContract = false;
		private bool itemOnMultipleContracts = false;

		public OwnStockVisibilityManager(JobCreationControllerBase parent) :
			base(parent)
		{ }

		override public void SetVisibilityOnTypeChange(WorkshopJobType newType)
		{
			controller.ServicePeriodVisible = newType.Type == JobTypePip;
			controller.TestVisible = true;
			controller.AccountEnable = newType.Type != JobTypeHireIn;
			// The contract flags are read only when the type changes. Recording a contract later
			// has no effect until the next type change.
			controller.ContractVisible = (newType.Type == JobTypeHireIn) && itemOnContract;
			controller.ContractEnabled = (newType.Type == JobTypeHireIn) && itemOnMultipleContracts;
		}

		public override bool IsStartEnabled()
		{
			if (!base.IsStartEnabled())
			{
				return false;
			}

			// With no type selected, Start stays disabled. The JobTypePip type also needs a valid
			// service period, and JobTypeHireIn a valid contract.
			if (controller.SelectedJobType == null ||
				(controller.SelectedJobType.Type == JobTypePip && !controller.IsServicePeriodValid) ||
				(controller.SelectedJobType.Type == JobTypeHireIn && !controller.IsContractValid))
			{
				return false;
			}

			return true;
		}

		public void RecordStockItemOnContract()
		{
			itemOnContract = true;
		}

		/// <summary>
		/// Being on several contracts also implies being on a contract, so both flags are set.
		/// </summary>
		public void RecordStockItemOnMultipleContracts()
		{
			itemOnContract = true;
			itemOnMultipleContracts = true;
		}
	}
}
