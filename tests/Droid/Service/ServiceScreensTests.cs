using System;
using System.IO;
using System.Linq;
using Android.Content;
using DeviceShell;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Service
{
    /// <summary>
    /// The service tiles (book in, all service and repair items, service visits) in the device
    /// shell over the app's own assembly, signed in as the seed user SMITH at depot D1 against the
    /// server stand-in.
    /// </summary>
    [Collection("Service screens")]
    public class ServiceScreensTests : IClassFixture<ServerStandIn>, IDisposable
    {
        /// <summary>
        /// Shared by every test in the class through the fixture; its log file is read back to
        /// check what the app sent.
        /// </summary>
        private readonly ServerStandIn server;
        /// <summary>
        /// Collects everything the shell prints; Run empties it before each command, so a result
        /// never carries an earlier screen.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Set only by Open, so a test must call Open before any Run.
        /// </summary>
        private Shell shell;
        private Session session;

        public ServiceScreensTests(ServerStandIn server)
        {
            this.server = server;
        }

        /// <summary>
        /// Runs after each test. The service type is looked up by name in the app assembly, and the
        /// null-conditional skips the stop when no application was started. Clearing SessionLocator
        /// and the thread's synchronization context keeps the next test from picking up this test's
        /// session or posting target.
        /// </summary>
        public void Dispose()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            Device.Application?.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            SessionLocator.Session = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        /// <summary>Signs in as the login screen does, then opens the screen a tile opens.</summary>
        private void Open(string screen)
        {
            var controller = new LoginController("1.0.0.0");
            var form = controller.Initialize();
            form.Server = server.Server;
            form.Username = "SMITH";
            form.Password = "test";
            form.Depot = "D1";
            form.WorkOffline = false;
            form.DeviceId = "DEVICE-1";
            form.ElsaRaVersionNumber = "1.0.0.0";
            form.IPAddress = "127.0.0.1";
            // Both callbacks are no-ops; a false result fails the test with the form's message
            // instead of starting screens without a session.
            Assert.True(controller.Login(form, _ => { }, _ => { }), form.Message);
            session = form.Session;
            // Screens read the session from SessionLocator, so it has to be set before the shell
            // starts.
            SessionLocator.Session = session;
            // A book-out left open by an earlier test or run would be reopened instead of a new search.
            session.DBApp.FlushSingle(new BookOutFormState());

            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            shell = new Shell(output);
            // The launcher is resolved by its full type name in the app assembly; a misspelled
            // name yields no type.
            shell.Start(app, launcher: app.GetType(screen));
        }

        private string Run(string command)
        {
            output.GetStringBuilder().Clear();
            shell.Execute(command);
            return output.ToString();
        }

        /// <summary>Book-ins queued in the session's store: without the workshop-job options the corporate book-in queues the legacy BookOut transaction (compared in memory, as the Core does).</summary>
        private int BookIns()
        {
            return session.DBData.GetTable<Transaction>().ToList().Count(t => t.Type == TransactionType.BookOut);
        }

        [Fact]
        public void AllItemsListsTheDepotsServiceAndRepairItemsFiltersAndSearches()
        {
            // Filter index 0 lists every item for the depot, and only D1 items appear after the
            // search.
            Open("elsaRa.Mobile.UI.Droid.ServiceModule.AllItemsActivity");
            Run("select spnAllItemsFilter 0");
            var screen = Run("tap btnAllItemsSearch");

            Assert.Contains("GEN300 Generator 3kVA - Service (D1)", screen);
            Assert.Contains("PMP400 Pump 2 inch - Repair (D1)", screen);
            // LDR050 is in service at D2.
            Assert.DoesNotContain("LDR050", screen);

            // Index 2 narrows the list to repairs: the pump stays and the generator service drops
            // out.
            screen = Run("select spnAllItemsFilter 2");
            Assert.Contains("PMP400", screen);
            Assert.DoesNotContain("GEN300", screen);

            // The filter is put back to 0 first, so the empty list comes from the search text
            // alone and not from the repair filter.
            Run("select spnAllItemsFilter 0");
            Run("type txtAllItemsSearch NOSUCH");
            Assert.Contains("lstAllItems ListView (0 rows)", Run("tap btnAllItemsSearch"));
        }

        [Fact]
        public void ServiceVisitsShowsTheDriversRouteForTheDateAndRefusesABadDate()
        {
            // A date with a seeded route shows the route name and its stops numbered in sequence;
            // the next day has no route, and text that is not a date is refused with a toast.
            Open("elsaRa.Mobile.UI.Droid.ServiceVisits.ServiceVisitsActivity");
            Run("type txtServiceVisitsDate 2026-12-13");
            var screen = Run("tap btnServiceVisitsRefresh");

            Assert.Contains("NORTH", screen);
            Assert.Contains("1. C1001 Acme Builders", screen);
            Assert.Contains("2. C1002 Beta Civil", screen);

            Run("type txtServiceVisitsDate 2026-12-14");
            Assert.Contains("lstServiceVisits ListView (0 rows)", Run("tap btnServiceVisitsRefresh"));

            Run("type txtServiceVisitsDate notadate");
            Assert.Contains("toast: Enter a valid date.", Run("tap btnServiceVisitsRefresh"));
        }

        [Fact]
        public void ARefreshKeepsTheLocalRouteWhileAnUploadWaitsToBeSentAgain()
        {
            Open("elsaRa.Mobile.UI.Droid.ServiceVisits.ServiceVisitsActivity");
            Run("type txtServiceVisitsDate 2026-12-13");
            Run("tap btnServiceVisitsRefresh");
            // Gives the stored copy of the first stop a local edit that the server does not have.
            var group = session.DBData.GetTable<SequenceGroupModel>().ToList().First(g => g.ContractNumber == "C1001");
            group.Memo = "Gate code 1234";
            session.DBData.Save(group);
            // A failed upload is queued so the app sees work still waiting to be sent.
            var upload = new Transaction(TransactionType.UploadSignatureAndPhotos) { Status = Transaction.StatusEnum.Failed, Date = DateTime.Now };
            session.DBData.Save(upload);

            // With the failed upload queued, this second refresh is expected to leave the stored
            // route as it is, memo included.
            Run("tap btnServiceVisitsRefresh");
            // The upload is removed before the check so later tests using the same store do not
            // find work waiting.
            session.DBData.Delete(upload);

            Assert.Equal("Gate code 1234", session.DBData.GetTable<SequenceGroupModel>().ToList().First(g => g.ContractNumber == "C1001").Memo);
        }

        [Fact]
        public void AVisitOnTheRouteOpensItsGroupWithItemsPhotosAndSignature()
        {
            Open("elsaRa.Mobile.UI.Droid.ServiceVisits.ServiceVisitsActivity");
            Run("type txtServiceVisitsDate 2026-12-13");
            Run("tap btnServiceVisitsRefresh");

            // Tapping the first row's text opens that visit's group with the Items tab marked and
            // its delivery and collection lines listed.
            var screen = Run("tap lstServiceVisits/0/Text1");
            Assert.Contains("tabs: [Items] | Photos | Signature", screen);
            Assert.Contains("GEN001 - Delivery", screen);
            Assert.Contains("CMP100 - Collection - Pick up", screen);
            // Collection off-hire is off in the seed, so its button stays hidden.
            Assert.DoesNotContain("btnOffHireCollection", screen);
            // Nothing has been signed yet, so Save on the Signature tab is expected disabled; back
            // then returns to the route list.
            Assert.Contains("btnSave Button \"Save\" [disabled]", Run("tap Signature"));
            Assert.Contains("lstServiceVisits", Run("back"));
        }

        [Fact]
        public void BookInQueuesTheItemForRepairAndRefusesUnknownItemsAndTestCodes()
        {
            Open("elsaRa.Mobile.UI.Droid.ServiceModule.BookInActivity");
            // Baseline count, because the store keeps book-ins queued by earlier tests and runs.
            var before = BookIns();

            Run("type txtBookInItemNo NOSUCH");
            Assert.Contains("toast: No items matched the search.", Run("tap btnBookInSearch"));

            Run("type txtBookInItemNo GEN001");
            Assert.Contains("GEN001 Generator 20kVA", Run("tap btnBookInSearch"));
            // Marks the book-in as a repair; the save must queue exactly one more book-in.
            Run("check chkBookInRepair");
            Assert.Contains("toast: Book in: GEN001", Run("tap btnBookInSave"));
            Assert.Equal(before + 1, BookIns());

            Run("type txtBookInItemNo CMP100");
            Assert.Contains("CMP100 Compressor 100cfm", Run("tap btnBookInSearch"));
            // An unknown test code is refused and queues nothing; after back, a known code lets
            // the same item save as the second book-in.
            Run("type txtBookInTestCode ZZZ");
            Assert.Contains("The test code ZZZ is not known.", Run("tap btnBookInSave"));
            Assert.Equal(before + 1, BookIns());
            Run("back");
            Run("type txtBookInTestCode ST01");
            Assert.Contains("toast: Book in: CMP100", Run("tap btnBookInSave"));
            Assert.Equal(before + 2, BookIns());
        }

        [Fact]
        public void BookOutQueuesPartOfARepairAndRefusesABadQuantityAndAnUntestedItem()
        {
            Open("elsaRa.Mobile.UI.Droid.ServiceModule.BookOutActivity");
            // Book-outs are counted by the corporate transaction type, unlike the book-in count
            // above.
            int BookOuts() => session.DBData.GetTable<Transaction>().ToList().Count(t => t.Type == TransactionType.BookOutCorp);
            var before = BookOuts();

            Run("type txtSearch PMP400");
            Run("tap btnSearch");
            // The search result loads after the tap, so it is read from the wait output; the
            // repair line has quantity 3.
            Assert.Contains("Repair: seal leaking - Quantity 3", Run("wait"));
            // A non-numeric quantity is refused; back dismisses the refusal before the field is
            // retyped.
            Run("type fragment_server_book_quant x");
            Assert.Contains("The quantity must be numeric.", Run("tap fragment_server_book_btn_save"));
            Run("back");
            // Booking out 2 of the repair's 3 queues one book-out and returns the screen to an
            // empty search box.
            Run("type fragment_server_book_quant 2");
            Assert.Contains("txtSearch EditText \"\"", Run("tap fragment_server_book_btn_save"));
            Assert.Equal(before + 1, BookOuts());

            Run("type txtSearch GEN300");
            Run("tap btnSearch");
            // This item carries a test it has not passed, so the save is refused and the count
            // stays one above the baseline.
            Assert.Contains("New test - PAT", Run("wait"));
            Assert.Contains("You have not passed the necessary test.", Run("tap fragment_server_book_btn_save"));
            Assert.Equal(before + 1, BookOuts());
            Run("back");
            // Leaving Book Out asks for confirmation, and Yes closes the screen.
            Assert.Contains("Are you sure you want to leave Book Out?", Run("back"));
            Run("dialog Yes");
        }

        [Fact]
        public void ServiceToRepairQueuesTheConversionAndLeavesTheRestOnTheServiceAndRefusesAZeroQuantity()
        {
            Open("elsaRa.Mobile.UI.Droid.ServiceModule.BookOutActivity");
            // Counts queued conversions of a service line into a repair.
            int Conversions() => session.DBData.GetTable<Transaction>().ToList().Count(t => t.Type == TransactionType.ConvertToServiceRepair);
            var before = Conversions();

            Run("type txtSearch CMP100");
            Run("tap btnSearch");
            Run("wait");
            // Opens the conversion form from the loaded service line.
            Run("tap fragment_server_book_btn_convert");
            Run("type txtQuantity 0");
            Run("tap btnSaveServiceToRepair");
            // Zero is caught only after the save is confirmed: Yes brings the quantity warning, OK
            // closes it, and nothing is queued.
            Assert.Contains("Quantity warning", Run("dialog Yes"));
            Run("dialog OK");
            Assert.Equal(before, Conversions());

            // One unit converts: the book-out screen returns showing quantity 1 and one conversion
            // is queued.
            Run("type txtQuantity 1");
            Run("tap btnSaveServiceToRepair");
            Assert.Contains("fragment_server_book_quant EditText \"1\"", Run("dialog Yes"));
            Assert.Equal(before + 1, Conversions());
        }

        [Fact]
        public void ExtendedTestFromBookOutLoadsTheServersDefinitionAndSendsTheResultAfterABadQuantityIsRefused()
        {
            Open("elsaRa.Mobile.UI.Droid.ServiceModule.BookOutActivity");
            // Extended tests are switched on for this session and the test signature switched off,
            // so the result is saved from the Results tab with btnSave.
            session.SystemOptions.ExtendedTests = true;
            session.MobileSystemOptions.TestSignature = false;

            Run("type txtSearch CMP100");
            Run("tap btnSearch");
            Run("wait");
            Run("type fragment_server_book_quant x");
            // The new-test button asks for confirmation first; the numeric check only shows after
            // Yes.
            Run("tap fragment_server_book_btn_newtest");
            Assert.Contains("The quantity must be numeric.", Run("dialog Yes"));
            Run("back");

            Run("type fragment_server_book_quant 2");
            Run("tap fragment_server_book_btn_newtest");
            Run("dialog Yes");
            // The test definition comes from the server, so the title is read after a two-step
            // wait.
            Assert.Contains("txtTestTitle TextView \"Annual service test\"", Run("wait 2"));
            // The result spinner starts on Pass; choosing index 1 in the second row's spinner sets
            // it to Fail before saving.
            Assert.Contains("CboExtendedResultOptions Spinner \"Pass\" of [Pass | Fail]", Run("tap Results"));
            Run("select List/1/CboExtendedResultOptions 1");
            Run("tap btnSave");
            var sent = File.ReadAllLines(server.LogPath).Last(l => l.Contains("\tSaveExtendedTestDef\tSMITH\t"));
            Assert.Contains("\"LinkRecid\":\"SR-3003\"", sent);
            Assert.Contains("\"Name\":\"Pressure\"", sent);
        }

        [Fact]
        public void AnExtendedTestWithTheSignatureOptionIsSavedFromTheSignatureTabOnlyAndGoesOnToItsTag()
        {
            Open("elsaRa.Mobile.UI.Droid.ServiceModule.BookOutActivity");
            // The test signature option is left as the session has it, and with it the Results tab
            // offers Continue instead of Save.
            session.SystemOptions.ExtendedTests = true;

            Run("type txtSearch ALC400");
            Run("tap btnSearch");
            Run("wait");
            Run("tap fragment_server_book_btn_newtest");
            Run("dialog Yes");
            Run("wait 2");
            var results = Run("tap Results");
            Assert.Contains("btnContinue Button \"Continue\"", results);
            Assert.DoesNotContain("btnSave", results);
            // Continue leads to the signature step: customer name, employee signature, one drawn
            // stroke and its save.
            foreach (var command in new[] { "tap btnContinue", "type txtCustomerName Ann Acme", "tap btnEmployeeSignature", "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave" })
                Run(command);
            // Saving goes on to choosing a printer for the item's tag.
            Assert.Contains("== Select_ZebraPrinterActivity", Run("tap btnSave"));
            var sent = File.ReadAllLines(server.LogPath).Last(l => l.Contains("\tSaveExtendedTestDef\tSMITH\t"));
            // The drawn signature travels in the saved request, and the link id names this item's
            // record.
            Assert.Contains("\"Signature\":\"iVBOR", sent);
            Assert.Contains("\"LinkRecid\":\"SR-3005\"", sent);
        }
    }
}
