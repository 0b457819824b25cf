/*
 * Covers offline login, where LoginController checks the user against rows kept on the device
 * rather than a server. Seed writes the app settings and then the user licence, menu access and
 * depot rows. The Login helper then tries an offline logon pointed at an address where nothing
 * listens. It expects that logon to fail after Strings.Validating has been reported as progress.
 * Each test tells the refusals apart by form.Message: wrong password, unknown user, no menu
 * access, unknown depot, or the licence check that a correct password reaches.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Common.Support;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.Database;
using elsaRa.Mobile.Core.FormState;
using Xunit;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;

namespace elsaRa.Mobile.Tests.Core
{
    /// <summary>
    /// Offline login reads the licences, menus and depots kept on the device (App.db3 and Data.db3
    /// in the home folder, as on a phone); each test writes the rows it needs first.
    /// </summary>
    [Collection("Core local databases")]
    public class OfflineLoginTests
    {
        /// <summary>
        /// The user the seed stores. The Login helper signs in as this user.
        /// </summary>
        private const string User = "ALICE";
        private const string Password = "secret";

        /// <summary>
        /// storedPassword is the password as it is kept in the licence row, already encoded by the
        /// caller. With withMenu false, an empty menu access list is written, so the menu check
        /// refuses the user. The product type is saved in the app database before the data database
        /// instance is fetched for the session.
        /// </summary>
        private static void Seed(string storedPassword, bool withMenu = true)
        {
            var seed = new Session("1.0");
            seed.CreateAppDatabase();
            seed.AppSettings.ProductType = ElsaRaProductVersionEnum.Office;
            seed.DBApp.Save(seed.AppSettings);

            var db = DataDB.GetProductSpecificInstance(seed);
            db.Init();
            // EnableString "ANY" is the value the last test shows the expiry check treating as
            // expired. Because of that, a correct password here still ends in LicenceExpired.
            db.Flush(new List<UserLicence> { new UserLicence { Username = User, Password = storedPassword, GroupName = "", EnableString = "ANY" } });
            db.Flush(withMenu ? new List<MenuAccessDetails> { new MenuAccessDetails { MobileUsername = User } } : new List<MenuAccessDetails>());
            db.Flush(new List<Depot> { new Depot { Code = "D1", Name = "Depot 1" } });
        }

        /// <summary>
        /// Every call is expected to return false, including calls with the right password. The
        /// progress list must contain Strings.Validating.
        /// </summary>
        private static LoginFormState Login(string password, string depot = "D1")
        {
            var controller = new LoginController("1.0");
            var form = controller.Initialize();
            form.Username = User;
            form.Password = password;
            form.Depot = depot;
            form.Server = "127.0.0.1:1";
            form.WorkOffline = true;
            var progress = new List<string>();

            Assert.False(controller.Login(form, progress.Add, _ => { }));
            Assert.Contains(Strings.Validating, progress);
            return form;
        }

        [Fact]
        public void RightPasswordReachesTheLicenceCheckWhichRefuses()
        {
            // A password stored as a hash must get past the password check and reach the licence
            // refusal.
            Seed(PasswordManagement.GetHashedPassword(Password, false));
            Assert.Equal(Strings.LicenceExpired, Login(Password).Message);

            // The other stored encoding is accepted as well.
            Seed(CryptoXTEA.Encrypt(Password));
            // The second Seed call comes before this logon, so it runs against the XTEA-encrypted
            // password.
            Assert.Equal(Strings.LicenceExpired, Login(Password).Message);
        }

        [Fact]
        public void WrongPasswordOrUnknownUserIsRefused()
        {
            Seed(PasswordManagement.GetHashedPassword(Password, false));
            Assert.Equal(Strings.InvalidUsernamePassword, Login("wrong").Message);

            // The store is seeded again before the unknown-user attempt. This attempt is built by
            // hand because the helper always uses the seeded user.
            Seed(PasswordManagement.GetHashedPassword(Password, false));
            var controller = new LoginController("1.0");
            var form = controller.Initialize();
            form.Username = "NOBODY";
            form.Password = Password;
            form.Depot = "D1";
            form.Server = "127.0.0.1:1";
            form.WorkOffline = true;
            Assert.False(controller.Login(form, _ => { }, _ => { }));
            Assert.Equal(Strings.InvalidUsernamePassword, form.Message);
        }

        [Fact]
        public void UserWithoutMenuAccessOrDepotIsRefused()
        {
            Seed(PasswordManagement.GetHashedPassword(Password, false), withMenu: false);
            Assert.Equal(Strings.MenuAccessNotSetupForUser, Login(Password).Message);

            Seed(PasswordManagement.GetHashedPassword(Password, false));
            // The depot is typed as "d9" but the message is expected with "D9", the upper-cased
            // code. That code is not among the seeded depots, while menu access is present.
            Assert.Equal(string.Format(Strings.InvalidDepotAccess, "D9"), Login(Password, "d9").Message);
        }

        [Fact]
        public void EmptyFieldsAreRefusedBeforeAnyLogin()
        {
            // No seed, server, depot or WorkOffline is set here. The empty password alone must
            // produce PasswordRequired.
            var controller = new LoginController("1.0");
            var form = controller.Initialize();
            form.Username = User;
            form.Password = "";
            Assert.False(controller.Login(form, _ => { }, _ => { }));
            Assert.Equal(Strings.PasswordRequired, form.Message);
        }

        [Fact]
        public void LicenceExpiryWarningShowsForAnyEnableString()
        {
            // The session has no databases and only a licence with EnableString "ANY".
            var session = new Session("1.0") { Userlicence = new UserLicence { EnableString = "ANY" } };

            Assert.True(session.CheckLicenseExpiry(out var message));
            // The expected message formats DateTime.MinValue as a short date. So the check is
            // expected to report the earliest date as the expiry and to return true, which asks
            // for a warning.
            Assert.Equal(string.Format(Strings.LicenseExpiryMessage, DateTime.MinValue.ToShortDateString()), message);
        }
    }
}
