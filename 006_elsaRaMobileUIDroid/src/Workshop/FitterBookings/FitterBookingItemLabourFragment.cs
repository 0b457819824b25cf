namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// Hours tab of a booking item: the labour allocated to the item, added through the part
    /// screen in its labour mode.
    /// </summary>
    internal class FitterBookingItemLabourFragment : FitterBookingItemPartsFragment
    {
        protected override bool Labour => true;
    }
}
