/*
 * MVVM Light view-model state shared by the stock-creation controllers. The SerialNumber setter
 * asks the subclass's UpdatesItemNumber rule whether the typed serial should also replace
 * EditableItemNumber. That replacement keeps AllowSave current, because AllowSave is recomputed
 * every time the item number is set. The item-number length budget is derived from Code, so Code
 * must be set before the item number is built.
 */
using GalaSoft.MvvmLight;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation
{
	abstract public class CreationControllerBaseBindings : ViewModelBase
	{
		/// <summary>
		/// Total length of the composed item number "code - number".
		/// </summary>
		private const int MaxItemNumberFieldSize = 20;
		/// <summary>
		/// Matches the length of the " - " separator that BuildItemNumber puts between the code and
		/// the number.
		/// </summary>
		private const int ItemNumberFormat = 3;

		private string code;
		private string serialNumber;
		private string editableItemNumber;
		private string description;
		private bool allowSave;

		abstract protected bool UpdatesItemNumber(string input);

		public string Code
		{
			get
			{
				return code;
			}

			set
			{
				code = value;
				RaisePropertyChanged(() => Code);
			}
		}

		public string SerialNumber
		{
			get
			{
				return serialNumber;
			}

			set
			{
				serialNumber = value;

				// The rule sees the previous EditableItemNumber, so typing a serial extends the
				// item number only while the item number is still a prefix of the serial. The
				// SerialNumber setter raises no change notification of its own.
				if (UpdatesItemNumber(value))
				{
					EditableItemNumber = value;
				}
			}
		}

		public string EditableItemNumber
		{
			get
			{
				return editableItemNumber;
			}

			set
			{
				editableItemNumber = value;
				RaisePropertyChanged(() => EditableItemNumber);
				// Whitespace-only text still enables saving; null or empty text disables it.
				AllowSave = editableItemNumber != null && editableItemNumber.Any();
			}
		}

		/// <summary>
		/// Can go negative when the code is over 17 characters; BuildItemNumber then keeps only the code.
		/// </summary>
		public int ItemNoMaxLength => MaxItemNumberFieldSize - (Code?.Length ?? 0) - ItemNumberFormat;

		public string Description
		{
			get
			{
				return description;
			}

			set
			{
				description = value;
				RaisePropertyChanged(() => Description);
			}
		}

		public bool AllowSave
		{
			get
			{
				return allowSave;
			}

			set
			{
				allowSave = value;
				RaisePropertyChanged(() => AllowSave);
			}
		}
	}
}
