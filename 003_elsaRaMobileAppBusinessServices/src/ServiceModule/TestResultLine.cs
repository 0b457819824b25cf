/*
 * Result line for one test, seeded from a definition line and adding the entered result text, a
 * result value and an amend flag.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    public class TestResultLine : TestDefinitionLine
    {
        public TestResultLine() { }

        public TestResultLine(TestDefinitionLine definition)
        {
            // TestId is not copied, so it stays 0 unless set afterwards.
            Name = definition.Name;
            DefaultResult = definition.DefaultResult;
            Comments = definition.Comments;
            ResultType = definition.ResultType;
            ResultNo = definition.ResultNo;
            RequiredImageCount = definition.RequiredImageCount;
            MandatoryResult = definition.MandatoryResult;
            // A definition whose DefaultResult is "Pass" yields a result line whose ResultText is
            // "Pass" until it is edited.
            ResultText = definition.DefaultResult;
        }

        public string ResultText { get; set; }

        public ResultEnum Result { get; set; }

        public bool CantAmendDefect { get; set; }
    }
}
