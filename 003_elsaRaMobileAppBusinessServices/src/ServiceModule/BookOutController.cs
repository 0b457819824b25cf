/*
 * Drives a screen that books a stock item out of service. SearchForItem looks up a service record
 * for the depot and LoadItem copies it into the persisted BookOutFormState, setting which fields
 * are enabled. Validate checks the entered values and raises one HandleValidationResult per call.
 * BookoutItem queues a take-out-of-service transaction, deletes the local record, saves the
 * signature and image actions, and then resets the form. State and the supplier recall list are
 * written by SaveState and reloaded by Initialize, so Initialize must run before State is read.
 * BookoutItem does not call Validate itself, so the caller has to run it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using static elsaRa.Mobile.AppBusinessServices.Helpers.SignatureActionHelper;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
	/// <summary>
	/// Implements IItemSearch through SearchForItem; session and SupplierRecalls are assigned here
	/// but declared in the base class.
	/// </summary>
	public class BookOutController : SupplierRecallCompletionControllerBase, IItemSearch
	{
		protected readonly IServiceHelper serviceHelper;
		private readonly ITestHelper testHelper;
		protected IBookOutTextManager textManager;
		IImageLoader imageLoader;

		/// <summary>
		/// session is stored without a null check, while each of the other four dependencies throws
		/// ArgumentNullException when null.
		/// </summary>
		public BookOutController(IAppServices session, IImageLoader imageLoader, IServiceHelper serviceHelper,
			IBookOutTextManager textManager, ITestHelper testHelper)
		{
			this.session = session;
			this.serviceHelper = serviceHelper ?? throw new ArgumentNullException(nameof(serviceHelper));
			this.imageLoader = imageLoader ?? throw new ArgumentNullException(nameof(imageLoader));
			this.testHelper = testHelper ?? throw new ArgumentNullException(nameof(testHelper));
			this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
		}

		public event EventHandler FormStateChanged;
		public event EventHandler FinishActivity;
		public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
		public event EventHandler<ValidationResultEventArgs> HandleValidationResult;
		public event EventHandler<ShowMessageEventArgs> ShowMessage;
		public event EventHandler<ItemOtherDepotContinueQuestionEventArgs> ShowItemOtherDepotQuestion;

		/// <summary>
		/// Holds all screen data and is replaced wholesale by Reset, so references to an earlier
		/// State go stale after a book out.
		/// </summary>
		public BookOutFormState State { get; set; }
		public string ItemNumber { get; set; }
		public string HistoryRecId { get; set; }
		/// <summary>
		/// Used for exactly one lookup: SearchForItem passes it to the service helper and then
		/// clears it.
		/// </summary>
		public string SearchHistoryRecId { get; set; }
		/// <summary>
		/// Not changed in this class; it is copied as given into the take-out-of-service
		/// parameters.
		/// </summary>
		public bool BookOutFail { get; set; }

		#region Public Core Functions
		/// <summary>
		/// Any exception restores a blank state, for example a null loaded state or a stored record
		/// id whose record is gone (First throws); SupplierRecalls is left as it was in that case.
		/// </summary>
		public void Initialize()
		{
			try
			{
				State = session.DBApp.LoadSingle<BookOutFormState>();

				if (State.ServiceRecordRecId != null)
				{
					// Load the records from the datastore to ensure the current values are loaded
					State.ServiceRecord = session.DBData.GetTable<StockItemServiceRecord>()
						.First(x => x.InspRecId == State.ServiceRecordRecId);
					// The recall list is rebuilt from the data store by item number, not taken
					// from the record, so recalls saved by SaveState survive a restart.
					this.SupplierRecalls = session.DBData.GetTable<SupplierRecallDTO>()
						.Where(x => x.ItemNo == State.ServiceRecord.ItemNo).ToList();
				}

				// Only a form that has not loaded an item gets today's date; a loaded item keeps
				// its saved date.
				if (State.State == BookOutFormState.StateEnum.FormStart)
				{
					State.LastServiceDate = DateTime.Now;
				}
			}
			catch
			{
				State = new BookOutFormState();
			}
		}

		/// <summary>
		/// Also bulk-saves the current supplier recall list; Reset calls this with an empty list.
		/// </summary>
		public void SaveState()
		{
			// Save the state data
			session.DBApp.FlushSingle(State);

			session.DBData.BulkSave(this.SupplierRecalls);

		}

		/// <summary>
		/// A blank itemNo skips the lookup and goes straight to the advanced search with the blank
		/// text, returning false.
		/// </summary>
		public virtual bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
		{
			State.SearchText = itemNo;

			bool foundItem = false;

			if (!String.IsNullOrWhiteSpace(itemNo))
			{
				List<StockItemServiceRecord> records = serviceHelper.GetItemServiceRecord(itemNo, session.Depot, SearchHistoryRecId, false, false);
				// Cleared right after the lookup so a history id applies to a single search.
				SearchHistoryRecId = null;

				// Get the first of the returned records if there is one
				StockItemServiceRecord record = null;
				if (records.Count > 0)
				{
					// Only the first returned record is used, even when several match.
					record = records[0];
				}

				// Check if the item record is null (no records found)
				if (record != null)
				{
					foundItem = true;
					// LoadItem raises FormStateChanged itself, so a found item produces two
					// notifications.
					LoadItem(record);
				}
			}

			// Update the state
			RaiseStateChanged();

			// If the item was not found show the advanced search page
			if (!foundItem)
			{
				RaiseShowAdvancedSearch(itemNo);
			}			

			return foundItem;
		}

		public void Reset()
		{
			State = new BookOutFormState();
			this.SupplierRecalls = new List<SupplierRecallDTO>();
			SaveState();
			RaiseStateChanged();
		}

		public void RaiseStateChanged()
		{
			FormStateChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Checks run in a fixed order and the first that fails raises its event and returns, so
		/// every call raises exactly one result. Each local predicate returns true when there is a
		/// problem.
		/// </summary>
		public void Validate(bool fromTestClick = false)
		{
			// Raise the helper local function - i.e invalid data
			void RaiseInvalidEvent(ValidationResultEventArgs.ValidationResultMessage message)
			{
				HandleValidationResult?.Invoke(this, new ValidationResultEventArgs()
				{
					Valid = false,
					ConfirmUserAccess = false,
					ConfirmMeterReading = false,
					Message = message,
					FromTestClick = fromTestClick
				});
			}

			// Raise the helper local function - i.e valid data
			void RaiseValidEvent(bool valid, bool confirmUserAccess, bool confirmMeterReading,
				ValidationResultEventArgs.ValidationResultMessage message, bool fromFailedTestCheck)
			{
				HandleValidationResult?.Invoke(this, new ValidationResultEventArgs()
				{
					Valid = valid,
					ConfirmUserAccess = confirmUserAccess,
					ConfirmMeterReading = confirmMeterReading,
					Message = message,
					FromTestClick = fromTestClick,
					FromFailedTestCheck = fromFailedTestCheck
				});
			}

			// Local function to validate the quanity
			bool ValidateQuant()
			{
				// For example Quantity "abc" fails to parse and gives QuantityMustBeNumeric before
				// any other check.
				return !double.TryParse(State.Quantity, out var _);
			}

			// Local function to validate the value
			bool ValidateValue()
			{
				return !double.TryParse(State.MeterNew, out var _);
			}

			// Local function to validate the new meter reading against the previous reading
			bool ValidateMeterAgainstPrevious()
			{
				// Reached only after MeterNew parsed as a double. Example: old reading 100 and new
				// "90" is invalid in the office, but elsewhere it is valid with
				// ConfirmMeterReading set.
				return State.MeterNew.ConvertToDouble() < State.MeterOld;
			}

			// Local function to validate tests passed
			bool ValidateTestsPassed()
			{
				// True when the record needs a test, has not passed it, and
				// OnlyUpdateServiceOnSuccessfulTest is off. ServiceRecord is dereferenced here, so
				// an item must be loaded.
				return !String.IsNullOrWhiteSpace(State.ServiceRecord.TestCode) && State.PassedTest == 0 &&
					!session.SystemOptions.OnlyUpdateServiceOnSuccessfulTest;
			}

			// Local function to validate user access
			bool ValidateUserAccess()
			{
				// True for own equipment whose matched service denied access in LoadItem.
				return State.ServiceRecord.Type == StockItemServiceRecord.ServiceTypeEnum.OwnEquipment &&
					!State.UserHasAccess;
			}

			// Perform the relevant validations
			if (ValidateQuant())
			{
				RaiseInvalidEvent(ValidationResultEventArgs.ValidationResultMessage.QuantityMustBeNumeric);
				return;
			}

			if (ValidateValue())
			{
				RaiseInvalidEvent(ValidationResultEventArgs.ValidationResultMessage.ValueMustBeNumeric);
				return;
			}

			if (ValidateMeterAgainstPrevious())
			{
				if (session.IsOffice)
				{
					RaiseInvalidEvent(ValidationResultEventArgs.ValidationResultMessage.MeterReadingMustBeGreaterThanCurrentValue);
				}
				else
				{
					RaiseValidEvent(true, false, true,
						ValidationResultEventArgs.ValidationResultMessage.MeterReadingConfirmationContinue, false);
				}

				return;
			}

			// Skipped when validation comes from the test click. A permitted user with
			// non-customer equipment may continue after a failed test. The same user gets
			// HaventAttemptedNecessaryTest when no test has been failed yet. Everyone else,
			// including when corporate options are null, gets HaventPassedNecessaryTest.
			if (ValidateTestsPassed() && !fromTestClick)
			{
				// If the user may return failed own equipment and it is not customer equipment, continue if tests are failed
				if (session.ElsaRaUserOptionsCorporate != null && session.ElsaRaUserOptionsCorporate.UserCanReturnFailedOwnEquip && !State.IsCustomerEquipment)
				{
					if (State.FailedTest || State.FailedTestInCorp)
					{
						RaiseValidEvent(true, false, false,
						ValidationResultEventArgs.ValidationResultMessage.ItemHasFailedTestsContinue, true);
						return;
					}
				}
				// If the tests haven't even been attempted
				if (session.ElsaRaUserOptionsCorporate != null && session.ElsaRaUserOptionsCorporate.UserCanReturnFailedOwnEquip && !State.IsCustomerEquipment && !State.FailedTest && !State.FailedTestInCorp)
				{
					RaiseInvalidEvent(ValidationResultEventArgs.ValidationResultMessage.HaventAttemptedNecessaryTest);
					return;
				}
				// Don't allow book out
				RaiseInvalidEvent(ValidationResultEventArgs.ValidationResultMessage
					.HaventPassedNecessaryTest);
				return;
			}

			if (ValidateUserAccess())
			{
				// Valid, but ConfirmUserAccess asks the handler to confirm before booking out.
				RaiseValidEvent(true, true, false,
					ValidationResultEventArgs.ValidationResultMessage.InsufficientAuthorityContinue, false);
				return;
			}

			// Valid, no confirmation required
			RaiseValidEvent(true, false, false, ValidationResultEventArgs.ValidationResultMessage.Success, false);
		}

		/// <summary>
		/// The order matters: the transaction and the signature both read State.ServiceRecord, and
		/// the images are read by State.Key. Reset runs last, so FinishActivity handlers still see
		/// the booked-out state.
		/// </summary>
		public virtual void BookoutItem()
		{
			// Check for the OnlyUpdateServiceOnSuccessfulTest option and the test failed state, ignore the update from the screen, just update the details and not update the last ser date
			if (session.SystemOptions.OnlyUpdateServiceOnSuccessfulTest && State.FailedTest)
			{
				// With that option on, a failed test books the item out without moving its last
				// service date.
				State.UpdateLastServiceDate = false;
			}

			DoBookOutTransaction();
			DoBookOutLocal();
			SaveAction();

			// Raise any events to finish the activity
			if (State.FinishOnSave)
			{
				RaiseFinishActivity();
			}

			// Reset the screen
			Reset();
		}

		/// <summary>
		/// In single-test mode it alerts only when the record has a test code, is not marked
		/// passed, and no TestItem transaction is queued for its InspRecId. In multiple-test mode
		/// any test code alerts. A null record returns false.
		/// </summary>
		public bool CheckTestRequired()
		{
			bool RaiseAlert = false;

			if (!session.MobileSystemOptions.MultipleTestsatBookout)
			{
				if (State.ServiceRecord != null && !String.IsNullOrEmpty(State.ServiceRecord.TestCode) && State.ServiceRecord.PassedTest == 0 &&
					!session.CheckTransactionExists(TransactionType.TestItem, ParameterType.MobileRecID, State.ServiceRecord.InspRecId))
				{
					RaiseAlert = true;
				}
			}
			else
			{
				if (State.ServiceRecord != null && !String.IsNullOrEmpty(State.ServiceRecord.TestCode))
				{
					RaiseAlert = true;
				}
			}

			return RaiseAlert;
		}

		public bool CheckShowAbandonDialog()
		{
			// True once an item has been loaded, so an abandon prompt is only shown when there is
			// something to lose.
			return State.State != BookOutFormState.StateEnum.FormStart ? true : false;
		}
		#endregion

		#region Protected Core Functions
		/// <summary>
		/// Example: Qty 3 gives a Status like "description - Qty 3" from the text manager's label
		/// and enables quantity editing, while Qty 1 or less disables it. UserHasAccess starts true
		/// and is only lowered by a matched service.
		/// </summary>
		protected void LoadItem(StockItemServiceRecord record)
		{
			// Set the current screen data
			State.State = BookOutFormState.StateEnum.ItemLoaded;
			State.ServiceRecordRecId = record.InspRecId;
			State.ServiceRecord = record;
			State.EnableSave = true;
			State.Status =
				String.Format("{0} - {1} {2}", record.SRDescription, textManager.Quantity(), record.Qty);
			State.MeterOld = record.Meter.ConvertToDouble();
			State.MeterNew = record.Meter.ToString();
			State.Quantity = record.Qty.ToString();
			State.LastServiceDate = DateTime.Now;
			State.Details = record.Details;
			State.PassedTest = record.PassedTest;
			this.SupplierRecalls = record.SupplierRecalls;

			if (record.Qty <= 1)
			{
				State.EnableQuantity = false;
			}
			else
			{
				State.EnableQuantity = true;
			}

			State.UserHasAccess = true;
			State.EnableItemSearch = false;

			// Perform the service specific settings
			if (record.Type == StockItemServiceRecord.ServiceTypeEnum.OwnEquipment)
			{
				// Show the update last service date option for ElsaRa Advanced
				if (session.AppSettings.ProductType == ElsaRaProductVersionEnum.ElsaRaAdvanced)
				{
					State.ShowUpdateLastServiceDate = true;
				}

				// In alternate mode the service is matched by the record's group code and
				// ServiceCode rather than by a numeric level.
				if (session.SystemOptions.AlternateServiceTypes)
				{
					// Check the service code is not empty
					if (!String.IsNullOrWhiteSpace(record.ServiceCode))
					{
						// Protect from an empty service code (Code is of string length 1)
						if (record.ServiceCode.Length > 0)
						{
							State.Status =
							String.Format("{0} ({1}) - {2} {3}", record.SRDescription, record.ServiceCode,
								textManager.Quantity(), record.Qty);

							// The lookup passes the group code with an empty second argument, the
							// reverse of the level-based lookup below.
							var service = serviceHelper.GetItemServices(record.GrpCode, string.Empty)
								.FirstOrDefault(x => x.Code == record.ServiceCode);

							if (service != null)
							{
								// The service's Access flag drives the date controls and the user
								// access check in Validate together.
								State.ServiceLevel = GetServiceDescription(service.Code, service.Description);
								State.EnableLastServiceDate = service.Access;
								State.EnableUpdateLastDate = service.Access;
								State.UserHasAccess = service.Access;
								State.UpdateLastServiceDate = service.Access;
							}
							else
							{
								// No service match, open up and let the user select the last service date
								State.ServiceLevel = string.Empty;
								State.EnableLastServiceDate = true;
								State.UpdateLastServiceDate = false;
								State.EnableUpdateLastDate = false;
							}
						}
					}
					else
					{
						// No service code, open up and let the user select the last service date
						State.ServiceLevel = string.Empty;
						State.EnableLastServiceDate = true;
						State.UpdateLastServiceDate = false;
						State.EnableUpdateLastDate = false;
					}
				}
				else
				{
					// Only levels 1 to 7 are accepted. Example: ServiceType 3 gives "description
					// (Level: 3) - Qty 2" and is matched to the service whose Code is "3".
					if (record.ServiceType > 0 && record.ServiceType < 8)
					{
						State.Status =
							String.Format("{0} ({1}: {2}) - {3} {4}", record.SRDescription, textManager.Level(),
							record.ServiceType, textManager.Quantity(), record.Qty);

						// Update the service related data
						var service = serviceHelper.GetItemServices(string.Empty, record.ItemNo)
							.FirstOrDefault(x => x.Code == record.ServiceType.ToString());

						// If the service is returned set the value otherwise just set the last service control as enabled
						if (service != null)
						{
							State.ServiceLevel = GetServiceDescription(service.Code, service.Description);
							State.EnableLastServiceDate = service.Access;
							State.UpdateLastServiceDate = service.Access;
							State.EnableUpdateLastDate = service.Access;
							State.UserHasAccess = service.Access;
						}
						else
						{
							// Needs to show, no service match, open up and let the user select the last service date
							State.ServiceLevel = string.Empty;
							State.EnableLastServiceDate = true;
							State.UpdateLastServiceDate = false;
							State.EnableUpdateLastDate = false;
						}
					}
					else
					{
						// No service level, keep the last service date closed
						State.ServiceLevel = string.Empty;
						State.EnableLastServiceDate = false;
						State.UpdateLastServiceDate = false;
						State.EnableUpdateLastDate = false;
					}
				}

				// Check if we are hiding the last ser date on book out, this then blanks the screen values
				if (session.SystemOptions.DoNotDefaultLastServiceDate)
				{
					State.UpdateLastServiceDate = false;
				}

				State.ShowServiceFields = true;
			}
			else
			{
				// Non-own-equipment records skip all the service date handling above.
				State.ShowServiceFields = false;
			}

			RaiseStateChanged();
		}

		protected void RaiseShowAdvancedSearch(string searchText)
		{
			// Event args are only built when a handler is attached.
			if (ShowAdvancedSearchItem != null)
			{
				var args = new ShowAdvancedStockItemSearchEventArgs()
				{
					SearchText = searchText,
					Depot = session.Depot,
					FromLoggedInDepot = session.MobileSystemOptions.OnlyBookOutFromTheLoggedInDepot
				};

				// FromLoggedInDepot passes the option restricting book out to the logged-in depot
				// on to the search screen.
				ShowAdvancedSearchItem(this, args);
			}
		}

		protected void RaiseShowMessage(ShowMessageEventArgs args)
		{
			ShowMessage?.Invoke(this, args);
		}

		protected void RaiseFinishActivity()
		{
			FinishActivity?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Falls back to an empty list when no state or record is loaded, so the base class never
		/// gets null.
		/// </summary>
		protected override List<SupplierRecallDTO> GetAllSupplierRecalls()
		{
			return State?.ServiceRecord?.SupplierRecalls ?? new List<SupplierRecallDTO>();
		}

		/// <summary>
		/// Quantity and MeterNew go through Convert.ToDecimal, which throws on non-numeric text;
		/// Validate checks both for this reason. Whitespace-only details become an empty memo.
		/// </summary>
		protected virtual void DoBookOutTransaction()
		{
			var parameters = new TakeItemOutOfServiceParameters()
			{
				ItemNo = State.ServiceRecord.ItemNo,
				InspRecID = State.ServiceRecord.InspRecId,
				Quantity = Convert.ToDecimal(State.Quantity),
				UpdateLastSer = State.UpdateLastServiceDate ? true : false,
				LastServiceDate = State.LastServiceDate,
				MeterReading = Convert.ToDecimal(State.MeterNew),
				Depot = State.ServiceRecord.Depot,
				UserName = session.Userlicence.Username,
				Type = Convert.ToInt32(State.ServiceRecord.Type),
				Memo = String.IsNullOrWhiteSpace(State.Details) ? string.Empty : State.Details,
				SupplierRecalls = SupplierRecalls,
				BookOutFail = BookOutFail,
				ServiceType = State.ServiceRecord.ServiceType
			};

			// The change is queued as a transaction; DoBookOutLocal only changes the local copy.
			session.SaveTransaction(TransactionType.TakeItemOutOfService, parameters);
		}

		/// <summary>
		/// Removes the service record locally. It runs after the transaction has been built from
		/// it.
		/// </summary>
		protected void DoBookOutLocal()
		{
			// Delete the current record(s)
			session.DBData.Delete(State.ServiceRecord);
		}

		/// <summary>
		/// The signature is saved with an empty byte array; its returned mobile record id links the
		/// images to it.
		/// </summary>
		protected void SaveAction()
		{
			// Saving of the signature and images:

			// Signature
			var signatureDetails = new StockSignatureDetails(new byte[0], State.ServiceRecord.ItemNo, StockSignatureDetails.StockActionType.ServiceBookOut, string.Empty,
				string.Empty, DateTime.Now, DateTime.Now, null);

			var signatureHelper = new SignatureActionHelper(session);
			var mobileRecId = signatureHelper.SaveSignatureMobileAction(signatureDetails);

			// Images (if we have one)
			SaveActionImages(mobileRecId);
		}

		/// <summary>
		/// Photos are found by State.Key. Images that load as null are skipped, and every linked
		/// photo record is deleted after the loop whether or not it was sent.
		/// </summary>
		private void SaveActionImages(string mobileRecId)
		{
			// Load any linked images
			var photos = Photo.GetPhotos(session.DBData, State.Key, "");

			foreach (var photo in photos)
			{
				// Load the raw image data from disk
				byte[] rawImageData = imageLoader.LoadImage(photo.FileName, !session.MobileSystemOptions.PreserveImages);

				if (rawImageData != null)
				{
					// Add the images
					var transaction = new Transaction(TransactionType.CreateNonSignatureMobileAction);
					transaction.Binary = rawImageData;
					transaction.Parameters.Add(ParameterType.MobileActionType, 5);
					// The search text, not a job record, is sent as the job record id.
					transaction.Parameters.Add(ParameterType.JobRecID, State.SearchText);
					transaction.Parameters.Add(ParameterType.Description, photo.Notes);
					transaction.Parameters.Add(ParameterType.MobileRecID, mobileRecId);
					session.SaveTransaction(transaction);
				}
			}

			Photo.DeletePhotos(session.DBData, State.Key);
		}

		/// <summary>
		/// Writes the current record back to the local data store; nothing in this class calls it.
		/// </summary>
		public void SaveServiceRecord()
		{
			session.DBData.Save(State.ServiceRecord);
		}
		#endregion

		#region Private Helper Functions
		/// <summary>
		/// Example: with a null description and code "2", the result is the text manager's service
		/// period text followed by "2".
		/// </summary>
		private string GetServiceDescription(string code, string description)
		{
			string serviceLevel = description;

			if (string.IsNullOrEmpty(serviceLevel))
			{
				serviceLevel = string.Format("{0} {1}", textManager.ServicePeriod(), code);
			}

			return serviceLevel;
		}

		/// <summary>
		/// Delegates to the test helper with the values as given.
		/// </summary>
		public bool GetPassedTest(string jobRecId, string testCode, string itemNo)
		{
			return testHelper.CheckForPassedTestBookOut(jobRecId, testCode, itemNo);
		}

		public void RaiseShowItemOtherDepotQuestion(ItemOtherDepotContinueQuestionEventArgs args)
		{
			ShowItemOtherDepotQuestion?.Invoke(this, args);
		}
		#endregion

		/// <summary>
		/// Valid true with ConfirmUserAccess or ConfirmMeterReading set means the handler should
		/// confirm before booking out. FromFailedTestCheck marks the failed-test continue case.
		/// </summary>
		public class ValidationResultEventArgs : EventArgs
		{
			public enum ValidationResultMessage
			{
				HaventPassedNecessaryTest,
				MeterReadingMustBeGreaterThanCurrentValue,
				ValueMustBeNumeric,
				QuantityMustBeNumeric,
				InsufficientAuthorityContinue,
				MeterReadingConfirmationContinue,
				Success,
				ItemHasFailedTestsContinue,
				HaventAttemptedNecessaryTest
			}

			public ValidationResultEventArgs()
			{
			}

			/// <summary>
			/// The confirm argument sets ConfirmUserAccess; Validate uses the parameterless
			/// constructor with an initializer instead.
			/// </summary>
			public ValidationResultEventArgs(bool valid, bool confirm, bool confirmMeterReading,
				ValidationResultMessage message, bool fromTestClick, bool fromFailedTestCheck)
			{
				Valid = valid;
				ConfirmUserAccess = confirm;
				ConfirmMeterReading = confirmMeterReading;
				Message = message;
				FromTestClick = fromTestClick;
				FromFailedTestCheck = fromFailedTestCheck;
			}

			public bool Valid { get; set; }
			public bool ConfirmUserAccess { get; set; }
			public bool ConfirmMeterReading { get; set; }
			public bool FromTestClick { get; set; }
			public bool FromFailedTestCheck { get; set; }
			public ValidationResultMessage Message { get; set; }
		}
	}
}
