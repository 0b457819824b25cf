/*
 * Starts job creation for a new customer stock item. The constructor requires a customer code and
 * name and stores the callback. Save builds a creation parameter and a StockItemJobCreation that
 * share one generated record id. It then serialises the item to JSON and hands it to the callback,
 * which has the shape StockCreationJobController deserialises. Nothing is stored here.
 */
using Newtonsoft.Json;
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Utilities;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation
{
	public class StockCreationController : CreationControllerBase
	{
		private readonly Action<string> triggerJobCreationActivity;
		private string customerName;

		public StockCreationController(IAppServices activitySession, string code, string customerName, Action<string> triggerJobCreationActivity) : base(activitySession)
		{
			if (string.IsNullOrWhiteSpace(code)) { throw new ArgumentException("Value cannot be null or whitespace.", nameof(code)); }
			Code = code;
			if (string.IsNullOrWhiteSpace(customerName)) { throw new ArgumentException("Value cannot be null or whitespace.", nameof(customerName)); }
			this.customerName = customerName;
			this.triggerJobCreationActivity = triggerJobCreationActivity ?? throw new ArgumentNullException(nameof(triggerJobCreationActivity));
		}

		public override void Save()
		{
			// The same recId goes into both the creation parameter and the item, so the two refer
			// to the same new record.
			string recId = Support.GetDummyRecId(ElsaRaProductVersionEnum.INSPECT);
			CommonData.TransactionClasses.ParameterClasses.CompleteWorkshopJobParameters.StockItemCreation scParameter = BuildParameter(recId);
			var itemDetails = new StockItemJobCreation()
			{
				ItemNo = BuildItemNumber(),
				SerialNo = SerialNumber,
				CustomerCode = Code,
				CustomerName = customerName,
				Description = Description,
				Type = CommonData.Enums.StockItemEnums.ItemType.CU,
				Unique = 1,
				StockCreationParameter = scParameter,
				RecId = recId
			};
			var itemJSON = JsonConvert.SerializeObject(itemDetails);
			triggerJobCreationActivity(itemJSON);
		}
	}
}
