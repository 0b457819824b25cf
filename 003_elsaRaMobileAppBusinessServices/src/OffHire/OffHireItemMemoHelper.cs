/*
 * Trims an off-hire item memo to the session's configured memo length limit, and passes a blank
 * memo or a zero limit through unchanged.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.OffHire
{
    public static class OffHireItemMemoHelper
    {
        public static string GetOffHireItemMemo(IAppServices session, string memo)
        {
            if (session is null)
            {
                throw new System.NullReferenceException(nameof(session));
            }

            if (string.IsNullOrWhiteSpace(memo))
            {
                return memo;
            }

            int maxMemoLength = session.MobileSystemOptions.OffHireMemoLimit;
            if (maxMemoLength == 0)
            {
                return memo;
            }

            if (memo.Length <= maxMemoLength)
            {
                return memo;
            }

            // Example: with a limit of 10, a 25-character memo comes back as its first 10
            // characters.
            return memo.Substring(0, maxMemoLength);
        }
    }
}
