/*
 * Drives an email recipient form and turns the user's choices into a SendEmail transaction.
 * Initialize loads the persisted form state and seeds entries from the constructor's address
 * string only while that state is still Initial. AddAddress and SelectItem edit the entries and
 * raise FormStateChanged, and SaveState writes the state back. SendEmail stops with an error when
 * nothing is selected. Otherwise it builds a transaction from session values plus the subclass
 * hook, stores or hands it off, then resets the form.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SQLite;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using Strings = elsaRa.Mobile.Common.Resources.Strings;

namespace elsaRa.Mobile.Core.Email
{
	public class SendEmailFormState : ModelBase
	{
		public enum StateEnum
		{
		    Initial,
			Loaded
		}

		/// <summary>
		/// The nocase collation makes SQLite compare the typed address case-insensitively.
		/// </summary>
		[Collation("nocase")]
		public string Email { get; set; }
		
		/// <summary>
		/// Ignored by the SQLite mapping, so the entries are not a column of this row.
		/// </summary>
		[Ignore]
		public List<SendEmailFormStateEntry> Entries { get; set; }

		public StateEnum State { get; set; }

		/// <summary>
		/// Starts with an empty list so that Add calls on a new state never meet a null list.
		/// </summary>
		public SendEmailFormState()
		{
			Entries = new List<SendEmailFormStateEntry>();
		}
	}
	
	public class SendEmailFormStateEntry : ModelBase
	{
		[Collation("nocase")]
		public string Address { get; set; }
		public bool ReadOnly { get; set; }
		public bool Selected { get; set; }
	}

	public abstract class SendEmailController : IController
	{
		public event EventHandler FormStateChanged;
		public event EventHandler<ShowMessageEventArgs> ShowMessage;
		public event EventHandler SkipRequested;
		public event EventHandler ReturnToMultiContracts;
		
		public SendEmailFormState State { get; private set; }
		
		public Session Session { get; set; }

		public bool FromInspection { get; set; }

		public bool DelayEmailTransaction { get; set; }
		public string SerializedDataKey { get; set; }

		protected string address1;
		protected EmailType emailType;
		
		public SendEmailController(Session session, string address1, EmailType emailType)
		{
			this.Session = session;
			this.address1 = address1;
			this.emailType = emailType;
		}

		public void Initialize()
		{
			State = Session.DBApp.LoadSingle<SendEmailFormState>();
			// A new SendEmailFormState defaults to Initial, the enum's first value, so seeding
			// runs for a fresh state and is skipped once State is Loaded.
			if (State.State == SendEmailFormState.StateEnum.Initial)
			{
				DoIntialSetup();
			}
		}

		public void SaveState()
		{
			Session.DBApp.FlushSingle<SendEmailFormState>(State);
		}
		
		public void RaiseFormStateChanged()
		{
			FormStateChanged?.Invoke(this, new EventArgs());
		}
		
		public void Reset()
		{
			// Drops all entries and typed text; the replacement starts in Initial and is not saved
			// here.
			State = new SendEmailFormState();
			RaiseFormStateChanged();
		}

		public void SelectItem(string key, bool isChecked)
		{
			// Matches on Key, not Address; an unknown key changes nothing and raises no event.
			var item = State.Entries.FirstOrDefault(x => x.Key == key);
			if (item != null)
			{
				item.Selected = isChecked;
		        RaiseFormStateChanged();
			}
		}

		public virtual bool SendEmail()
		{
			if (!State.Entries.Any(x => x.Selected))
			{
				string message = Strings.NoItemsSelected;
				RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Error, string.Empty, message);
				return false;
			}

			// Delayed sends are stored under SerializedDataKey instead of being handed to the
			// session now.
			if (DelayEmailTransaction)
			{
				SerializeTransaction();
			}
			else
			{
				PassTransactionToProcessor();
			}

			// Clears the form only after the transaction was stored; the early return above leaves
			// it untouched.
			Reset();

			return true;
		}

		public void AddAddress()
		{
			if (!ValidateAddress(State.Email))
			{
				return;
			}

			var item = new SendEmailFormStateEntry
			{
				Address = State.Email,
				ReadOnly = false,
				Selected = true
			};

			State.Entries.Add(item);
			// Clearing the input readies it for the next address; the new entry is pre-selected.
			State.Email = string.Empty;
			RaiseFormStateChanged();
		}

		public void SkipEmail()
		{
			SkipRequested?.Invoke(this, EventArgs.Empty);
		}

		void DoIntialSetup()
		{
			if (!string.IsNullOrEmpty(address1))
			{
				if (address1.Contains(";"))
				{
					var split = address1.Split(';').ToList();
					foreach (string address in split)
					{
						var item = new SendEmailFormStateEntry
						{
							Address = address,
							ReadOnly = false,
							Selected = true
						};

						State.Entries.Add(item);
					}
				}
				else
				{
					var item = new SendEmailFormStateEntry
					{
						Address = address1,
						ReadOnly = false,
						Selected = true
					};

					State.Entries.Add(item);
				}
			}
		}

		protected void RaiseShowMessage(ShowMessageEventArgsBase.MessageType type, string title, string message)
		{
			ShowMessage?.Invoke(this, new ShowMessageEventArgs(type, title, message));
		}
		
		bool ValidateAddress(string address)
		{
			// Only checks that the text is non-empty and contains '@'; on failure the user sees a
			// required-address message.
			if (string.IsNullOrEmpty(address) || !address.Contains("@"))
			{
				string message = string.Format(Strings.EntityRequired, Strings.Address);
				RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Error, string.Empty, message);
				return false;
			}

			return true;
		}

		protected virtual void PassTransactionToProcessor()
		{
			Transaction transaction = BuildTransaction();
			Session.SaveTransaction(transaction);
		}

		protected virtual void SerializeTransaction()
		{
			Transaction transaction = BuildTransaction();
			var serializedData = SerializedData.GetAData<Transaction>(SerializedDataKey, transaction);
			Session.DBApp.Save(serializedData);
		}

		/// <summary>
		/// Shared parameters go in first and the subclass hook last, so each email type extends the
		/// same base set.
		/// </summary>
		Transaction BuildTransaction()
		{
			var tran = new Transaction(TransactionType.SendEmail);
			tran.Parameters.Add(ParameterType.EmailType, (int)emailType);
			tran.Parameters.Add(ParameterType.Email, GetEmailAddresses());
			tran.Parameters.Add(ParameterType.Depot, Session.Depot);
			tran.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
			AddReportSpecificParametersToTransaction(tran);
			return tran;
		}

		string GetEmailAddresses()
		{
			var list = State.Entries.Where(x => x.Selected).Select(x => x.Address);
			// Selected entries a and c become "a; c", the text the Email parameter carries.
			return string.Join("; ", list);
		}

        protected abstract void AddReportSpecificParametersToTransaction(Transaction tran);
	}

}
