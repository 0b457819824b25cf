#region using

using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Common.Resources;

#endregion

namespace elsaRa.Mobile.Core.Email
{
    /// <summary>
    /// The email extended test definition controller.
    /// </summary>
    public class EmailExtendedTestDefController : SendEmailController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailExtendedTestDefController"/> class.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="address1">
        /// The address 1.
        /// </param>
        /// <param name="emailType">
        /// The email type.
        /// </param>
        public EmailExtendedTestDefController(Session session, string address1, EmailType emailType)
            : base(session, address1, emailType)
        {
            // The base constructor receives the same values; they are set again here.
            this.Session = session;
            this.address1 = address1;
            this.emailType = emailType;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The add report specific parameters to transaction.
        /// </summary>
        /// <param name="tran">
        /// The tran.
        /// </param>
        protected override void AddReportSpecificParametersToTransaction(
            CommonData.TransactionClasses.LegacyTransactionClasses.Transaction tran)
        {
        }

        /// <summary>
        /// The send email.
        /// </summary>
        /// <returns>
        /// The result.
        /// </returns>
        public override bool SendEmail()
        {
            // check that something has been selected
            if (!this.State.Entries.Any(x => x.Selected))
            {
                string msg = Strings.NoItemsSelected;

                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Save, string.Empty, msg);

                return false;
            }

            // This override sends no transaction; it only resets the form after a valid selection.
            this.Reset();
            return true;
        }
        #endregion
    }
}
