namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    /// <summary>
    /// Lifecycle steps shared by allocation controllers.
    /// </summary>
    public interface ILifecycle
    {
        /// <summary>
        /// Developer's note
        /// Call after properties are set.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Clears the controller back to its starting state.
        /// </summary>
        void Reset();
        /// <summary>
        /// Saves the state so it can be restored later.
        /// </summary>
        void SaveState();
    }
}
