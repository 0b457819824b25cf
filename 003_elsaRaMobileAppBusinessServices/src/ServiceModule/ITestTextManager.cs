/*
 * Declares texts for test validation and prompts. GetOverallResultList returns a string array of
 * choices, and GetMandatoryResultsText takes a list of mandatory result strings.
 */
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule;

public interface ITestTextManager
{
    string GetTestMustBePassedString();
    string ValidateCustomerName();
    string ValidateCustomerSignature();
    string ValidateEmployeeSignature();
    string NotAllTestsComplete();
    string SelectOverallTestResult();
    string[] GetOverallResultList();
    string GetSkipOffice();
    string GetSkipCorporate();
    string GetMandatoryImagesRequired();

    string GetMandatoryResultsText(System.Collections.Generic.List<string> mandatoryResults);
    string GetFailedTestContinue();
}
