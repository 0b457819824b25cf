/*
 * Contract for running diagnostics tests and returning their results as a list.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Interfaces
{
    public interface IDiagnosticsTestsManager
    {
        List<CommonData.Models.DiagnosticsTestResultItem> RunTests();
    }
}
