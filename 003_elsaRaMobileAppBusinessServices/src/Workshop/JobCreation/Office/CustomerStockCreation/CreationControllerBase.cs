/*
 * Abstract base for controllers that gather a customer stock item's code, serial number, item
 * number and description, and then hand them on when saved. It keeps the session and builds the
 * stock-item creation parameter from the current bound values. It also composes the final item
 * number, which both subclasses' Save methods use. Subclasses supply Save and inherit the
 * item-number tracking rule.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation
{
	abstract public class CreationControllerBase :
		CreationControllerBaseBindings
	{
		protected IAppServices session;

		protected CreationControllerBase(IAppServices activitySession)
		{
			session = activitySession ?? throw new ArgumentNullException(nameof(activitySession));
		}

		abstract public void Save();

		/// <summary>
		/// Copies the current bound values into a creation parameter. Depot comes from the session
		/// rather than from user input.
		/// </summary>
		protected CompleteWorkshopJobParameters.StockItemCreation BuildParameter(string recId)
		{
			return new CompleteWorkshopJobParameters.StockItemCreation
			{
				RecId = recId,
				CustomerCode = Code,
				EditableItemNumber = EditableItemNumber,
				ItemNumber = BuildItemNumber(),
				SerialNumber = SerialNumber,
				Description = Description,
				Depot = session.Depot
			};
		}

		/// <summary>
		/// Decides whether a new serial number should also overwrite the item number. It does so
		/// only when the item number is blank or the serial begins with the current item number.
		/// Example: with item number "AB12", serial "AB123" follows through, but "XY9" leaves the
		/// item number alone.
		/// </summary>
		override protected bool UpdatesItemNumber(string input)
		{
			if (string.IsNullOrWhiteSpace(EditableItemNumber)) { return true; }
			if (input == null || input.Length < EditableItemNumber.Length) { return false; }
			return input.Substring(0, EditableItemNumber.Length) == EditableItemNumber;
		}

		/// <summary>
		/// Expects EditableItemNumber to be non-null. The clamp keeps a negative ItemNoMaxLength
		/// from breaking Substring. Example: code "CUST01" gives 20-6-3=11, so "ABCDEFGHIJKLMN"
		/// becomes "CUST01 - ABCDEFGHIJK", which is 20 characters.
		/// </summary>
		protected string BuildItemNumber()
		{
			string itemNoExceptCode = EditableItemNumber.Substring(0, Math.Min(Math.Max(0, ItemNoMaxLength), EditableItemNumber.Length));
			return $"{Code} - {itemNoExceptCode}";
		}
	}
}
