using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Workshop
{
    /// <summary>
    /// The workshop tiles in the device shell, signed in as SMITH against the server stand-in:
    /// the job wizard works a job through to sign-off, My Jobs lists the fitter's jobs.
    /// </summary>
    public class WorkshopTileTests : IDisposable
    {
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        [Fact]
        public void JobWizardWorksBothItemsOfAJobAndSignsItOffAfterAnUnknownNumberOpensTheSearch()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Job Wizard", "type txtSearch WJ9999", "tap btnSearch", "wait 2", "back",
                "type txtSearch WJ1002", "tap btnSearch", "wait", "tap Start", "tap btnStart",
                "select List 0", "tap Hours", "tap btnStop", "tap btnCompleteItem",
                "select List 1", "tap Hours", "tap btnCompleteItem", "type txtNotes Serviced both",
                "tap Finish", "tap btnEmployeeSignature", "draw signatureView 10,10 50,40 90,20", "tap btnSignatureSave",
                "type txtPrintedName J Smith", "tap btnFinish", "wait 10",
            }).ToArray());

            Assert.Contains("== WorkshopSearchActivity", LoginTests.From(transcript, "wait 2"));
            var start = LoginTests.From(transcript, "tap btnStart");
            Assert.Contains("Breaker 1", start);
            Assert.Contains("Breaker 2", start);
            Assert.Contains("[Notes]", LoginTests.From(transcript, "type txtNotes Serviced both"));
            Assert.Contains("== WrkJobSheetEmailActivity", LoginTests.From(transcript, "wait 10"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("CompleteJobHeader\tSMITH\t", log);
            Assert.Contains("\"IssueNo\":\"WJ1002\"", log);
            Assert.Contains("\"PrintedName\":\"J Smith\"", log);
        }

        [Fact]
        public void CustomerJobIsCreatedForOneOfTheCustomersItemsAfterAnUnknownCustomerFindsNone()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Create Workshop Job Customer", "type txtCustomerCode NOSUCH", "tap btnCustomerSearch", "wait 2", "back",
                "type txtCustomerCode ACME01", "tap btnCustomerSearch", "wait", "tap btnSearch", "wait",
                "select List 1", "type txtDescription Chuck loose", "tap btnStart", "tap Start", "tap btnStart",
                "select List 0", "tap Hours", "tap btnStop", "tap btnCompleteItem", "tap Finish",
                "tap btnEmployeeSignature", "draw signatureView 10,10 50,40 90,20", "tap btnSignatureSave",
                "type txtPrintedName J Smith", "enter txtPrintedName", "tap btnFinish",
                "type txtEmail office@example.com", "tap btnAdd", "tap btnSend", "wait 10",
            }).ToArray());

            Assert.Contains("List ListView (0 rows)", LoginTests.From(transcript, "wait 2"));
            var items = LoginTests.From(transcript, "tap btnSearch");
            Assert.Contains("Item Number CUST-001 - Serial No CS-1", items);
            Assert.Contains("Item Number CUST-002 - Serial No CS-2", items);
            Assert.Contains("txtItemNo TextView \"CUST-002 - Customer drill\"", LoginTests.From(transcript, "select List 1"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("WorkshopComplete\tSMITH\t", log);
            Assert.Contains("\\\"ItemNo\\\":\\\"CUST-002\\\"", log);
            Assert.Contains("\\\"Desc\\\":\\\"Chuck loose\\\"", log);
            Assert.Contains("office@example.com", log);
        }

        [Fact]
        public void MyJobsListsTheFittersJobsAndOpensTheWizardOnTheOneChosen()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap My Jobs", "wait 2", "select List 1", "wait" }).ToArray());

            var jobs = LoginTests.From(transcript, "tap My Jobs");
            Assert.Contains("Job WJ1001 - Acme Builders", jobs);
            Assert.Contains("Job WJ1002 - Brown Hire", jobs);
            var wizard = LoginTests.From(transcript, "wait");
            Assert.Contains("== JobWizardActivity", wizard);
            Assert.Contains("txtCustomer TextView \"C200 Brown Hire\"", wizard);
        }
    }
}
