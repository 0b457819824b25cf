using System;
using System.Security.Cryptography;
using System.Text;

namespace elsaRa.Mobile.Common.Support
{
    /// <summary>
    /// One-way form of a password: what the device keeps for offline logins and sends at logon.
    /// </summary>
    public static class PasswordManagement
    {
        /// <summary>
        /// SHA-256 of the password's UTF-8 bytes, as Base64. With ignoreCase the password is
        /// upper-cased first, so any casing gives the same hash.
        /// </summary>
        public static string GetHashedPassword(string password, bool ignoreCase)
        {
            if (ignoreCase)
            {
                password = password.ToUpperInvariant();
            }

            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }
    }
}
