/*
 * Calls the app's SOAP client directly at the ServerStandIn fixture's URL, passing the password
 * hashed by PasswordManagement. One test walks a whole session: ping, logon, availability, a read
 * transaction, and a write transaction checked in the server's log file. It ends with logoff,
 * after which the same session reports as invalid. The other test checks that a wrong password is
 * refused with the server's own message. As a class fixture, one server process serves both tests.
 */
using System;
using System.IO;
using elsaRa.Mobile.Common.Support;
using elsaRa.Mobile.Core.MobileWorkingService;
using Xunit;

namespace elsaRa.Mobile.Tests.Server
{
    /// <summary>
    /// The app's own SOAP client (ElsaRaWebService) against the server stand-in: the calls the
    /// login screen and the session make before any job starts.
    /// </summary>
    public class ProxyTests : IClassFixture<ServerStandIn>
    {
        private readonly ServerStandIn server;

        public ProxyTests(ServerStandIn server)
        {
            this.server = server;
        }

        [Fact]
        public void HashedLogonOpensASessionThatReadsAndWritesUntilLogoff()
        {
            var ws = new ElsaRaWebService { Url = server.Url };
            Assert.True(ws.Ping());

            // The depot is sent in lower case, and the next assertions expect it back as D2.
            var logon = ws.Logon("SMITH", PasswordManagement.GetHashedPassword("test", false), "DEVICE-1", "d2", "1", "127.0.0.1", true);
            Assert.True(logon.LoggedOn, logon.ErrMessage);
            Assert.Equal("D2", logon.Depot);
            Assert.Equal(ProductVersionEnum.Corporate, logon.ConnectedTo);
            Assert.False(logon.LicensedModules.HasHopLicense);
            Assert.Equal(ElsaRaWebServiceAvailEnum.Available, ws.IsAvailable(logon.SessionID, "1", "127.0.0.1"));

            // A read transaction whose XML parameters name the user. The seed gives two depot
            // rows.
            var depots = ws.DoElsaRaTransaction(new ElsaRaTran { ID = "1", Type = TransactionType.GetDepotAccess,
                Data = "<ParameterData><Parameters><Name>SMITH</Name></Parameters></ParameterData>" }, logon.SessionID);
            Assert.True(depots.Success, depots.Details);
            Assert.Equal(2, depots.Data.Tables[0].Rows.Count);

            var write = ws.DoElsaRaWriteTransaction(new ElsaRaTran { ID = "2", Type = TransactionType.WriteUserLocation,
                Data = "<ParameterData><Parameters><Longitude>1.5</Longitude></Parameters></ParameterData>" }, logon.SessionID);
            Assert.True(write.Success);
            // The write shows up in the log file the fixture gave the server, as the transaction
            // type, a tab, then the user.
            Assert.Contains("WriteUserLocation\tSMITH", File.ReadAllText(server.LogPath));

            Assert.True(ws.Logoff(logon.SessionID).LoggedOff);
            // After logoff, the same SessionID is reported as invalid.
            Assert.Equal(ElsaRaWebServiceAvailEnum.InvalidSession, ws.IsAvailable(logon.SessionID, "1", "127.0.0.1"));
        }

        [Fact]
        public void WrongPasswordIsRefusedWithTheServersMessage()
        {
            var ws = new ElsaRaWebService { Url = server.Url };

            var logon = ws.Logon("SMITH", PasswordManagement.GetHashedPassword("wrong", false), "DEVICE-1", "D1", "1", "127.0.0.1", true);

            Assert.False(logon.LoggedOn);
            Assert.Equal("Invalid username or password.", logon.ErrMessage);
        }
    }
}
