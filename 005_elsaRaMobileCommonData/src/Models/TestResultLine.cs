/*
 * Turns a test definition into a result line that can carry an outcome. The copying constructor
 * takes each field of a TestDefinitionLine one by one, then seeds ResultText from the definition's
 * default, so a new line shows the default answer before any is chosen. TestResultLineDTO is a
 * separate flat shape that holds only the result, name, comments and a few flags, with no link to
 * the definition fields.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.CommonData.Models
{
    public class TestResultLine : TestDefinitionLine
    {
        /// <summary>
        /// Leaves every inherited and own property at its default, for callers that fill the line
        /// themselves.
        /// </summary>
        public TestResultLine()
        {

        }

        /// <summary>
        /// Copies each property value individually, so reassigning a property on this line
        /// afterwards leaves the definition unchanged.
        /// </summary>
        public TestResultLine(TestDefinitionLine definition)
        {
            Name = definition.Name;
            DefaultResult = definition.DefaultResult;
            Comments = definition.Comments;
            ResultType = definition.ResultType;
            ResultNo = definition.ResultNo;
            RequiredImageCount = definition.RequiredImageCount;
            MandatoryResult = definition.MandatoryResult;
            ExtendedAllowNoValue = definition.ExtendedAllowNoValue;
            ExtendedCostCode = definition.ExtendedCostCode;
            ExtendedFailResult = definition.ExtendedFailResult;
            ExtendedForcePhoto = definition.ExtendedForcePhoto;
            ExtendedResultType = definition.ExtendedResultType;
            ExtendedTestDefRecId = definition.ExtendedTestDefRecId;
            ExtendedTestType = definition.ExtendedTestType;
            ExtendedTestResNotes = definition.ExtendedTestResNotes;
            ExtendedSerializedResultOptions = definition.ExtendedSerializedResultOptions;
            ExtendedResultOptions = definition.ExtendedResultOptions;
            ExtendedDescription = definition.ExtendedDescription;
            ExtendedDoNotAffectResult = definition.ExtendedDoNotAffectResult;
            CustomResultOptionIndex = definition.CustomResultOptionIndex;
            CustomResultOptions = definition.CustomResultOptions;
            CustomSerializedResultOptions = definition.CustomSerializedResultOptions;

            // Starts the answer at the definition's default: a default of "Pass" means ResultText
            // reads "Pass" until changed, while Result keeps its enum default.
            ResultText = definition.DefaultResult;
        }

        public string ResultText { get; set; }
        public ResultEnum Result { get; set; }
        public bool CantAmendDefect { get; set; }
    }

    public class TestResultLineDTO
    {
        public string ResultText { get; set; }
        public ResultEnum Result { get; set; }
        public string Name { get; set; }
        public string Comments { get; set; }
        public bool Custom { get; set; }
        public bool Checklist { get; set; }
        public string SelectedResultText { get; set; }
    }
}
