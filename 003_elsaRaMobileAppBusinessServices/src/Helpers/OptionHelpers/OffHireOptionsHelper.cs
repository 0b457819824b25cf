/*
 * Reads the two off-hire switches from the mobile system options when the session is corporate and
 * from the user licence otherwise, so both methods follow the same source rule.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers
{
    public static class OffHireOptionsHelper
    {
        public static bool UseOHNCOffhire(IAppServices session)
        {
            return session.IsCorporate
                                 ? session.MobileSystemOptions.UseOHNCOffhire
                                 : session.Userlicence.UseOHNCOffhire;
        }

        public static bool UseCollectionOffhire(IAppServices session)
        {
            return session.IsCorporate
                                 ? session.MobileSystemOptions.UseCollectionOffhire
                                 : session.Userlicence.UseCollectionOffhire;
        }
    }
}
