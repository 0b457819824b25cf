using System;
using System.IO;
using elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.Zebra;
using elsaRa.Mobile.CommonData.Enums;
using Xunit;

namespace elsaRa.Mobile.Tests.Business
{
    /// <summary>
    /// Off-hire mode options and printing a test tag.
    /// </summary>
    public class OffHireAndPrintingTests
    {
        [Fact]
        public void OffHireModes_ComeFromMobileOptionsForCorporateAndFromTheLicenceOtherwise()
        {
            // Both flags are set, so each assertion shows which source the helper reads: the
            // licence for an office session, the mobile options for a corporate one.
            var session = new FakeAppServices();
            session.MobileSystemOptions.UseOHNCOffhire = true;
            session.Userlicence.UseCollectionOffhire = true;

            Assert.False(OffHireOptionsHelper.UseOHNCOffhire(session));
            Assert.True(OffHireOptionsHelper.UseCollectionOffhire(session));

            session.IsCorporate = true;
            Assert.True(OffHireOptionsHelper.UseOHNCOffhire(session));
            Assert.False(OffHireOptionsHelper.UseCollectionOffhire(session));
        }

        [Fact]
        public void DefaultPrinter_IsNoneOfflineOrWhenTheServerNamesNone()
        {
            var session = new FakeAppServices();
            // The session starts offline, and the helper gives no connection.
            Assert.Null(PrinterHelper.GetUsersDefaultPrinterConnection(session));

            session.Online = true;
            // Online, but the server call fails and returns no data: still no connection.
            session.Answer(TransactionType.GetZebraPrinterLocation, null, false);
            Assert.Null(PrinterHelper.GetUsersDefaultPrinterConnection(session));
            // A port that is only a space gives no connection either.
            Assert.Null(PrinterHelper.GetSelectedPrintersConnection("printer", " "));
        }

        [Fact]
        public void PrintTag_SendsTheLabelImageToThePrinterAndClosesTheConnection()
        {
            // A unique path under the temp folder; it is rooted, so the stub connection writes to
            // exactly this file.
            var printerFile = Path.Combine(Path.GetTempPath(), "h003-tag-" + Guid.NewGuid().ToString("N") + ".prn");
            try
            {
                var connection = PrinterHelper.GetSelectedPrintersConnection(printerFile, "9100");
                // The helper hands back a connection that is already open.
                Assert.True(connection.Connected);
                // A PNG header for a 40 x 20 label.
                var label = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 40, 0, 0, 0, 20 };

                // The stub printer records the size read from the PNG header, so finding width=40
                // height=20 proves the image reached the printer; Print also closes the
                // connection.
                PrinterHelper.Print(label, connection);

                Assert.False(connection.Connected);
                Assert.Contains("width=40 height=20", File.ReadAllText(printerFile));
            }
            finally
            {
                // File.Delete does not throw for a missing file, so this cleanup also works if
                // nothing was written.
                File.Delete(printerFile);
            }
        }
    }
}
