/*
 * Declares test definition lookup by code, with optional mandatory and operated-plant flags, and a
 * bool check for a passed book-out test.
 */
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface ITestHelper
{
    TestDefinition GetTestDefinition(string code, bool useOfflineData, bool mandatoryInspection = false,
        bool operatedPlantInspection = false);

    bool CheckForPassedTestBookOut(string jobRecId, string testCode, string itemNo);
}
