/*
 * Turns server DataRows into stored test definitions and their numbered lines in session.DBData,
 * loads them back with their JSON-held custom result options rebuilt, deletes them, and checks
 * stored TestResult rows for a job. Each line stores the TestId of the definition it was built
 * against, and LoadTestDefinition later gathers lines by that same Id. Office and Corporate
 * products differ in which columns are read, how many line slots exist and which subclass
 * GetProductSpecificInstance returns. Subclasses supply GetTestDefinition and may override how
 * definitions are loaded or lines built.
 */
using System;
using System.Data;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Common.Constants;
using System.Collections.Generic;
using Newtonsoft.Json;
using elsaRa.Mobile.Common.Resources;
using System.Linq;

namespace elsaRa.Mobile.Core.Helpers.TestHelpers
{
    public abstract class TestHelperBase : ITestHelper
    {
        /// <summary>
        /// Slot counts handed out by GetLineCount: Office gets 135 and every other product type
        /// gets 99.
        /// </summary>
        private const int LineCountOffice = 135;
        private const int LineCountCorporate = 99;

        /// <summary>
        /// Supplies the DBData store that every read and write here goes through, plus the product
        /// flags that pick the field mapping.
        /// </summary>
        protected Session session;

        public abstract TestDefinition GetTestDefinition(string code, bool useOfflineData, bool mandatoryInspection = false, bool operatedPlantInspection = false);

        public TestHelperBase(Session session) { this.session = session; }

        /// <summary>
        /// Picks the subclass from session.IsCorporate, whereas the mapping code below branches on
        /// AppSettings.ProductType, so the two settings are read separately.
        /// </summary>
        public static TestHelperBase GetProductSpecificInstance(Session session)
        {
            if (session.IsCorporate)
                return new TestHelperCorporate(session);
            else
                return new TestHelperOffice(session);
        }

        /// <summary>
        /// Any matching row counts, whatever its Passed or AwaitingApproval state;
        /// CheckForPassedTestBookOut is the stricter check.
        /// </summary>
        internal bool CheckForPassedTest(string jobRecId, string testCode, string itemNo)
        {
            return session.DBData.GetTable<TestResult>().Any(x => x.LinkRecId == jobRecId && x.TestCode == testCode && x.ItemNo == itemNo);
        }

        /// <summary>
        /// True only when at least one row for this job, test and item is Passed or
        /// AwaitingApproval; no matching rows, or only failed ones, gives false.
        /// </summary>
        public bool CheckForPassedTestBookOut(string jobRecId, string testCode, string itemNo)
        {
            var completed = false;
            
            foreach (var result in session.DBData.GetTable<TestResult>().Where(x => x.LinkRecId == jobRecId && x.TestCode == testCode && x.ItemNo == itemNo).ToList())
            {
                if (result.Passed || result.AwaitingApproval)
                    completed = true;
            }

            return completed;
        }

