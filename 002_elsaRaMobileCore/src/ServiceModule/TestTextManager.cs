/*
 * Supplies localized prompts and validation messages for recording a test. GetOverallResultList
 * depends on whether the session is corporate, and the validation messages are built by filling
 * the EntityRequired template with a field name. All other text comes straight from the Strings
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.ServiceModule
{
    public class TestTextManager : ITestTextManager
    {
        private readonly ISession session;

        public TestTextManager(ISession session)
        {
            // A null session throws ArgumentNullException here. The session is later read in
            // GetOverallResultList.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <inheritdoc/>
        public string GetTestMustBePassedString()
        {
            return Strings.ThisTestMustBePasssed;
        }

        /// <inheritdoc/>
        public string ValidateCustomerName()
        {
            // The printed-name label is inserted into the EntityRequired template's format
            // placeholder.
            return string.Format(Strings.EntityRequired, Strings.PrintedName);
        }

        /// <inheritdoc/>
        public string ValidateCustomerSignature()
        {
            return string.Format(Strings.EntityRequired, Strings.CustomerSignature);
        }

        /// <inheritdoc/>
        public string ValidateEmployeeSignature()
        {
            return string.Format(Strings.EntityRequired, Strings.EmployeeSignature);
        }

        /// <inheritdoc/>
        public string NotAllTestsComplete()
        {
            return Strings.NotAllTestsComplete;
        }

        /// <inheritdoc/>
        public string[] GetOverallResultList()
        {
            // Corporate sessions get a third option, AwaitingApproval, after Fail and Pass. Other
            // sessions get only Fail and Pass, in the same order.
            if (session.IsCorporate)
            {
                return new string[]
                {
                    Strings.Fail,
                    Strings.Pass,
                    Strings.AwaitingApproval
                };
            }
            else
            {
                return new string[]
                {
                    Strings.Fail,
                    Strings.Pass
                };
            }
        }

        /// <inheritdoc/>
        public string GetSkipOffice()
        {
            // Office and corporate variants currently return the same Skip text.
            return Strings.Skip;
        }

        /// <inheritdoc/>
        public string GetSkipCorporate()
        {
            return Strings.Skip;
        }

        /// <inheritdoc/>
        public string GetMandatoryImagesRequired()
        {
            return Strings.MandatoryImagesRequired;
        }

        /// <inheritdoc/>
        public string GetMandatoryResultsText(List<string> mandatoryResults)
        {
            // The header is followed by one result per line. For example, ["Visual", "Load"]
            // produces the header, a newline, "Visual", a newline, then "Load". An empty list
            // leaves only the header followed by a trailing newline.
            return Strings.MandatoryResultsText + Environment.NewLine + string.Join(Environment.NewLine, mandatoryResults);
        }

        /// <inheritdoc/>
        public string SelectOverallTestResult()
        {
            return Strings.PleaseSelectOverallTestResult;
        }

        /// <inheritdoc/>
        public string GetFailedTestContinue()
        {
            return Strings.FailedTestContinue;
        }
    }
}
