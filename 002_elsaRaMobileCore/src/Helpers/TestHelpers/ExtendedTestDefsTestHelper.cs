/*
 * Fetches an extended test definition and its lines from the server when the session is online,
 * replaces the local database copy with it, and then always reads the definition back from the
 * local store. The save helpers map server result fields onto TestDefinition and
 * TestDefinitionLine records, turning byte flags into booleans and the list of possible results
 * into a JSON string. LoadTestDefinition reverses that last step, so the options list survives the
 * round trip through the database.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.Core.Helpers.TestHelpers
{
  public class ExtendedTestDefsTestHelper : TestHelperBase
  {
    public ExtendedTestDefsTestHelper(Session session)
      : base(session)
    {
    }

    public override TestDefinition GetTestDefinition(string code, bool useOfflineData, bool mandatoryInspection = false, bool operatedPlantInspection = false)
    {
      // Offline sessions, or callers asking for offline data, skip the server and get whatever is
      // already stored locally.
      if (session.Online && !useOfflineData)
      {
        //use the server version
        var parameters = new GetExtendedTestDefParameters() { Code = code, UseMultiLanguageItemDescription = session.SystemOptions.UseMultiLanguageItemDescriptions, LanguageId = session.Userlicence.LanguageId };
        var result = session.ExecuteTransaction(TransactionType.GetExtendedTestDef, parameters);

        // A failed transaction or missing data leaves the local copy untouched, so the previously
        // stored version is still returned.
        if (result.Success && result.DataString != null)
        {
          //the data was downloaded, save to local database then load
          //every time we save, we always delete the existing one first and add from server
          var serverresult = JsonConvert.DeserializeObject<ExtendedTestDefResult>(result.DataString);

          // Deletion happens before the Recid check, so a server reply with a blank Recid removes
          // the local copy and saves nothing in its place.
          DeleteTestDefinition(code);

          if (!string.IsNullOrWhiteSpace(serverresult.Recid))
          {
            // Each line takes its TestId from the header's Id, so the header is saved before any
            // line.
            var testdef = SaveTestDefinitionFromServer(serverresult);

            foreach (var line in serverresult.TestDefLines)
            {
              SaveTestDefinitionLineFromServer(line, testdef);
            }
          }
        }
      }

      return LoadTestDefinition(code);
    }

    protected TestDefinition SaveTestDefinitionFromServer(ExtendedTestDefResult result)
    {
      // Period type, period name and mandatory inspection get fixed defaults here rather than
      // values from the server.
      var testdef = new TestDefinition
      {
        Code = result.TestCode,
        Title = result.TestDescription,
        Memo = result.TestNotes,
        PeriodType = 0,
        PeriodName = string.Empty,
        MandatoryInspection = false,
        ExtendedPrintTag = result.PrintTag.ByteToBool(),
        RequiresApproval = (int)result.RequiresApproval
      };

      session.DBData.Save(testdef);

      return testdef;
    }

    protected void SaveTestDefinitionLineFromServer(ExtendedTestDefLineResult result, TestDefinition test)
    {
      var item = new TestDefinitionLine
      {
        TestId = test.Id,
        Name = result.Name,
        ExtendedDescription = result.Description,
        ExtendedAllowNoValue = result.AllowNoValue.ByteToBool(),
        ExtendedCostCode = result.CostCode,
        ExtendedForcePhoto = result.ForcePhoto.ByteToBool(),
        ExtendedFailResult = result.FailResult,
        ExtendedResultType = result.ResultType,
        ExtendedTestType = result.TestType,
        ExtendedTestDefRecId = result.DefRecId,
        ExtendedResultOptions = result.PossibleResults,
        ExtendedDoNotAffectResult = result.DoNotAffectResult.ByteToBool()
      };

      // The options list is stored as a JSON string; a null list leaves that stored column null.
      if (item.ExtendedResultOptions != null)
      {
        item.ExtendedSerializedResultOptions = JsonConvert.SerializeObject(item.ExtendedResultOptions);
      }

      session.DBData.Save(item);
    }

    protected override TestDefinition LoadTestDefinition(string code)
    {
      var test = base.LoadTestDefinition(code);
      if (test == null) return null;
      
      foreach (var line in test.Lines)
      {
        // Only lines with stored JSON get their options list rebuilt; other lines keep whatever
        // the base loader set.
        if (line.ExtendedSerializedResultOptions != null)
        {
          line.ExtendedResultOptions = JsonConvert.DeserializeObject<List<string>>(line.ExtendedSerializedResultOptions);
        }
      }

      return test;
    }
  }
}
