/*
 * Exposes two separate database instances, DBApp and DBData, both read-only.
 */
namespace elsaRa.Mobile.CommonData.Interfaces
{
    public interface IInternalDatabaseWrapper
    {
        IInternalDatabase DBApp { get; }

        IInternalDatabase DBData { get; }
    }
}