        /// <summary>
        /// Reads the column set suffixed with i (Name#i, Result#i, Test#i, DefaultRSt#i) and saves
        /// one line; a blank or whitespace Name#i means the slot is empty and nothing is saved.
        /// </summary>
        protected void SaveTestDefinitionLineFromServer(DataRow dr, TestDefinition test, int i, int imageCount, int resultNo, DataTable customResults = null, DataRow[] customResultsLinkArray = null, int totalCustomLinesForTest = 0)
        {
            if (!string.IsNullOrWhiteSpace(dr[string.Format("Name#{0}", i)].ToString()))
            {
                TestDefinitionLine testDefinitionLinecnc = BuildTestDefinition(dr, i, test);

                // Maps the result code, e.g. "3" gives Numeric; "0" and "-" both mean no results,
                // and any other value leaves ResultType as BuildTestDefinition left it.
                switch (dr[string.Format("Result#{0}", i)].ToString())
                {
                    case "0":
                    case "-":
                        testDefinitionLinecnc.ResultType = TestDefinitionLine.ResultTypeEnum.NoResults;
                        break;
                    case "1":
                        testDefinitionLinecnc.ResultType = TestDefinitionLine.ResultTypeEnum.PassFail;
                        break;
                    case "2":
                        testDefinitionLinecnc.ResultType = TestDefinitionLine.ResultTypeEnum.Text;
                        break;
                    case "3":
                        testDefinitionLinecnc.ResultType = TestDefinitionLine.ResultTypeEnum.Numeric;
                        break;
                    case "4":
                        testDefinitionLinecnc.ResultType = TestDefinitionLine.ResultTypeEnum.NumericAndText;
                        break;
                }

                if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
                    testDefinitionLinecnc.DefaultResult = dr[string.Format("DefaultRSt#{0}", i)].ToString();

                // Office only: builds the pick list of custom results, which always starts with a
                // blank entry whenever it is built at all.
                if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Office)
                {
                    if (customResults != null)
                    {
                        // A non-empty link array restricts the list to the linked options; an
                        // empty array falls back to all custom rows, or just the built-ins when
                        // there are none but the test has custom lines.
                        if (customResultsLinkArray != null)
                        {
                            if (customResultsLinkArray.Length > 0)
                            {
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = string.Empty, Result = string.Empty });

                                // add in any 'defaults'
                                foreach (var currLink in customResultsLinkArray)
                                {
                                    // Sentinel LINKRECID values stand for the built-in choices,
                                    // added in the order the links appear.
                                    if (currLink["LINKRECID"].DataSetToString() == "!1DefaultPass!")
                                    {
                                        testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Pass, Result = "P" });
                                    }
                                    else if (currLink["LINKRECID"].DataSetToString() == "!2DefaultFail!")
                                    {
                                        testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Fail, Result = "F" });
                                    }
                                    else if (currLink["LINKRECID"].DataSetToString() == "!3DefaultSkip!")
                                    {
                                        // Skip is stored with result "P", the same code as Pass.
                                        testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Skip, Result = "P" });
                                    }
                                }

                                // Options follow customResults row order, not link order: links to
                                // R2 then R1 still list R1 first, and a row matched by two links
                                // is added twice.
                                foreach (DataRow customLine in customResults.Rows)
                                {
                                    foreach (var currLink in customResultsLinkArray)
                                    {
                                        if (customLine["RECID"].DataSetToString() == currLink["LINKRECID"].DataSetToString())
                                        {
                                            testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = customLine["NAME"].DataSetToString(), Result = customLine["RESULT"].DataSetToString() });
                                        }
                                    }
                                }

                                // Only the JSON copy persists; LoadTestDefinition rebuilds
                                // CustomResultOptions from it.
                                testDefinitionLinecnc.CustomSerializedResultOptions = JsonConvert.SerializeObject(testDefinitionLinecnc.CustomResultOptions);
                            }
                            else if (customResults?.Rows.Count > 0)
                            {
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = string.Empty, Result = string.Empty });
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Pass, Result = "P" });
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Fail, Result = "F" });
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Skip, Result = "P" });
                                foreach (DataRow customLine in customResults.Rows)
                                {
                                    testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = customLine["NAME"].DataSetToString(), Result = customLine["RESULT"].DataSetToString() });
                                }

                                testDefinitionLinecnc.CustomSerializedResultOptions = JsonConvert.SerializeObject(testDefinitionLinecnc.CustomResultOptions);
                            }
                            else if (totalCustomLinesForTest > 0)
                            {
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = string.Empty, Result = string.Empty });
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Pass, Result = "P" });
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Fail, Result = "F" });
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Skip, Result = "P" });

                                testDefinitionLinecnc.CustomSerializedResultOptions = JsonConvert.SerializeObject(testDefinitionLinecnc.CustomResultOptions);
                            }
                        }
                        else if (customResults?.Rows.Count > 0)
                        {
                            testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = string.Empty, Result = string.Empty });
                            testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Pass, Result = "P" });
                            testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Fail, Result = "F" });
                            testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = Strings.Skip, Result = "P" });
                            foreach (DataRow customLine in customResults.Rows)
                            {
                                testDefinitionLinecnc.CustomResultOptions.Add(new LineCustomResult { Name = customLine["NAME"].DataSetToString(), Result = customLine["RESULT"].DataSetToString() });
                            }

                            testDefinitionLinecnc.CustomSerializedResultOptions = JsonConvert.SerializeObject(testDefinitionLinecnc.CustomResultOptions);
                        }
                    }
                }

                // Set last so they hold whatever the caller passed, regardless of product branch.
                testDefinitionLinecnc.RequiredImageCount = imageCount;
                testDefinitionLinecnc.ResultNo = resultNo;

                session.DBData.Save(testDefinitionLinecnc);
            }
        }

        /// <summary>
        /// Builds and saves the header record; int.Parse and the Convert calls throw if a column
        /// holds DBNull or non-numeric text.
        /// </summary>
        protected TestDefinition SaveTestDefinitionFromServer(MobileWorkingService.ElsaRaTranResult tranResult, DataRow dr)
        {
            var testDefinition = new TestDefinition();
            testDefinition.Code = dr["Code"].ToString();
            testDefinition.Title = dr["Title"].ToString();
            testDefinition.Memo = dr["Memo"].ToString();

            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Office)
            {
                testDefinition.PeriodType = int.Parse(dr["PerType"].ToString());

                // Takes its name from the ServicePeriod table of the same result, not from this
                // row.
                testDefinition.PeriodName = GetPeriodName(tranResult, testDefinition.PeriodType);
                testDefinition.MandatoryInspection = Convert.ToBoolean(dr["MobileInspection"]);
                testDefinition.ExtendedPrintTag = false;
                testDefinition.MobileDel = Convert.ToBoolean(dr["MobileDel"]);
                testDefinition.MobileColl = Convert.ToBoolean(dr["MobileColl"]);
                testDefinition.ReportLayout = Convert.ToDouble(dr["CustomRepSuffix"]);

                // Overall options get Pass and Fail ahead of the custom rows, but unlike line
                // options no blank entry and no Skip; with no rows the JSON field stays unset.
                var customOverall = tranResult.Data.Tables[TableNames.TestDefCustomOverall];
                if (customOverall?.Rows.Count > 0)
                {
                    testDefinition.CustomOverallResultOptions.Add(new OverallCustomResult { Name = Strings.Pass, Result = "P" });
                    testDefinition.CustomOverallResultOptions.Add(new OverallCustomResult { Name = Strings.Fail, Result = "F" });
                    foreach (DataRow customLine in customOverall.Rows)
                    {
                        testDefinition.CustomOverallResultOptions.Add(new OverallCustomResult { Name = customLine["NAME"].DataSetToString(), Result = customLine["RESULT"].DataSetToString() });
                    }

                    testDefinition.CustomSerializedOverallResultOptions = JsonConvert.SerializeObject(testDefinition.CustomOverallResultOptions);
                }
            }
            else
            {
                // Corporate has no period or inspection data, so fixed defaults are stored and
                // only layout and approval come from the row.
                testDefinition.PeriodType = 0;
                testDefinition.PeriodName = string.Empty;
                testDefinition.MandatoryInspection = false;
                testDefinition.ExtendedPrintTag = false;
                testDefinition.ReportLayout = Convert.ToDouble(dr["Layout"]);
                testDefinition.RequiresApproval = Convert.ToInt32(dr["RequiresApproval"]);
            }
            // The saved object is returned so callers can pass it on when saving its lines.
            session.DBData.Save(testDefinition);
            return testDefinition;
        }

        /// <summary>
        /// Lines go before the header; an unknown code does nothing. Because loading falls back to
        /// a unique substring match, a partial code can delete a full definition.
        /// </summary>
        protected void DeleteTestDefinition(string code)
        {
            TestDefinition test = LoadTestDefinition(code);

            if (test != null)
            {
                session.DBData.DeleteCollection(test.Lines);
                session.DBData.Delete(test);
            }
        }

        /// <summary>
        /// Any product type other than Office gets the Corporate count.
        /// </summary>
        protected int GetLineCount()
        {
            int LineCount = LineCountCorporate;
            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Office)
                LineCount = LineCountOffice;
            return LineCount;
        }

        /// <summary>
        /// Only the first cell of the first row is used; periodType appears only when that cell is
        /// blank, e.g. periodType 3 gives the ServicePeriod label followed by " 3". A missing or
        /// empty table gives an empty string.
        /// </summary>
        private string GetPeriodName(MobileWorkingService.ElsaRaTranResult tranResult, int periodType)
        {
            string period = string.Empty;
            var periodNames = tranResult.Data.Tables[TableNames.ServicePeriod];

            if (periodNames != null && periodNames.Rows.Count > 0)
            {
                period = periodNames.Rows[0][0].ToString();
                if (string.IsNullOrWhiteSpace(period))
                    period = string.Format("{0} {1}", Strings.ServicePeriod, periodType);
            }

            return period;
        }

        /// <summary>
        /// Exact code match first; otherwise a substring match is accepted only when exactly one
        /// definition contains the code, else null is returned.
        /// </summary>
        protected virtual TestDefinition LoadTestDefinition(string code)
        {
            TestDefinition test = session.DBData.GetTable<TestDefinition>().Where(x => x.Code == code).FirstOrDefault();
            if (test != null)
            {
                test.Lines = session.DBData.GetTable<TestDefinitionLine>().Where(x => x.TestId == test.Id).ToList();
            }
            else
            {
                // E.g. "AB" finds "XAB1" alone and returns it, but if "AB2" also exists the two
                // matches give null.
                var tests = session.DBData.GetTable<TestDefinition>().Where(x => x.Code.Contains(code));
                if (tests.Count() == 1)
                    test = tests.Single();

                if (test != null)
                {
                    test.Lines = session.DBData.GetTable<TestDefinitionLine>().Where(x => x.TestId == test.Id).ToList();
                }
            }

            if (test != null)
            {
                // A null JSON field leaves the option list as the store returned it.
                if(test.CustomSerializedOverallResultOptions != null)
                {
                    test.CustomOverallResultOptions = JsonConvert.DeserializeObject<List<OverallCustomResult>>(test.CustomSerializedOverallResultOptions);
                }
                foreach (var lines in test.Lines)
                {
                    if(lines.CustomSerializedResultOptions != null)
                    {
                        lines.CustomResultOptions = JsonConvert.DeserializeObject<List<LineCustomResult>>(lines.CustomSerializedResultOptions);
                    }
                }
            }

            return test;
        }

        /// <summary>
        /// Virtual hook for subclasses; the TestId copied here is the only link between the line
        /// and its definition.
        /// </summary>
        protected virtual TestDefinitionLine BuildTestDefinition(DataRow dr, int i, TestDefinition test)
        {
            string name = dr[string.Format("Name#{0}", i)].ToString();

            return new TestDefinitionLine
            {
                TestId = test.Id,
                Name = name,
                Comments = dr[string.Format("Test#{0}", i)].ToString()
            };
        }
    }
}
