using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces
{
    /// <summary>
    /// Looks up bin locations.
    /// </summary>
    public interface IBinLocationHelper
    {
        /// <summary>
        /// Gets a bin from the database, if not found it will use the argument description to create
        /// a new bin object that should be persisted first.
        /// </summary>
        /// <param name="binCode"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        BinLocation GetBinLocation(string binCode, string description);

        /// <summary>
        /// Gets a bin from the database, if not found it will return null.
        /// </summary>
        /// <param name="binCode"></param>
        /// <returns></returns>
        BinLocation GetBinLocation(string binCode);
    }
}
