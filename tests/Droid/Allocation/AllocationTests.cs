/*
 * Drives the app's allocation and depot transfer activities inside an in-process device Shell.
 * Open logs on online through LoginController against the ServerStandIn fixture and publishes the
 * session through SessionLocator. It then clears saved allocation state and queued transactions of
 * the types these tests count, and launches the named activity. Run feeds shell commands and
 * returns only what they printed. Search types into txtSearch and then taps btnSearch. Queued
 * counts stored transactions of one type, which is how commits are checked. Some tests instead run
 * the whole app in a separate process through AppShell and read the server's log. Dispose stops
 * the app's main service and clears the session and the synchronization context.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using DeviceShell;
using elsaRa.Mobile.AppBusinessServices.Allocation.Sales;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Tests.Droid.App;
using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Allocation
{
    /// <summary>
    /// The hire and sales allocation and packing screens, depot transfer allocation and delivery in the device shell over the app's own
    /// assembly, signed in as the seed user SMITH at depot D1 against the server stand-in.
    /// Seed: hire contract C2001 (lines LGT x2, BAR x5), C2002 (allocated ALC400, ALC500 x4),
    /// sales order S3001 (lines BAR x3, LGT x1, sale ALC300 x2), depot transfer DT100 (LGT x2, BAR x3).
    /// </summary>
    public class AllocationTests : IClassFixture<ServerStandIn>, IDisposable
    {
        /// <summary>
        /// The fixture is shared by every test in this class. Tests that need an edited seed start
        /// their own ServerStandIn.
        /// </summary>
        private readonly ServerStandIn server;
        /// <summary>
        /// Collects everything the shell prints. Run empties it before each batch of commands.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private Session session;
        private Shell shell;

        public AllocationTests(ServerStandIn server)
        {
            this.server = server;
        }

        /// <summary>
        /// The service type is found by its name in the app assembly. The null-conditional skips
        /// stopping it when Device.Application is null. The session and this thread's
        /// synchronization context are reset so that nothing carries into the next test.
        /// </summary>
        public void Dispose()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            Device.Application?.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            SessionLocator.Session = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        /// <summary>
        /// server defaults to the class fixture. The replace test passes a server with an edited
        /// seed.
        /// </summary>
        private void Open(string screen, ServerStandIn server = null)
        {
            server = server ?? this.server;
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
            // Open needs a successful online logon. If it fails, the form message explains why.
            Assert.True(controller.Login(form, _ => { }, _ => { }), form.Message);
            session = form.Session;
            SessionLocator.Session = session;
            // Work left open by an earlier run would be reopened instead of the seed's.
            session.DBApp.FlushSingle(new HireAllocationState());
            session.DBApp.FlushSingle(new SaleAllocationState());
            // Only the transaction types counted by these tests are deleted, so Queued sees only
            // what the current test commits. The MobileDeliverDepotTransferItems type is not in
            // this list, and its test clears it itself.
            session.DBData.DeleteByFilter<Transaction>(t => t.Type == TransactionType.Allocate || t.Type == TransactionType.AllocateSales
                || t.Type == TransactionType.PrepCompleteRemoveLine || t.Type == TransactionType.DeallocateItem || t.Type == TransactionType.DepotTransferAllocateItem
                || t.Type == TransactionType.ChangeContainer || t.Type == TransactionType.taskstockreqreplace);

            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            shell = new Shell(output);
            // screen is a type name relative to elsaRa.Mobile.UI.Droid. That activity is passed to
            // the shell as the launcher.
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid." + screen));
        }

        private string Run(params string[] commands)
        {
            // Because the writer is cleared first, the text returned covers only these commands.
            // For example, Search returns just the screen printed after its own search.
            output.GetStringBuilder().Clear();
            foreach (var command in commands)
                shell.Execute(command);
            return output.ToString();
        }

        /// <summary>
        /// The trailing "show" prints the screen after the wait. Tests look in that output for
        /// labels and counts such as "2/2".
        /// </summary>
        private string Search(string text) => Run("type txtSearch " + text, "tap btnSearch", "wait", "show");

        /// <summary>
        /// All stored rows of the type are counted, whatever their status.
        /// </summary>
        private int Queued(TransactionType type) => session.DBData.GetTable<Transaction>().Count(t => t.Type == type);

        [Fact]
        public void HireAllocationAllocatesScannedItemsToTheContractLinesAndCommitsThem()
        {
            Open("Allocation.AllocationActivities.HireAllocation");
            var screen = Search("C2001");
            // Both lines of C2001 start with nothing allocated. The LGT line is expected to show 0
            // of 2.
            Assert.True(screen.Contains("quantity_text TextView \"0/2\""), screen);

            Search("ALC100");
            Search("ALC200");
            screen = Search("ALC300");
            // After three scans, the LGT line of two is full at 2/2 and the BAR line of five shows
            // 1/5.
            Assert.True(screen.Contains("\"LGT Lighting towers\"") && screen.Contains("\"2/2\""), screen);
            Assert.Contains("\"1/5\"", screen);

            Run("menu MenuCommit", "wait");
            // Committing queues one Allocate transaction per scanned item, which makes three.
            Assert.Equal(3, Queued(TransactionType.Allocate));
        }

        [Fact]
        public void HireAllocationsAllocatedTabLabelsItsLinesHire()
        {
            using (var app = new App.AppShell())
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "tap HOPAllocation", "type txtSearch C2001", "tap btnSearch", "wait", "type txtSearch ALC100", "tap btnSearch", "wait", "tap Allocated",
                }).ToArray());

                // From returns the transcript after the last "tap Allocated", which is the
                // Allocated tab's screen.
                var allocated = App.LoginTests.From(transcript, "tap Allocated");
                Assert.Contains("item_type_data_text TextView \"Hire\"", allocated);
                Assert.DoesNotContain("Return all", allocated);
            }
        }

        [Fact]
        public void HirePackingPacksAScannedItem()
        {
            Open("Allocation.AllocationActivities.HirePacking");
            Search("C2001");
            var screen = Search("ALC100");
            // One packed item on the two-unit LGT line shows 1/2, and committing queues a single
            // Allocate.
            Assert.True(screen.Contains("\"1/2\""), screen);

            Run("menu MenuCommit", "wait");
            Assert.Equal(1, Queued(TransactionType.Allocate));
        }

        [Fact]
        public void SaleAllocationAllocatesStockToTheOrderGroups()
        {
            Open("Allocation.AllocationActivities.SaleAllocation");
            Search("S3001");
            // The Summary tab is opened before the scans.
            Run("tap Summary");
            Search("ALC300");
            var screen = Search("ALC100");
            // The two scans are expected to show 1/3 on one order line and 1/1 on another.
            // Committing queues one AllocateSales per scan.
            Assert.True(screen.Contains("\"1/3\"") && screen.Contains("\"1/1\""), screen);

            Run("menu MenuCommit", "wait");
            Assert.Equal(2, Queued(TransactionType.AllocateSales));
        }

        [Fact]
        public void SalePackingPacksTheOrdersSaleLine()
        {
            Open("Allocation.AllocationActivities.SalePacking");
            Search("S3001");
            Run("tap Summary");
            Search("ALC300");
            var screen = Search("ALC300");
            // Scanning ALC300 twice fills the order's sale line of two, giving 2/2.
            Assert.True(screen.Contains("ALC300 Barrier panel") && screen.Contains("\"2/2\""), screen);

            Run("menu MenuCommit", "wait");
            Assert.Equal(2, Queued(TransactionType.AllocateSales));
        }

        [Fact]
        public void SalePackingAddsEachPackedUnitToTheOrderLine()
        {
            Open("Allocation.AllocationActivities.SalePacking");
            Search("S3001");
            Run("tap Summary");
            Search("ALC300");
            Search("ALC300");

            Run("menu MenuCommit", "wait");
            // QuantityPacked on the order item must be 2 after the commit, one for each ALC300
            // scan.
            Assert.Equal(2, session.DBData.GetTable<AppBusinessServices.Models.OrderItem>().Single(x => x.InspRecId == "SO33").QuantityPacked);
        }

        [Fact]
        public void UnknownNumbersAndWrongQuantitiesAreRefused()
        {
            Open("Allocation.AllocationActivities.HireAllocation");
            // An unknown contract goes to the advanced contract search.
            Assert.Contains("== ContractSearchActivity", Search("C9999"));
            Run("back");

            Search("C2001");
            // An item with no line of its group on the contract is not allocated.
            var screen = Search("CMP100");
            // A dialog must report that the contract has no items for the scanned item's group. OK
            // dismisses it.
            Assert.True(screen.Contains("There are no items for group CMP."), screen);
            Run("dialog OK");

            // A tapped line opens its group screen; more than is outstanding is refused there.
            screen = Run("select List 0", "wait");
            Assert.True(screen.Contains("lblGroup TextView \"BAR Barrier panels\""), screen);
            Search("ALC300");
            // The tapped BAR line has five outstanding units, so 6 is refused. "back" dismisses
            // the refusal before 3 is tried, and the contract screen then shows 3/5.
            screen = Run("type txtQuantity 6", "tap btnAllocate");
            Assert.True(screen.Contains("more than the outstanding"), screen);
            Run("back");
            screen = Run("type txtQuantity 3", "tap btnAllocate", "wait", "back", "wait");
            Assert.True(screen.Contains("\"3/5\""), screen);
        }

        [Fact]
        public void DepotTransferAllocationAllocatesAScannedItemToItsGroupAndSaves()
        {
            Open("DepotTransfers.Allocation.DepotTransferAllocationActivity");

            var screen = Run("type txtTransNo DT999", "tap btnFind", "wait");
            // An unknown transfer number is reported, and "back" dismisses the report.
            Assert.True(screen.Contains("No DT999 found."), screen);
            Run("back");

            Run("type txtTransNo DT100", "tap btnFind", "wait");
            screen = Run("type txtItem ALC100", "tap btnAllocate", "wait");
            // One scanned item goes to its group on DT100, shown as 1/2. Saving then queues one
            // DepotTransferAllocateItem.
            Assert.True(screen.Contains("TextView_Quantity TextView \"1/2\""), screen);

            Run("tap btnSave", "wait");
            Assert.Equal(1, Queued(TransactionType.DepotTransferAllocateItem));
        }

        [Fact]
        public void DepotTransferIsDeliveredWithTheCustomersSignature()
        {
            Open("DepotTransfers.Transfer.DepotTransferActivity");
            // Open does not clear this transaction type, so earlier deliveries are deleted here
            // before the count.
            session.DBData.DeleteByFilter<Transaction>(t => t.Type == TransactionType.MobileDeliverDepotTransferItems);

            var screen = Run("type txtTransNo DT100", "tap btnFind", "wait");
            Assert.True(screen.Contains("TextView_ItemNo TextView \"ALC300\""), screen);

            // Saving needs the customer's signature.
            screen = Run("tap Signature", "type txtPrintedName Ann Acme");
            // With only a printed name entered, Save is still disabled. A signature is drawn and
            // saved before Save is tapped.
            Assert.Contains("btnSave Button \"Save\" [disabled]", screen);
            Run("tap btnCustomerSignature", "draw signatureView 10,10 50,50 90,20", "tap btnSignatureSave");
            Run("tap btnSave", "wait");
            Assert.Equal(1, Queued(TransactionType.MobileDeliverDepotTransferItems));
        }

        [Fact]
        public void DepotTransferDeliversTheQuantityLoweredOnAnItem()
        {
            // The whole app runs in its own process, so the result is read from the server log
            // rather than a local table. The picker on the second list row sets its quantity to 2.
            using (var app = new AppShell())
            {
                app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "tap Depot Transfer", "type txtTransNo DT100", "tap btnFind", "wait 2",
                    "select lstItems 1", "type txtNumberPickerValue 2", "tap btnNumberPickerSelect",
                    "tap Signature", "type txtPrintedName Ann Acme", "tap btnCustomerSignature",
                    "draw signatureView 10,10 50,50 90,20", "tap btnSignatureSave", "tap btnSave", "wait 5",
                }).ToArray());

                // The log holds the request JSON escaped inside a string, hence the backslashed
                // quotes. The lowered detail must be sent with Quantity 2.0.
                Assert.Contains("{\\\"Quantity\\\":2.0,\\\"RecId\\\":\\\"DTD2\\\"}", File.ReadAllText(app.Server.LogPath));
            }
        }

        [Fact]
        public void DepotTransferRaisesALoweredItemBackUpToItsOriginalQuantity()
        {
            using (var app = new AppShell())
            {
                // After the item is lowered to 2, entering 4 is refused with a toast naming 3 as
                // the limit. Entering 3 is then accepted, and the server must receive Quantity
                // 3.0.
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "tap Depot Transfer", "type txtTransNo DT100", "tap btnFind", "wait 2",
                    "select lstItems 1", "type txtNumberPickerValue 2", "tap btnNumberPickerSelect",
                    "select lstItems 1", "type txtNumberPickerValue 4", "tap btnNumberPickerSelect",
                    "type txtNumberPickerValue 3", "tap btnNumberPickerSelect",
                    "tap Signature", "type txtPrintedName Ann Acme", "tap btnCustomerSignature",
                    "draw signatureView 10,10 50,50 90,20", "tap btnSignatureSave", "tap btnSave", "wait 5",
                }).ToArray());

                Assert.Contains("toast: The number must not be more than 3.", transcript);
                Assert.Contains("{\\\"Quantity\\\":3.0,\\\"RecId\\\":\\\"DTD2\\\"}", File.ReadAllText(app.Server.LogPath));
            }
        }

        [Fact]
        public void ItemsAreRemovedAndDeAllocatedFromTheContract()
        {
            Open("Allocation.AllocationActivities.HireAllocation");
            Search("C2002");

            Run("menu MenuRemoveItem");
            var screen = Search("ALC400");
            // Removing a scanned item returns to the HireAllocation screen and queues one
            // PrepCompleteRemoveLine.
            Assert.Contains("== HireAllocation", screen);
            Assert.Equal(1, Queued(TransactionType.PrepCompleteRemoveLine));

            Run("menu MenuDeAllocateItem");
            Search("ALC500");
            screen = Run("type txtQuantity 9", "tap btnRemove");
            // Removing 9 units from an item with four allocated is refused and queues nothing.
            // "back" dismisses the refusal, and removing 2 then queues one DeallocateItem.
            Assert.True(screen.Contains("The items to remove must be fewer than the items allocated."), screen);
            Assert.Equal(0, Queued(TransactionType.DeallocateItem));
            Run("back");
            screen = Run("type txtQuantity 2", "tap btnRemove");
            Assert.Contains("== HireAllocation", screen);
            Assert.Equal(1, Queued(TransactionType.DeallocateItem));
        }
    

        [Fact]
        public void AnAllocatedItemIsMovedIntoTheCurrentContainer()
        {
            Open("Allocation.AllocationActivities.HireAllocation");
            Search("C2002");
            Run("menu MenuChangeContainer");

            // Only an item on the contract's list is selected.
            var screen = Search("ALC100");
            // An item that is not on C2002's list gives "Item not found.", which OK dismisses.
            Assert.True(screen.Contains("Item not found."), screen);
            Run("dialog OK");
            screen = Search("ALC400");
            // "[x]" marks the scanned item as selected to move into the container. Saving queues
            // one ChangeContainer.
            Assert.True(screen.Contains("[x]"), screen);

            Run("tap btnSave", "wait");
            Assert.Equal(1, Queued(TransactionType.ChangeContainer));
        }

        [Fact]
        public void APackedItemIsReplacedByOneFoundInTheReplaceSearch()
        {
            // The replace button is an office one, on a unique item still to pack.
            using (var office = new ServerStandIn(text =>
            {
                // The seed is JSON text. It is parsed, edited and serialized again for the
                // ServerStandIn. ConnectedTo becomes Office, and contract line CI2011 becomes a
                // unique Item with nothing picked.
                var seed = Newtonsoft.Json.Linq.JObject.Parse(text);
                seed["Server"]["ConnectedTo"] = "Office";
                var line = seed["Tables"]["ContractItems"].First(x => (string) x["Recid"] == "CI2011");
                line["ContItemType"] = (int) ContractItem.TypeEnum.Item;
                line["QtyPicked"] = 0;
                return seed.ToString();
            }))
            {
                Open("Allocation.AllocationActivities.HirePacking", office);
                Search("C2002");
                Run("tap Allocated", "tap replace_button");

                var screen = Run("type txtSearch ALC999", "tap searchButton", "wait");
                // A search for an unknown item fills the replace list with no rows.
                Assert.True(screen.Contains("List ListView (0 rows)"), screen);
                screen = Run("type txtSearch ALC200", "tap searchButton", "wait", "select List 0", "dialog Yes", "wait", "tap Allocated");
                // The first found row is chosen and the replacement confirmed with Yes. The
                // Allocated tab must then show the new item at 1/1, and committing queues one
                // taskstockreqreplace.
                Assert.True(screen.Contains("\"ALC200 Lighting tower 4\"") && screen.Contains("\"1/1\""), screen);

                Run("menu MenuCommit", "wait");
                Assert.Equal(1, Queued(TransactionType.taskstockreqreplace));
            }
        }
}
}
