/*
 * Builds extended test definition emails: the base controller handles recipient selection and
 * sending, and this subclass adds the depot and layout it was constructed with.
 */
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.Core.Email
{
	public class ExtendedTestDefinitionController : SendEmailController
	{
		protected string depot;
		protected string layout;

		public ExtendedTestDefinitionController(Session session, string address1, string depot, string layout) : base(session, address1, EmailType.ExtendedTestDefinition)
		{
			this.depot = depot;
			this.layout = layout;
		}

		/// <summary>
		/// Runs during the base transaction build, after the shared parameters are added.
		/// </summary>
		protected override void AddReportSpecificParametersToTransaction(Transaction tran)
		{
			tran.Parameters.Add(ParameterType.TestDefinitionDepot, depot);
			tran.Parameters.Add(ParameterType.TestDefinitionLayout, layout);
		}
	}
}
