/*
 * Declares two try-pattern conversions of a Location: one gives address lines and the other gives
 * an Address object.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface ILocationAddressService
{
    bool TryGetLocationAsAddress(Location location, out List<string> addressLines);
    bool TryGetLocationAsAddress(Location location, out Address address);
}
