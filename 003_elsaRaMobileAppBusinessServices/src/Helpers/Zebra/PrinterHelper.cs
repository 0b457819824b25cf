/*
 * Prints label images on Zebra printers and supplies the label bytes and printer connections for
 * that. GetReport asks the backend for label bytes or records the request through SaveTransaction.
 * The connection helpers return an already opened TcpConnection, or null when the session is
 * offline, no printer is configured or the printer is unreachable. Print renders the bytes as an
 * image on that connection. Errors are logged through ErrorDatabaseWrapper.ManualLog instead of
 * being thrown, so callers see only a missing result or a silent return.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System;
using elsaRa.Mobile.AppBusinessServices.ErrorManagement;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Zebra.Sdk.Comm;
using Zebra.Sdk.Graphics.Shared;
using Zebra.Sdk.Printer;

namespace elsaRa.Mobile.AppBusinessServices.Helpers.Zebra
{
    public static class PrinterHelper
    {
        /// <summary>
        /// Takes the selected printer, chekc the connection is open, print the data supplied
        /// then close connection
        /// </summary>
        public static void Print(byte[] document, Connection connection)
        {
            try
            {
                // Opens the connection only when needed, so connections already opened by the
                // helpers below are used as they are.
                if (!connection.Connected) connection.Open();

                ZebraPrinter printer = ZebraPrinterFactory.GetInstance(connection);
                // A printer in line print mode cannot take the image, so the attempt is logged and
                // abandoned. The finally block still closes the connection.
                if (printer.PrinterControlLanguage == PrinterLanguage.LINE_PRINT)
                {
                    ErrorDatabaseWrapper.ManualLog("Error Printing", $"Exception: Operation cannot be performed with a printer set to line print mode");
                    return;
                }

                var img = ZebraImageFactory.Current.GetImage(document);
                printer.PrintImage(img, 0, 0, img.Width, img.Height, false);
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.ManualLog("Error Printing", $"Exception: {ex.Message}, {ex.StackTrace}");
            }
            finally
            {
                // The connection is closed after every call, including after an error or an early
                // return. A caller that prints again relies on the reopen step above.
                if (connection.Connected) connection.Close();
            }
        }

        /// <summary>
        /// Retrieve the report bytes either from the backend or from storage.
        /// </summary>
        public static byte[] GetReport(GetTestTagParameters parameters, IAppServices session, bool execute)
        {
            // When execute is false, or the backend returns nothing usable, the parameters are
            // passed to SaveTransaction and null is returned. A null result therefore means no
            // bytes are available to print now.
            if (execute)
            {
                var result = session.ExecuteTransaction(TransactionType.Print221Label, parameters);
                if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    // The data string is JSON holding the label bytes, and Json.NET reads a byte
                    // array from a base64 string.
                    return JsonConvert.DeserializeObject<byte[]>(result.DataString);
                }
                session.SaveTransaction(TransactionType.Print221Label, parameters);
            }
            else
            {
                session.SaveTransaction(TransactionType.Print221Label, parameters);
            }
            return null;
        }

        /// <returns>A Connection to the default printer for this customer or null if not applicable</returns>
        public static Connection GetUsersDefaultPrinterConnection(IAppServices session)
        {
            if (!session.Online)
            {
                return null;
            }

            var printerParameters = new GetZebraPrinterLocationParameters
            {
                Depot = session.Depot,
            };

            var result = session.ExecuteTransaction(TransactionType.GetZebraPrinterLocation, printerParameters);

            if (result == null || !result.Success || string.IsNullOrWhiteSpace(result.DataString))
            {
                return null;
            }

            var printer = JsonConvert.DeserializeObject<ZebraPrinterLocation>(result.DataString);

            //Check can connect to TCP
            if (!string.IsNullOrWhiteSpace(printer?.IPAddress))
            {
                try
                {
                    var connection = new TcpConnection(printer.IPAddress, printer.PortNumber);
                    // The caller receives an open connection and is responsible for closing it,
                    // which Print does.
                    connection.Open();
                    return connection;
                }
                catch (Exception ex)
                {
                    ErrorDatabaseWrapper.ManualLog("Error Opening Connection To Default Printer", $"Exception: {ex.Message}, {ex.StackTrace}");
                    return null;
                }
            }

            return null;
        }

        public static Connection GetSelectedPrintersConnection(string address, string portNumber)
        {
            if (string.IsNullOrWhiteSpace(address) || string.IsNullOrWhiteSpace(portNumber))
            {
                return null;
            }

            Connection connection;

            try
            {
                // The port arrives as text and is converted with StringToInt before connecting.
                connection = new TcpConnection(address, portNumber.StringToInt());
                connection.Open();
            }
            catch (Exception ex)
            {
                ErrorDatabaseWrapper.ManualLog("Error Opening Connection To Selected Printer", $"Exception: {ex.Message}, {ex.StackTrace}");
                return null;
            }
            return connection;
        }
    }
}
